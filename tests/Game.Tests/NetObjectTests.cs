/*
 * Checks that gate commands pushed through GameWorld change the client object model: the main
 * role's properties and records, the bag viewport's items, viewports themselves and object
 * deletion. Each test waits with Until for a change, then reads it back through NetObject, Record,
 * ViewPort and NetObjMgr, and checks what the registered listeners heard. Listeners are removed in
 * finally blocks because NetObjMgr.Instance is shared across tests.
 */
using System;
using System.Collections.Generic;
using NorvaBex.GameClient;
using UnityEngine;
using Xunit;

/// <summary>The gate's object changes read back through NetObject, Record and the viewports.</summary>
public class NetObjectTests
{
    public NetObjectTests()
    {
        Frames.Reset();
    }

    [Fact]
    public void PropertyAndRecordChangesReadBack()
    {
        using GameWorld world = new GameWorld();
        NetObject main = world.ToGame();
        NorvaBex.GameClient.Record rec = main.GetRecord("ScoreItemsRec");
        List<string> heard = new List<string>();
        Action<NetObject, string> listener = (obj, name) => heard.Add(name);
        // One listener is registered for both the property and the record and is called with the
        // changed name on each change.
        NetObjMgr.Instance.RegProChanged("Gold", listener);
        NetObjMgr.Instance.RegProChanged("ScoreItemsRec", listener);
        try
        {
            world.Push("what=prop&name=Gold&value=555");
            world.Until(() => main.GetLong("Gold") == 555, "Gold");
            // With row=0 the new row is inserted first; the record starts with two rows and then
            // has three.
            world.Push("what=addrow&name=ScoreItemsRec&values=item_new,7&row=0");
            world.Until(() => rec.GetValues().Count == 3, "the added row");
            Assert.Equal(new object[] { "item_new", 7 }, rec.GetValues()[0]);
            // After the insert, row 1 is the record's former first row; once row 0 is deleted that
            // row is first again, now holding 9.
            world.Push("what=setval&name=ScoreItemsRec&row=1&col=1&value=9");
            world.Until(() => 9.Equals(rec.GetVal(1, 1)), "the set value");
            world.Push("what=delrow&name=ScoreItemsRec&row=0");
            world.Until(() => rec.GetValues().Count == 2, "the deleted row");
            Assert.Equal(new object[] { "item_huozhong", 9 }, rec.GetValues()[0]);
            world.Push("what=clear&name=ScoreItemsRec");
            world.Until(() => rec.GetValues().Count == 0, "the cleared record");
            // Five calls are expected: one for Gold and one for each of the four record commands.
            Assert.Equal(new[] { "Gold", "ScoreItemsRec", "ScoreItemsRec", "ScoreItemsRec", "ScoreItemsRec" }, heard);
        }
        finally
        {
            NetObjMgr.Instance.UnReg("Gold", listener);
            NetObjMgr.Instance.UnReg("ScoreItemsRec", listener);
        }
    }

    [Fact]
    public void ViewportsItemsAndDeletionReadBack()
    {
        using GameWorld world = new GameWorld();
        world.ToGame();
        NetObjMgr mgr = NetObjMgr.Instance;
        // Waiting for the starting bag item ensures viewport 1 is filled before it is read.
        world.Until(() => mgr.GetItem("item_autofile_1h") != null, "the bag");
        ViewPort bag = mgr.GetViewPort(1);

        // additem places item_b in slot 2 of viewport 1 with count 4, and itemprop and delitem
        // address it by that slot.
        world.Push("what=additem&id=item_b&count=4&pos=2");
        world.Until(() => mgr.GetItem("item_b") != null, "the added item");
        Assert.Equal(4, bag.GetItem(2).GetInt("Count"));
        world.Push("what=itemprop&pos=2&name=Count&value=5");
        world.Until(() => bag.GetItem(2).GetInt("Count") == 5, "the item's count");
        world.Push("what=delitem&pos=2");
        world.Until(() => bag.GetItem(2) == null, "the removed item");
        world.Push("what=addvp&viewid=3");
        world.Until(() => mgr.GetViewPort(3) != null, "the added viewport");
        world.Push("what=delvp&viewid=3");
        world.Until(() => mgr.GetViewPort(3) == null, "the removed viewport");

        List<long> deleted = new List<long>();
        Action<NetObject> listener = obj => deleted.Add(obj.m_objid);
        mgr.RegDelObj(listener);
        try
        {
            // Deleting the desk calls RegDelObj listeners with its id 1, and GetNetObj no longer
            // finds it.
            world.Push("what=delobj&obj=desk");
            world.Until(() => mgr.GetDesk() == null, "the deleted desk");
            Assert.Equal(new[] { 1L }, deleted);
            Assert.Null(mgr.GetNetObj(1));
        }
        finally
        {
            mgr.UnReg(listener);
        }
    }
}

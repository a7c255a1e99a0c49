using System.Collections.Generic;

namespace NorvaBex.GameClient
{
    /// <summary>
    /// A container the gate opens for an object (e.g. the player's items). Its own blob and each
    /// item's are in the LOAD_OBJECT layout, so both are NetObjects.
    /// </summary>
    public class ViewPort : NetObject
    {
        public readonly int viewid;
        readonly Dictionary<int, ViewPortItem> items = new Dictionary<int, ViewPortItem>();

        public ViewPort(int viewid, long objectId, byte[] data) : base(objectId, data)
        {
            this.viewid = viewid;
        }

        internal IEnumerable<ViewPortItem> Items
        {
            get { return items.Values; }
        }

        public void AddItem(int pos, byte[] data)
        {
            items[pos] = new ViewPortItem(pos, data);
        }

        public void RemoveItem(int pos)
        {
            items.Remove(pos);
        }

        public ViewPortItem GetItem(int pos)
        {
            ViewPortItem item;
            return items.TryGetValue(pos, out item) ? item : null;
        }
    }

    /// <summary>
    /// An item of a ViewPort; its id is its position.
    /// </summary>
    public class ViewPortItem : NetObject
    {
        public ViewPortItem(int pos, byte[] data) : base(pos, data)
        {
        }
    }
}

/*
 * Tests for UI components, stepped through time with the Frames helper and clicked or raycast with
 * the PointerInput helper. They check text gradient colours and fade-out, random gradient corners,
 * that a disabled effect leaves the mesh alone, dropdown event codes, a raycast target with no
 * vertices, IsNull on destroyed objects, rotation speed and singleton replacement.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using NorvaBex.GameClient;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using XLuaExtension.Util;
using Xunit;

public class UiComponentTests
{
    public UiComponentTests()
    {
        // xUnit creates a new instance for each test, so frame state is reset before every test.
        Frames.Reset();
    }

    private static Text MakeText(string s)
    {
        var text = new GameObject("Label", typeof(RectTransform)).AddComponent<Text>();
        text.text = s;
        return text;
    }

    [Fact]
    public void GradientColoursTopAndBottomOfEveryQuadAndFadesOut()
    {
        Text text = MakeText("ab");
        var gradient = text.gameObject.AddComponent<Gradient>();
        Frames.Step();

        List<UIVertex> v = text.vertices;
        // Two characters give two quads of six vertices each, so 12.
        Assert.Equal(12, v.Count);
        // Offsets 0, 1 and 5 of each quad are its top corners (white), and 2, 3 and 4 are its
        // bottom corners (black).
        foreach (int i in new[] { 0, 1, 5, 6, 7, 11 }) Assert.Equal((Color32)Color.white, v[i].color);
        foreach (int i in new[] { 2, 3, 4, 8, 9, 10 }) Assert.Equal((Color32)Color.black, v[i].color);

        // halfway through the fade, both alphas are about half and the colours keep their RGB
        gradient.SetDoFade(0.5f);
        // 25 steps of 0.01 s reach half of the 0.5 s fade, so alpha should be near 127 of 255; the
        // range allows for step drift.
        Frames.RunFor(0.25f, 0.01f);
        Assert.InRange(text.vertices[0].color.a, 120, 135);
        Assert.Equal(new Color32(0, 0, 0, text.vertices[0].color.a), text.vertices[2].color);
        Assert.Equal(255, text.vertices[1].color.r);
        // This brings the total to 0.55 s, past the 0.5 s fade, so every alpha must be zero.
        Frames.RunFor(0.3f, 0.01f);
        Assert.All(text.vertices, x => Assert.Equal(0, x.color.a));
    }

    [Fact]
    public void GradientPlusGivesAllQuadsTheSameOpaqueRandomCorners()
    {
        Text text = MakeText("abc");
        text.gameObject.AddComponent<GradientPlus>();
        Frames.Step();

        List<UIVertex> v = text.vertices;
        Assert.Equal(18, v.Count);
        Assert.All(v, x => Assert.Equal(255, x.color.a));
        // Every later quad must match the first quad vertex for vertex, so the random corners are
        // chosen once and shared.
        for (int q = 6; q < v.Count; q += 6)
            for (int i = 0; i < 6; i++) Assert.Equal(v[i].color, v[q + i].color);
        // The quad's two triangles share these corner pairs, so each pair must carry one colour.
        Assert.Equal(v[2].color, v[3].color);
        Assert.Equal(v[0].color, v[5].color);
    }

    [Fact]
    public void EffectsLeaveTheMeshAloneWhenDisabled()
    {
        Text text = MakeText("a");
        text.gameObject.AddComponent<Gradient>().enabled = false;
        text.color = new Color(1, 0, 0, 1);
        Frames.Step();
        // With the effect disabled, every vertex keeps the red set on the Text.
        Assert.All(text.GetUIVertexStream(), x => Assert.Equal((Color32)new Color(1, 0, 0, 1), x.color));
    }

    [Fact]
    public void DropdownPlusRaisesItsCodesToItsListeners()
    {
        var go = new GameObject("Dropdown", typeof(RectTransform));
        ((RectTransform)go.transform).sizeDelta = new Vector2(200, 60);
        go.AddComponent<Image>();
        var codes = new List<int>();
        go.AddComponent<DropdownPlus>().onHandle.AddListener(codes.Add);

        PointerInput.Click(new Vector2(640, 360));
        PointerInput.Click(new Vector2(100, 100));
        // Only two clicks are made, yet three codes are expected, and the order is asserted too.
        Assert.Equal(new[] { 3, 1, 4 }, codes);
    }

    [Fact]
    public void EmptyRaycastBuildsNoVerticesButTakesTheTouch()
    {
        var go = new GameObject("Mask", typeof(RectTransform));
        var empty = go.AddComponent<EmptyRaycast>();
        empty.Rebuild();
        Assert.Empty(empty.vertices);
        // Although it builds no vertices, the object is still returned as the raycast hit.
        Assert.Same(go, PointerInput.Raycast(new Vector2(640, 360)));
    }

    [Fact]
    public void IsNullIsTrueForNullAndForDestroyedObjects()
    {
        var go = new GameObject("x");
        Assert.False(go.IsNull());
        Object.Destroy(go);
        // Unity's Destroy takes effect only at the end of the frame, so a step is needed before
        // checking.
        Frames.Step();
        Assert.True(go.IsNull());
        Assert.True(((GameObject)null).IsNull());
    }

    [Fact]
    public void SelfRotateTurnsAtSpeedDegreesPerSecond()
    {
        var rotate = new GameObject("Loading").AddComponent<SelfRotate>();
        rotate.speed = 90;
        Frames.Run(10, 0.1f);
        // Ten 0.1 s steps at 90 degrees per second turn 90 degrees; a z of 270 means the turn is
        // in the negative direction.
        Assert.Equal(270f, rotate.transform.eulerAngles.z, 2);
    }

    [Fact]
    public void MbSingletonKeepsTheFirstUnlessForcedAndClearsOnItsDestroy()
    {
        var first = new GameObject("CanvasTopRoot").AddComponent<CanvasTopRoot>();
        var second = new GameObject("CanvasTopRoot2").AddComponent<CanvasTopRoot>();
        // A second instance does not replace the first unless it is forced.
        Assert.Same(first, CanvasTopRoot.Get());

        Object.Destroy(second.gameObject);
        Frames.Step();
        // Destroying an instance that is not the current one leaves the current one in place.
        Assert.Same(first, CanvasTopRoot.Get());

        var third = new GameObject("CanvasTopRoot3").AddComponent<CanvasTopRoot>();
        CanvasTopRoot.SetInstance(third, true);
        Assert.Same(third, CanvasTopRoot.Get());
        Object.Destroy(third.gameObject);
        Frames.Step();
        // Destroying the current instance clears it, so Get returns null.
        Assert.Null(CanvasTopRoot.Get());
    }
}

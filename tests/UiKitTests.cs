using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Mathf = System.MathF;
using Xunit;

public class UiKitTests
{
    public UiKitTests()
    {
        PlayerLoop.Reset();
        Screen.width = 720;
        Screen.height = 1280;
        new GameObject("Main Camera").AddComponent<Camera>();
    }

    static LTexture Texture(int width, int height)
    {
        return new LTexture(new Texture2D(width, height)) { IsDone = true };
    }

    /// <summary>
    /// The quads the last flush drew, in logical units: x, y, width, height.
    /// </summary>
    static List<Rect> Quads(LGraphics g, Mesh mesh)
    {
        var quads = new List<Rect>();
        for (int i = 0; i < mesh.vertices.Length; i += 4)
        {
            var topLeft = mesh.vertices[i];
            var bottomRight = mesh.vertices[i + 2];
            float x = topLeft.x / g.MVP.m00, y = topLeft.y / g.MVP.m11;
            quads.Add(new Rect(Mathf.Round(x), Mathf.Round(y),
                Mathf.Round(bottomRight.x / g.MVP.m00 - x), Mathf.Round(bottomRight.y / g.MVP.m11 - y)));
        }
        return quads;
    }

    static IList<KeyValuePair<Texture2D, Mesh>> Render(LGraphics g, System.Action<LGraphics> draw)
    {
        PlayerLoop.RunFrame();
        g.Begin();
        g.Opacity = 1;
        draw(g);
        g.End();
        g.Flush();
        return Graphics.LastFrame;
    }

    [Fact]
    public void GraphicsBatchesByLayerThenTexture()
    {
        var g = new LGraphics();
        LTexture a = Texture(64, 64), b = Texture(32, 32);

        var drawn = Render(g, o =>
        {
            o.Draw(a, a, 0, 0);
            o.Draw(b, b, 10, 10, layerDepth: 1);
            o.Draw(a, a, 100, 100);
        });

        Assert.Equal(new[] { a.Texture, b.Texture }, drawn.Select(d => d.Key));
        Assert.Equal(new[] { 8, 4 }, drawn.Select(d => d.Value.vertices.Length));
        Assert.Equal(new Rect(100, 100, 64, 64), Quads(g, drawn[0].Value)[1]);
    }

    [Fact]
    public void GraphicsClipsToTheClipRectangleUntilEndClip()
    {
        var g = new LGraphics();
        var a = Texture(50, 50);

        var drawn = Render(g, o =>
        {
            o.Clip(0, 0, 100, 100);
            o.Draw(a, a, 80, 70);
            o.Draw(a, a, 200, 200);
            o.EndClip();
            o.Draw(a, a, 80, 70);
        });

        var quads = Quads(g, drawn.Single().Value);
        Assert.Equal(new[] { new Rect(80, 70, 20, 30), new Rect(80, 70, 50, 50) }, quads);
    }

    [Fact]
    public void PrimitivesFillWithTopAndBottomColours()
    {
        var g = new LGraphics();

        var drawn = Render(g, o => LPrimitives2D.FillRectangle(o, new Rect(10, 20, 30, 40), Color.red, Color.white));

        var mesh = drawn.Single().Value;
        Assert.Equal(new Rect(10, 20, 30, 40), Quads(g, mesh).Single());
        Assert.Equal(new[] { Color.red, Color.red, Color.white, Color.white }, mesh.colors);
    }

    [Fact]
    public void InputTurnsAPressIntoDownPressedClickedNone()
    {
        new LGraphics().Begin();
        Input.mousePosition = new Vector3(100, 1280 - 200, 0);
        var types = new List<LMouseType>();
        foreach (var pressed in new[] { true, true, false, false })
        {
            Input.mouseButton0 = pressed;
            LInput.Update();
            types.Add(LInput.MouseType);
        }

        Assert.Equal(new[] { LMouseType.Down, LMouseType.Pressed, LMouseType.Clicked, LMouseType.None }, types);
        Assert.Equal((100, 200), (LInput.MouseX, LInput.MouseY));
    }

    [Fact]
    public void TweenEndsOnItsTargetAndCompletesOnce()
    {
        var values = new List<float>();
        int completed = 0;
        LTweenLite.To(0, 10, 100, LLinear.EaseIn, values.Add, () => completed++);

        LTweenLite.Update(40);
        LTweenLite.Update(80);
        LTweenLite.Update(80);

        Assert.Equal(new[] { 4f, 10f }, values);
        Assert.Equal(1, completed);
    }
}

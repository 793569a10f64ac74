/*
 * Tests for a UI kit's graphics batching, clipping, input, tweens, easings, maths helpers and
 * components, each driven through a simulated frame loop. The fixture starts a device and waits
 * for its login button once for the whole class, and the tests load images from the content it
 * provides. Each test starts from a reset player loop and a 720x1280 screen. Frame runs one frame
 * in a fixed order: pointer state, LInput, form update, then Begin/Draw/End/Flush on m_graphics.
 * It reads back the flushed meshes, which Quads turns into logical rectangles for the assertions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using UnityEngine;
using Mathf = System.MathF;
using Xunit;

/// <summary>
/// Deploys and loads the bundled content once, through a started device, for the components.
/// </summary>
public sealed class ContentFixture : IDisposable
{
    /// <summary>
    /// The fixture owns this device and disposes it.
    /// </summary>
    readonly Device m_device = new Device("baidu");

    public ContentFixture()
    {
        // Blocks until WaitFor reports the login button shown; a false result fails every test
        // using the fixture.
        Assert.True(m_device.WaitFor(() => m_device.LoginButtonShown));
    }

    public void Dispose()
    {
        m_device.Dispose();
    }
}

/// <summary>
/// Updates and draws its components in list order, then runs Drawing, so a test can draw directly
/// without a component.
/// </summary>
class TestForm : LFrmBase
{
    public readonly List<LComponentBase> Components = new List<LComponentBase>();
    public Action<LGraphics> Drawing;

    protected override void OnUpdate(int milliseconds)
    {
        foreach (var component in Components)
            component.Update(milliseconds);
    }

    protected override void OnDraw(LGraphics g)
    {
        foreach (var component in Components)
            component.Draw(g);
        // Forms made by Form() leave Drawing null, so only components draw.
        if (Drawing != null)
            Drawing(g);
    }
}

public class UiKitTests : IClassFixture<ContentFixture>
{
    readonly LGraphics m_graphics = new LGraphics();

    /// <summary>
    /// xUnit builds a new instance per test, so this reset runs before each one. Screen is static,
    /// so a test that changes its size must restore 720x1280.
    /// </summary>
    public UiKitTests()
    {
        PlayerLoop.Reset();
        Screen.width = 720;
        Screen.height = 1280;
        new GameObject("Main Camera").AddComponent<Camera>().transform.position = new Vector3(1, -1, -1);
    }

    /// <summary>
    /// Wraps a blank Texture2D of the given size with IsDone set.
    /// </summary>
    static LTexture Texture(int width, int height)
    {
        return new LTexture(new Texture2D(width, height)) { IsDone = true };
    }

    /// <summary>
    /// The bounds of each quad of a mesh, in logical units.
    /// </summary>
    static List<Rect> Quads(LGraphics g, Mesh mesh)
    {
        // Takes vertices four at a time as one quad. Dividing by MVP's x and y scale turns them
        // back into logical units, e.g. x 0.5 with m00 0.005 gives 100. The min and max of each
        // group give the rectangle.
        var quads = new List<Rect>();
        for (int i = 0; i < mesh.vertices.Length; i += 4)
        {
            var xs = mesh.vertices.Skip(i).Take(4).Select(v => Mathf.Round(v.x / g.MVP.m00)).ToArray();
            var ys = mesh.vertices.Skip(i).Take(4).Select(v => Mathf.Round(v.y / g.MVP.m11)).ToArray();
            quads.Add(new Rect(xs.Min(), ys.Min(), xs.Max() - xs.Min(), ys.Max() - ys.Min()));
        }
        return quads;
    }

    /// <summary>
    /// One frame of a form that draws what it is given; returns the meshes flushed.
    /// </summary>
    IList<KeyValuePair<Texture2D, Mesh>> Render(Action<LGraphics> draw)
    {
        // Frame's quads are discarded; callers need the texture-to-mesh pairs to check batching.
        Frame(new TestForm { IsVisable = true, Drawing = draw });
        return Graphics.LastFrame;
    }

    [Fact]
    public void GraphicsBatchesByLayerThenTexture()
    {
        LTexture a = Texture(64, 64), b = Texture(32, 32);

        // Draws a, then b on layer 1, then a again on the default layer.
        var drawn = Render(o =>
        {
            o.Draw(a, a, 0, 0);
            o.Draw(b, b, 10, 10, layerDepth: 1);
            o.Draw(a, a, 100, 100);
        });

        // Both a draws share one batch that comes before b's layer-1 batch, even though b was
        // drawn between them. The vertex counts of 8 and 4 are two quads and one quad.
        Assert.Equal(new[] { a.Texture, b.Texture }, drawn.Select(d => d.Key));
        Assert.Equal(new[] { 8, 4 }, drawn.Select(d => d.Value.vertices.Length));
        // The second quad in a's batch is the later draw, at its texture's 64x64 size.
        Assert.Equal(new Rect(100, 100, 64, 64), Quads(m_graphics, drawn[0].Value)[1]);
    }

    [Fact]
    public void GraphicsClipsToTheClipRectangleUntilEndClip()
    {
        var a = Texture(50, 50);

        var drawn = Render(o =>
        {
            o.Clip(0, 0, 100, 100);
            // Runs 30 past the right edge and 20 past the bottom of the 100x100 clip, so it is
            // trimmed to 20x30.
            o.Draw(a, a, 80, 70);
            // Lies wholly outside the clip, so it adds no quad, which is why only three rectangles
            // are expected.
            o.Draw(a, a, 200, 200);
            // A nested clip that runs past the outer one's right and bottom edges ends at them.
            o.Clip(60, 60, 100, 100);
            // The nested clip spans 60 to 160 but is cut to the outer edge at 100, so the 50x50
            // image becomes 40x40.
            o.Draw(a, a, 60, 60);
            o.EndClip();
            o.EndClip();
            // Drawn after both EndClips, so it keeps its full 50x50.
            o.Draw(a, a, 80, 70);
        });

        var quads = Quads(m_graphics, drawn.Single().Value);
        Assert.Equal(new[] { new Rect(80, 70, 20, 30), new Rect(60, 60, 40, 40), new Rect(80, 70, 50, 50) }, quads);
    }

    [Fact]
    public void GraphicsKeepsAPositiveScaleOnAWideScreen()
    {
        // A landscape screen; Begin recomputes the scale from it.
        Screen.width = 1400;
        Screen.height = 700;
        m_graphics.Begin();

        Assert.InRange(LGraphics.DPI_FIXED, LGraphics.MAX_DPI, 1);
        Assert.True(m_graphics.MVP.m00 > 0 && float.IsFinite(Loader.LOGIC_HEIGHT) && Loader.LOGIC_HEIGHT > 0);
        // Restores the portrait size and recomputes, because Screen is shared by the tests that
        // follow.
        Screen.width = 720;
        Screen.height = 1280;
        m_graphics.Begin();
    }

    [Fact]
    public void PrimitivesFillWithTopAndBottomColours()
    {
        var drawn = Render(o => LPrimitives2D.FillRectangle(o, new Rect(10, 20, 30, 40), Color.red, Color.white));

        var mesh = drawn.Single().Value;
        Assert.Equal(new Rect(10, 20, 30, 40), Quads(m_graphics, mesh).Single());
        // The first two vertices take the top colour and the last two take the bottom colour.
        Assert.Equal(new[] { Color.red, Color.red, Color.white, Color.white }, mesh.colors);
    }

    [Fact]
    public void InputTurnsAPressIntoDownPressedClickedNone()
    {
        m_graphics.Begin();
        // Input's y counts up from the bottom, so 1280-200 reads as logical y 200.
        Input.mousePosition = new Vector3(100, 1280 - 200, 0);
        var types = new List<LMouseType>();
        // Two held frames, then two released frames, give the full state sequence.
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
        // The values show a duration of 100: 40 elapsed gives 4, which is 10*40/100.
        LTweenLite.To(0, 10, 100, LLinear.EaseIn, values.Add, () => completed++);

        LTweenLite.Update(40);
        // The total reaches 120, past the end, so the value is clamped to 10 and completion fires.
        LTweenLite.Update(80);
        // The finished tween adds no value and does not complete a second time.
        LTweenLite.Update(80);

        Assert.Equal(new[] { 4f, 10f }, values);
        Assert.Equal(1, completed);
    }

    /// <summary>
    /// One frame of a form: the pointer's state, LInput, the form's update and draw; returns the
    /// quads drawn, in logical units.
    /// </summary>
    List<Rect> Frame(TestForm form, bool pressed = false, float x = 0, float y = 0)
    {
        // Order matters: LInput must read this frame's pointer before the form updates, and Flush
        // must run before LastFrame is read.
        PlayerLoop.RunFrame();
        Input.mouseButton0 = pressed;
        // Flips y, as Input measures from the bottom.
        Input.mousePosition = new Vector3(x, Screen.height - y, 0);
        LInput.Update();
        form.Update(16);
        m_graphics.Begin();
        form.Draw(m_graphics);
        m_graphics.End();
        m_graphics.Flush();
        return Graphics.LastFrame.SelectMany(d => Quads(m_graphics, d.Value)).ToList();
    }

    /// <summary>
    /// An idle frame, two held frames and a release give Down, Pressed and Clicked. The last idle
    /// frame returns the state to None.
    /// </summary>
    void Tap(TestForm form, float x, float y)
    {
        Frame(form);
        Frame(form, true, x, y);
        Frame(form, true, x, y);
        Frame(form, false, x, y);
        Frame(form);
    }

    static TestForm Form()
    {
        return new TestForm { IsVisable = true };
    }

    /// <summary>
    /// Loads the image again on each access.
    /// </summary>
    static LImage Logoff { get { return LContent.LoadImage("ui/login/注销.png"); } }

    [Fact]
    public void GraphicsDrawsImagesTextAndRotatedImages()
    {
        var form = Form();
        form.Drawing = g =>
        {
            g.Draw(Logoff, 10, 20);
            // Only two glyph quads are expected for this text, at 100 and 123, while MeasureString
            // reports 36x24 for it.
            g.Text("a中b", 100, 200);
            // Rotated 90 degrees, the 120x56 image becomes 56x120 and ends at x 300, so it starts
            // at 244.
            g.Draw(Logoff, 300, 300, rotation: 90);
            // Only 'a' has an image, so "a?" yields one quad.
            g.ImageText("a?", 400, 400, new Dictionary<char, LImage> { { 'a', Logoff } });
        };

        var quads = Frame(form);

        // Sorted by x because batching can reorder the quads.
        Assert.Equal(new[] { new Rect(10, 20, 120, 56), new Rect(100, 200, 12, 24), new Rect(123, 200, 12, 24), new Rect(244, 300, 56, 120), new Rect(400, 400, 120, 56) },
            quads.OrderBy(q => q.x));
        Assert.Equal(new Vector2(36, 24), LGraphics.MeasureString("a中b"));
    }

    [Fact]
    public void ButtonClicksOnAReleaseInsideOnly()
    {
        var form = Form();
        var button = new LButton(form, Logoff, Logoff) { X = 100, Y = 100 };
        int clicks = 0;
        button.Click += (s, e) => clicks++;
        form.Components.Add(button);

        // (150, 120) falls inside the 120x56 image placed at (100, 100).
        Tap(form, 150, 120);
        Assert.Equal(1, clicks);

        // Pressed inside but dragged out and released outside, so no second click and the button
        // is left unpressed.
        Frame(form, true, 150, 120);
        Frame(form, true, 400, 400);
        Frame(form, false, 400, 400);
        Frame(form);
        Assert.Equal(1, clicks);
        Assert.False(button.IsPressed);
    }

    [Fact]
    public void ZoomButtonClicksWhenItsAnimationEnds()
    {
        var form = Form();
        var button = new LButtonZoom(form, Logoff) { X = 100, Y = 100 };
        int clicks = 0;
        button.Click += (s, e) => clicks++;
        form.Components.Add(button);
        Frame(form);

        // The zoom button defers its click: the tap starts a scale animation and no click is
        // counted yet.
        Tap(form, 150, 120);
        Assert.Equal(0, clicks);
        Assert.NotEqual(1f, button.CurrentScale);
        // Twenty 16 ms frames, 320 ms, let the animation finish; then the click fires once and the
        // scale is back to 1.
        for (int i = 0; i < 20; i++)
            Frame(form);

        Assert.Equal(1, clicks);
        Assert.Equal(1f, button.CurrentScale);
    }

    [Fact]
    public async Task TextAreaWrapsOrClipsToItsWidth()
    {
        var form = Form();
        var wrapped = new LTextArea(form) { AutoWidth = false, Width = 30, AllowMultiLine = true, Text = "abcd" };
        // Without multi-line, all four glyphs stay on y 100 at 0, 13, 26 and 39.
        var clipped = new LTextArea(form) { AutoWidth = false, Width = 30, Text = "abcd", Y = 100 };
        var password = new LTextArea(form) { Text = "ab", Y = 200 };
        password.IsPassword = true;
        var narrow = new LTextArea(form) { AutoWidth = false, Width = 5, AllowMultiLine = true, Y = 300 };
        // A character wider than the width takes a line of its own.
        var wrapping = Task.Run(() => narrow.Text = "ab");
        Assert.Same(wrapping, await Task.WhenAny(wrapping, Task.Delay(5000)));
        form.Components.AddRange(new[] { wrapped, clipped, password, narrow });

        var quads = Frame(form);

        Assert.Equal(new[] { new Rect(0, 0, 12, 24), new Rect(13, 0, 12, 24), new Rect(0, 28, 12, 24), new Rect(13, 28, 12, 24) }, quads.Take(4));
        Assert.Equal(new float[] { 0, 13, 26, 39 }, quads.Skip(4).Where(q => q.y == 100).Select(q => q.x));
        Assert.Equal(new float[] { 0, 13 }, quads.Where(q => q.y == 200).Select(q => q.x));
        // Each narrow glyph gets its own line, at 300 and 328.
        Assert.Equal(new float[] { 300, 328 }, quads.Where(q => q.y >= 300).Select(q => q.y));
        // With a null text the password field draws nothing at y 200.
        password.Text = null;
        Assert.DoesNotContain(Frame(form), q => q.y == 200);
    }

    [Fact]
    public void InputBoxTakesTheOnScreenKeyboardsText()
    {
        var form = Form();
        var box = new LInputBox(form, LContent.LoadImage("ui/login/文字底框.png"), 18) { X = 140, Y = 790, Tips = "name" };
        var second = new LInputBox(form, LContent.LoadImage("ui/login/文字底框.png"), 18) { X = 140, Y = 900, Tips = "town" };
        form.Components.Add(box);
        form.Components.Add(second);
        Frame(form);

        // (300, 800) is inside the first box, so it opens the on-screen keyboard.
        Tap(form, 300, 800);
        Assert.True(TouchScreenKeyboard.visible);
        TouchScreenKeyboard.current.text = "ann";
        // This frame lets the box read the keyboard's text.
        Frame(form);
        // Tapped while the first box's keyboard is still up, the second box takes the keyboard.
        Tap(form, 300, 910);
        TouchScreenKeyboard.current.text = "york";
        Frame(form);
        // Hides the keyboard again because TouchScreenKeyboard is static.
        TouchScreenKeyboard.visible = false;

        Assert.Equal(("ann", "york"), (box.Text, second.Text));
    }

    [Fact]
    public void ListViewDocksAnIndexAndSnapsADragOnToTheNextStep()
    {
        var form = Form();
        var column = new LDataListView(form) { DataSize = new Vector2(100, 50), DrawSize = new Vector2(100, 200), InputSize = new Vector2(100, 200), GetDataLength = () => 20, MOVE_FIXED_Y = 50 };
        // Docking index 4 with 50-high rows puts OffsetY at 4*50 = 200.
        column.SetIndexDock(4);
        Assert.Equal(200, column.OffsetY);
        var row = new LDataListView(form) { Y = 300, DataSize = new Vector2(50, 100), DrawSize = new Vector2(200, 100), InputSize = new Vector2(200, 100), GetDataLength = () => 20, ColumnShowCount = 20,
            EnableXScroll = true, EnableYScroll = false, MOVE_FIXED_X = 50, OffsetX = 100 };
        form.Components.Add(column);
        form.Components.Add(row);

        // 30 up in the column, then 30 left in the row.
        Frame(form);
        Frame(form, true, 50, 150);
        Frame(form, true, 50, 120);
        Frame(form, false, 50, 120);
        Frame(form);
        Frame(form, true, 150, 350);
        Frame(form, true, 120, 350);
        Frame(form, false, 120, 350);
        // Idle frames let both lists snap to the next 50 step: 200+30 goes to 250 and 100+30 goes
        // to 150. The ranges allow a snap still in progress.
        for (int i = 0; i < 30; i++)
            Frame(form);

        Assert.InRange(column.OffsetY, 240, 250);
        Assert.InRange(row.OffsetX, 140, 150);
    }

    [Fact]
    public void ProgressBarShowsItsValuesShareOfTheImage()
    {
        var form = Form();
        var bar = new LProgressBarMask(form, LContent.LoadImage("ui/login/进度条.png")) { X = 145, Y = 1000, Value = 0.5f };
        form.Components.Add(bar);

        // With Value 0.5 the single quad is 215 wide at the image's full height of 22.
        Assert.Equal(new Rect(145, 1000, 215, 22), Frame(form).Single());
    }

    [Fact]
    public void InputMeasuresDragsAndPinches()
    {
        var form = Form();
        Frame(form);
        Frame(form, true, 100, 100);
        Frame(form, true, 100, 160);
        // Holding from (100, 100) to (100, 160) reports a 60 move in y only.
        Assert.Equal((0, 60), (LInput.MoveX, LInput.MoveY));
        Frame(form);
        Frame(form);

        var scales = new List<float>();
        // The first two-finger frame only sets the baseline, so its scale is 0.
        foreach (var distance in new[] { 300, 520 })
        {
            Input.touches = new[]
            {
                new Touch { phase = TouchPhase.Moved, position = new Vector2(100, 100) },
                new Touch { phase = TouchPhase.Moved, position = new Vector2(100 + distance, 100) },
            };
            Frame(form);
            scales.Add(LInput.NewState.MouseState.Scale);
        }
        Input.touches = new Touch[0];

        Assert.Equal(0, scales[0]);
        // The 220 change in finger distance is divided by the screen diagonal, about 1468.6,
        // giving about 0.1498.
        Assert.Equal(220 / Mathf.Sqrt(720 * 720 + 1280 * 1280), scales[1], 4);
        Assert.Equal(LMouseType.Pressed, LInput.MouseType);
    }

    [Fact]
    public void EasingsRunFromTheStartToTheEnd()
    {
        // Each easing takes elapsed time, start, change and duration.
        var easings = new Func<float, float, float, float, float>[]
        {
            LBack.EaseIn, LBack.EaseOut, LBack.EaseInOut, LCubic.EaseIn, LCubic.EaseOut, LCubic.EaseInOut,
            LCircular.EaseIn, LCircular.EaseOut, LCircular.EaseInOut, LLinear.EaseIn,
        };
        foreach (var ease in easings)
        {
            // At time 0 each easing returns the start, 2; at the full 500 it returns start plus
            // change, 10.
            Assert.Equal(2f, ease(0, 2, 8, 500), 3);
            Assert.Equal(10f, ease(500, 2, 8, 500), 3);
        }
        // Halfway through, the symmetric cubic curve gives start plus half the change: 2+4 = 6.
        Assert.Equal(6f, LCubic.EaseInOut(250, 2, 8, 500), 3);
    }

    [Fact]
    public void MathHelperRotatesAndMeasures()
    {
        var rotation = LMathHepler.Rotate(90, 0, 0, 1);

        Assert.Equal((-1f, 1f), (rotation[1], rotation[4]));
        var left = Matrix4x4.identity;
        left.m01 = 2; left.m12 = 3; left.m30 = 5;
        var right = Matrix4x4.identity;
        right.m10 = 7; right.m21 = 4; right.m03 = 6;
        // Row 1 of left is (0,1,3,0) and column 1 of right is (0,1,4,0), so m11 = 1 + 3*4 = 13.
        Assert.Equal(13, LMathHepler.Multiply(left, right).m11);
        var aboutX = LMathHepler.CreateRotationX((float)Math.PI / 2);
        // cos(pi/2) is only near 0 in float, so m11 and m22 are rounded before comparing.
        Assert.Equal((0f, 1f, -1f, 0f), (MathF.Round(aboutX.m11, 6), aboutX.m12, aboutX.m21, MathF.Round(aboutX.m22, 6)));
        Assert.Equal(new Vector2(0, 1), LMathHepler.PointRotate(Vector2.zero, new Vector2(1, 0), 90));
        Assert.Equal(270, LMathHepler.CalculateRotateAngle(Vector2.zero, new Vector2(1, 0)), 6);
        Assert.Equal(5, LMathHepler.GetDistance(Vector2.zero, new Vector2(3, 4)));
        // Overlapping corners give the shared 5x5 square; a rectangle inside the other gives
        // itself.
        Assert.Equal(new Rect(5, 5, 5, 5), LMathHepler.OverlapArea(new Rect(0, 0, 10, 10), new Rect(5, 5, 10, 10)));
        Assert.Equal(new Rect(2, 2, 6, 6), LMathHepler.OverlapArea(new Rect(0, 0, 10, 10), new Rect(2, 2, 6, 6)));
    }
}

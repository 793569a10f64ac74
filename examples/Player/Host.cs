// Unity's part between frames: the commands of the example turned into the input of frames, and
// frames run at about 60 a second.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Threading;
using UnityEngine;

public class Host
{
    const int FrameMilliseconds = 16;

    /// <summary>
    /// Each entry sets the input of one frame.
    /// </summary>
    readonly Queue<Action> m_frames = new Queue<Action>();
    readonly Stopwatch m_clock = Stopwatch.StartNew();

    public bool HasFrames { get { return m_frames.Count > 0; } }

    /// <summary>
    /// Queues the frames of one command; false for quit.
    /// </summary>
    public bool Perform(string command)
    {
        var words = command.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        var numbers = words.Skip(1).Select(w => float.TryParse(w, NumberStyles.Float, CultureInfo.InvariantCulture, out var n) ? n : 0).ToArray();
        switch (words.FirstOrDefault())
        {
            case "tap":
                Press(numbers[0], numbers[1], numbers[0], numbers[1], 3);
                break;
            case "drag":
                Press(numbers[0], numbers[1], numbers[2], numbers[3], 12);
                break;
            case "type":
                var text = command.Trim().Substring(4).Trim();
                m_frames.Enqueue(() =>
                {
                    if (TouchScreenKeyboard.visible)
                        TouchScreenKeyboard.current.text = text;
                });
                break;
            case "key":
                var key = words[1] == "f7" ? KeyCode.F7 : KeyCode.Escape;
                m_frames.Enqueue(() => Input.PressKey(key));
                break;
            case "wait":
                for (int i = 0; i < numbers[0] / FrameMilliseconds; i++)
                    m_frames.Enqueue(() => { });
                break;
            case "screen":
                foreach (var quad in Scene.Quads())
                {
                    Rect r = quad.Key;
                    Color c = quad.Value;
                    Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "quad {0:0} {1:0} {2:0} {3:0} {4:0.00} {5:0.00} {6:0.00} {7:0.00}",
                        r.x, r.y, r.width, r.height, c.r, c.g, c.b, c.a));
                }
                break;
            case "quit":
                return false;
            default:
                Console.Error.WriteLine("unknown command: " + command);
                break;
        }
        return true;
    }

    /// <summary>
    /// Runs one frame with the input of the next queued one, at about 60 frames a second.
    /// </summary>
    public void RunFrame()
    {
        if (m_frames.Count > 0)
            m_frames.Dequeue()();
        PlayerLoop.RunFrame();
        var rest = FrameMilliseconds - (int)m_clock.ElapsedMilliseconds;
        if (rest > 0)
            Thread.Sleep(rest);
        m_clock.Restart();
    }

    /// <summary>
    /// Performs a command and runs its frames, until the program quits.
    /// </summary>
    public void Run(string command)
    {
        Perform(command);
        while (HasFrames && !Application.HasQuit)
        {
            RunFrame();
        }
    }

    /// <summary>
    /// Holds button 0 down from (x1, y1) to (x2, y2) over the given frames, then lets it go for
    /// two frames: the release, and a rest after which a new press starts afresh.
    /// </summary>
    void Press(float x1, float y1, float x2, float y2, int count)
    {
        for (int i = 0; i < count; i++)
        {
            float t = count == 1 ? 1 : (float)i / (count - 1);
            float x = x1 + (x2 - x1) * t, y = y1 + (y2 - y1) * t;
            m_frames.Enqueue(() =>
            {
                Input.mouseButton0 = true;
                Input.mousePosition = new Vector3(x, Screen.height - y, 0);
            });
        }
        m_frames.Enqueue(() => Input.mouseButton0 = false);
        m_frames.Enqueue(() => { });
    }
}

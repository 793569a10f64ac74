/*
 * Turns Unity's mouse and touch input into one pointer state per frame, in logical screen units.
 * Update moves the previous NewState into OldState and builds a fresh state with position, press
 * point, a Down/Pressed/Clicked type and a pinch scale. The static properties read from these two
 * snapshots. Between frames, the pinch code keeps the last two finger positions in static fields,
 * with -1 marking that no sample exists yet.
 */
using System;
using UnityEngine;


public static class LInput
{
    static Vector2 m_oldScalePosition1;

    static Vector2 m_oldScalePosition2;

    /// <summary>
    /// Set once, from the screen size when the class is first used; it turns a change in finger
    /// distance into a pinch scale.
    /// </summary>
    static float m_screenScaleDistance;

    static LInput()
    {
        Input.simulateMouseWithTouches = true;
        Input.multiTouchEnabled = true;
        OldState = new LInputState();
        NewState = new LInputState();
        m_screenScaleDistance = (float)LMathHepler.GetDistance(Vector2.zero, new Vector2(Screen.width, Screen.height));
    }

    public static LInputState OldState
    {
        get;
        private set;
    }

    public static LInputState NewState
    {
        get;
        private set;
    }

    public static LMouseType MouseType
    {
        get { return NewState.MouseState.Type; }
    }

    /// <summary>
    /// Zero while the pointer is up, because X and Y are then copied from the previous frame.
    /// </summary>
    public static int MoveX
    {
        get
        {
            return NewState.MouseState.X - OldState.MouseState.X;
        }
    }

    public static int MoveY
    {
        get
        {
            return NewState.MouseState.Y - OldState.MouseState.Y;
        }
    }

    public static int MouseX
    {
        get
        {
            return NewState.MouseState.X;
        }
    }
    public static int MouseY
    {
        get
        {
            return NewState.MouseState.Y;
        }
    }

    public static object handleObject;

    /// <summary>
    /// Must run exactly once per frame: a second call would compare against the state just built,
    /// turning Down into Pressed and every move into zero.
    /// </summary>
    public static void Update()
    {
        handleObject = null;
        OldState = NewState;
        NewState = new LInputState();
        LMouseType mouseType = LMouseType.None;
        int x, y, downX, downY;

        // With two or more touches, the pressed flag carries over from the previous frame instead
        // of being read from mouse button 0, so a pinch neither starts nor ends a press.
        bool isPressed = Input.touchCount > 1 ? OldState.MouseState.IsPressed : Input.GetMouseButton(0);
        if (isPressed)
        {
            // Offset in pixels taken from the camera's x position: a camera at x 1 gives 0, and at
            // x 0 on a 1280-pixel screen gives 640.
            float distance = (1 - Camera.main.transform.position.x) * Screen.width / 2f;
            
            // Example: with camera x 0, a 1280-pixel screen and mouse x 960, this gives (960 -
            // 640) / 1280 = 0.25 of LOGIC_WIDTH, then divided by DPI_FIXED.
            x = (int)((Input.mousePosition.x - distance) / Screen.width *  Loader.LOGIC_WIDTH  / LGraphics.DPI_FIXED);
            // Flips y because Unity's mouse origin is at the bottom left: mouse y 0 maps to
            // LOGIC_HEIGHT and the top edge maps to 0.
            y = (int)(Loader.LOGIC_HEIGHT - Input.mousePosition.y / Screen.height * Loader.LOGIC_HEIGHT);
        }
        else
        {
            x = OldState.MouseState.X;
            y = OldState.MouseState.Y;
        }

        if (isPressed)
        {
            // Down happens only after a None frame; its point is stored then and carried forward
            // while the pointer is held.
            if (OldState.MouseState.Type == LMouseType.None)
            {
                mouseType = LMouseType.Down;
                downX = x;
                downY = y;
            }
            else
            {
                mouseType = LMouseType.Pressed;
                downX = OldState.MouseState.DownX;
                downY = OldState.MouseState.DownY;
            }
        }
        else
        {
            if (Input.touchCount > 1)
            {
                downX = OldState.MouseState.DownX;
                downY = OldState.MouseState.DownY;
                mouseType = LMouseType.Pressed;
            }
            else
            {
                // On release, the type is Clicked on the first frame after a press and otherwise
                // stays None.
                downX = 0;
                downY = 0;
                if (OldState.MouseState.IsPressed)
                {
                    mouseType = LMouseType.Clicked;
                }
            }
        }

        float scale = 0f;
        if (Input.touchCount > 1)
        {
            #region 选择判断
            Touch touch0 = Input.GetTouch(0);

            Touch touch1 = Input.GetTouch(1);
            // Scale is computed only when one of the first two touches moved, so still frames keep
            // scale 0 and the stored positions.
            if (touch0.phase == TouchPhase.Moved || touch1.phase == TouchPhase.Moved)
            {
                Vector2 current0, current1;
                Vector2 previous0, previous1;
                current0 = touch0.position;
                current1 = touch1.position;
                previous0 = m_oldScalePosition1;
                previous1 = m_oldScalePosition2;
                // With no previous sample the current position is used, so the first pinch frame
                // yields scale 0.
                if (previous0.x == -1 || previous0.y == -1)
                    previous0 = current0;
                if (previous1.x == -1 || previous1.y == -1)
                    previous1 = current1;
                double oldDistance = LMathHepler.GetDistance(previous0, previous1);
                double newDistance = LMathHepler.GetDistance(current0, current1);
                // Positive when the fingers spread and negative when they close: distances of 300
                // then 520 with a screen distance of 2000 give 220 / 2000 = 0.11.
                scale = (float)((newDistance - oldDistance) / m_screenScaleDistance);

                m_oldScalePosition1 = current0;
                m_oldScalePosition2 = current1;
            }
            #endregion
        }
        else
        {
            // Clearing the sample here makes the next pinch start fresh.
            m_oldScalePosition2 = m_oldScalePosition1 = new Vector2(-1, -1);
        }

        NewState.MouseState = new LMouseState(x, y, downX, downY, isPressed, scale, scale != 0 ? 2 : Input.touchCount, mouseType);

        // After a multi-touch frame, the old snapshot is overwritten with the new one, so MoveX
        // and MoveY read 0 for this frame.
        if (OldState.MouseState.TouchCount > 1)
            OldState.MouseState = NewState.MouseState;

    }


    public static void Draw(LGraphics g)
    {

    }
}


public class LInputState
{
    public LMouseState MouseState
    {
        get;
        internal set;
    }

    public LKeyboardState KeyboradState
    {
        get;
        internal set;
    }
}

public struct LKeyboardState
{
    private bool[] m_keyStates;

    public LKeyboardState(bool[] keyStates)
    {
        m_keyStates = keyStates;
    }

    /// <summary>
    /// An out-of-range index is logged and reads as not pressed instead of throwing.
    /// </summary>
    public bool IsKeyDown(int index)
    {
        try
        {
            return m_keyStates[index];
        }
        catch (Exception e)
        {
            Debug.LogError(string.Format("{0} : {1}", e.Message, string.Format("index {0}, count {1}", index, m_keyStates == null ? 0 : m_keyStates.Length)));
            return false;
        }
    }
}

public struct LMouseState
{
    public LMouseState(int x, int y, int downX, int downY, bool isPressed, float scale, int touchCount, LMouseType type)
    {
        X = x;
        Y = y;
        DownX = downX;
        DownY = downY;
        IsPressed = isPressed;
        Type = type;
        Scale = scale;
        TouchCount = touchCount;
    }

    public int X
    {
        get;
        private set;
    }

    public int Y
    {
        get;
        private set;
    }

    public int DownX
    {
        get;
        private set;
    }

    public int DownY
    {
        get;
        private set;
    }

    public float Scale
    {
        get;
        private set;
    }

    /// <summary>
    /// PC上模拟设备为2个点
    /// </summary>
    public int TouchCount
    {
        get;
        private set;
    }

    public bool IsPressed
    {
        get;
        private set;
    }

    public LMouseType Type
    {
        get;
        private set;
    }
}

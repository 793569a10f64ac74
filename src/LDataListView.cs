/*
 * Shows a scrollable grid of fixed-size cells whose count, per-frame update and drawing come from
 * caller-supplied delegates. Each OnUpdate reads the data length and derives the visible rows and
 * columns and the scroll limits. It then calls UpdataData for each visible cell, eases the scroll
 * offset toward a pending distance, and springs it back past the edges. Pointer input inside
 * InputSize adds drag distance to that pending value, applies fling and snapping on release, and
 * raises Down and Click with the cell index under the pointer. OnDraw reuses the counts computed
 * by the last OnUpdate, so an update must come before the first draw.
 */
using System;
using UnityEngine;

/// <summary>
/// Carries the data index that a Down or Click event refers to; FireClick can pass any index
/// without a range check.
/// </summary>
public class DataListViewEventArgs : System.EventArgs
{
    public DataListViewEventArgs(int index)
    {
        ElementIndex = index;
    }
    public int ElementIndex { get; private set; }
}

public class LDataListView : LComponentBase
{
    /// <summary>
    /// Each frame runs layout and scroll limits, then UpdataData for visible cells, then scroll
    /// easing and edge spring-back, then pointer input, which may return early.
    /// </summary>
    protected override void OnUpdate(int milliseconds)
    {
        float px = Parent.X + X;
        float py = Parent.Y + Y;
        IsScrolling = false;

        // A null GetDataLength means an empty list, which also zeroes the visible row and column
        // counts below.
        m_dataLength = GetDataLength == null ? 0 : GetDataLength();

        Vector2 dataSize = DataSize;
        // Visible columns and rows round up so a partly shown cell still counts; e.g. DrawSize.y
        // 250 with 100-high cells gives 3 rows.
        m_columnCount = m_dataLength == 0 ? 0 : (int)Math.Ceiling(DrawSize.x / dataSize.x);
        m_rowCount = m_dataLength == 0 ? 0 : (int)Math.Ceiling(DrawSize.y / dataSize.y);
        m_showCount = m_columnCount * m_rowCount;
        m_maxColumn = ColumnShowCount;
        int maxRow = (int)Math.Ceiling((float)m_dataLength / m_maxColumn);
        // mx and my are the part of the last visible cell that sticks out past DrawSize; with
        // DrawSize.y 250 and cell height 100, my is 50. mx applies only when there is at most one
        // item.
        float mx = m_dataLength <= 1 ? dataSize.x - DrawSize.x % dataSize.x : 0;
        float my = dataSize.y - DrawSize.y % dataSize.y;
        // The scroll limit is the hidden rows or columns times the cell size, plus that overhang
        // and the ScrollAddValue padding; e.g. 10 items in 2 columns (5 rows), 3 visible rows and
        // my 50 give m_maxDepthY = 2*100+50 = 250. When everything fits, only the padding remains.
        m_maxDepthX = (int)(m_maxColumn >= m_columnCount ? (m_maxColumn - m_columnCount) * dataSize.x + (mx != 0 ? mx : 0) : 0) + ScrollAddValueX;
        m_maxDepthY = (int)(maxRow >= m_rowCount ? ((maxRow - m_rowCount) * dataSize.y + (my != 0 ? my : 0)) : 0) + ScrollAddValueY;

        if (UpdataData != null)
        {
            // The first visited row and column come from the scroll depth, plus one extra when the
            // depth sits between cell edges; e.g. m_depthY 250 with height 100 visits rows 2
            // through 5 when 3 rows fit.
            int py1 = (int)(m_depthY / dataSize.y);
            int py2 = py1 + m_rowCount + (m_depthY % dataSize.y != 0 ? 1 : 0);
            int px1 = (int)(m_depthX / dataSize.x);
            int px2 = px1 + m_columnCount + (m_depthX % dataSize.x != 0 ? 1 : 0);
            // m_startIndex is the index of the top-left visited cell; the positions and hit tests
            // below are measured from it.
            m_startIndex = py1 * m_maxColumn + px1;
            for (int y = py1; y < py2; y++)
            {
                for (int x = px1; x < px2; x++)
                {
                    int id = y * m_maxColumn + x;
                    if (id < m_dataLength)
                    {
                        // The negative remainder of the depth pushes the first cell partly off the
                        // edge: with m_depthY 250 and height 100, row 2 is placed 50 above py.
                        float x1 = px + (-m_depthX % dataSize.x) + ((id - m_startIndex) % m_maxColumn) * dataSize.x;
                        float y1 = py + (-m_depthY % dataSize.y) + ((id - m_startIndex) / m_maxColumn) * dataSize.y;
                        UpdataData(id, milliseconds, x1, y1);
                    }
                }
            }
        }

        // Scrolling eases. Each frame moves by the pending distance divided by the speed,
        // truncated; e.g. pending 30 at speed 3.75 moves 8 and leaves 22. Once the step truncates
        // to 0, the remainder is dropped. The smaller ScrollSpeedx2 divisor used after a fling
        // moves faster.
        float speed = m_speedX2 ? ScrollSpeedx2 : ScrollSpeed;
        int oldDepthY = m_depthY;
        int step = (int)(m_willScrollY / speed);
        if (step == 0)
        {
            m_willScrollY = 0;
        }
        else
        {
            m_willScrollY -= step;
        }
        // The depth moves opposite to the pending distance, so a positive drag delta lowers the
        // offset.
        m_depthY -= step;
        if (m_depthY >= m_maxDepthY)
        {
            // Past the end with animation on, half the overshoot is removed each frame by integer
            // halving (e.g. 40, then 20, then 10), and the overshoot is capped at MAX_OVER_Y.
            // Without animation the depth snaps to the limit.
            if (EnableAnimation)
            {
                m_depthY += -(m_depthY - m_maxDepthY) / 2;
                if (m_depthY > m_maxDepthY + MAX_OVER_Y)
                {
                    m_depthY = m_maxDepthY + MAX_OVER_Y;
                }
                if (m_depthY < m_maxDepthY)
                {
                    m_depthY = m_maxDepthY;
                }

            }
            else
            {
                m_depthY = m_maxDepthY;
            }
        }
        // Before the start, the same spring-back pulls the depth halfway toward 0 each frame and
        // never lets it pass -MAX_OVER_Y.
        if (m_depthY < 0)
        {
            if (EnableAnimation)
            {
                m_depthY += -(m_depthY) / 2;
                if (m_depthY < -MAX_OVER_Y)
                {
                    m_depthY = -MAX_OVER_Y;
                }
                if (m_depthY > 0)
                {
                    m_depthY = 0;
                }
            }
            else
            {
                m_depthY = 0;
            }
        }
        if (oldDepthY != m_depthY)
        {
            IsScrolling = true;
        }
        // The horizontal axis repeats the vertical easing and edge handling, using MAX_OVER_X.
        int oldDepthX = m_depthX;
        step = (int)(m_willScrollX / speed);
        if (step == 0)
        {
            m_willScrollX = 0;
        }
        else
        {
            m_willScrollX -= step;
        }
        m_depthX -= step;
        if (m_depthX > m_maxDepthX)
        {
            if (EnableAnimation)
            {

                m_depthX += -(m_depthX - m_maxDepthX) / 2;
                if (m_depthX > m_maxDepthX + MAX_OVER_X)
                {
                    m_depthX = m_maxDepthX + MAX_OVER_X;
                }
                if (m_depthX < m_maxDepthX)
                {
                    m_depthX = m_maxDepthX;
                }

            }
            else
            {
                m_depthX = m_maxDepthX;
            }
        }
        if (m_depthX < 0)
        {
            if (EnableAnimation)
            {
                m_depthX += -(m_depthX) / 2;
                if (m_depthX < -MAX_OVER_X)
                {
                    m_depthX = -MAX_OVER_X;
                }
                if (m_depthX > 0)
                {
                    m_depthX = 0;
                }
            }
            else
            {
                m_depthX = 0;
            }
        }
        if (oldDepthX != m_depthX)
        {
            IsScrolling = true;
        }
        // Moved fires on every frame in which either offset changed, including spring-back and
        // easing frames, not only during a drag.
        if (IsScrolling && Moved != null)
        {
            Moved(this, System.EventArgs.Empty);
        }

        // After a release has been processed (m_firstAddValue true), input is always examined.
        // Between a press and that processing, input is examined only while nothing holds it or
        // the modal parent holds it.
        if (m_firstAddValue || LInput.handleObject == null || (Parent.Modal && LInput.handleObject == Parent))
        {
            // With CanneclInputWhenMoving set, a moving list ignores all pointer input, taps
            // included, until it settles.
            if (CanneclInputWhenMoving && IsScrolling) return;
            int mouseX = LInput.MouseX;
            int mouseY = LInput.MouseY;

            // This runs once per release: m_firstAddValue is cleared on Down and set here, so
            // later idle frames skip this block.
            if (LInput.MouseType == LMouseType.None && !m_firstAddValue)
            {
                if (EnableXScroll)
                {
                    // A drag whose pending distance exceeds ScrollTriggerDistance becomes a fling:
                    // the faster divisor is used and the distance is multiplied by SpeedTimes.
                    if (Math.Abs(m_willScrollX) > ScrollTriggerDistance)
                    {
                        m_speedX2 = true;
                        m_willScrollX *= SpeedTimes;
                    }
                    if (MOVE_FIXED_X != 0)
                    {
                        // Snapping rounds the final resting offset to the nearest MOVE_FIXED_X
                        // multiple and rewrites the pending distance to reach it; e.g. step 100,
                        // depth 230 and pending 0 give a target of 200, so pending becomes 30.
                        int snapped = m_depthX - m_willScrollX;
                        snapped = (snapped / MOVE_FIXED_X + ((Math.Abs(snapped % MOVE_FIXED_X) > MOVE_FIXED_X / 2) ? 1 : 0)) * MOVE_FIXED_X;
                        m_willScrollX = m_depthX - snapped;
                    }
                }
                if (EnableYScroll)
                {
                    if (Math.Abs(m_willScrollY) > ScrollTriggerDistance)
                    {
                        m_speedX2 = true;
                        m_willScrollY *= SpeedTimes;
                    }
                    if (MOVE_FIXED_Y != 0)
                    {
                        int snapped = m_depthY - m_willScrollY;
                        snapped = (snapped / MOVE_FIXED_Y + ((snapped % MOVE_FIXED_Y > MOVE_FIXED_Y / 2) ? 1 : 0)) * MOVE_FIXED_Y;
                        m_willScrollY = m_depthY - snapped;
                    }
                }
                m_firstAddValue = true;
            }

            // Only presses inside InputSize, measured from the list origin, are handled; InputSize
            // is independent of DrawSize.
            if (mouseX >= px && mouseX <= px + InputSize.x && mouseY >= py && mouseY <= py + InputSize.y)
            {
                if (LInput.MouseType == LMouseType.Down)
                {
                    // A press stops any running scroll or fling and takes the input for this list.
                    m_downTime = DateTime.Now;
                    m_firstAddValue = false;
                    m_speedX2 = false;
                    m_willScrollX = 0;
                    m_willScrollY = 0;
                    LInput.handleObject = this;
                    // Hit testing adds the partial scroll back before dividing; e.g. with m_depthY
                    // 250, height 100 and the pointer 30 below py, the row is (30+50)/100 = 0, the
                    // first visible row, so the id is m_startIndex plus the column.
                    int column = (int)((mouseX - px + (m_depthX % dataSize.x)) / dataSize.x);
                    int row = (int)((mouseY - py + (m_depthY % dataSize.y)) / dataSize.y);
                    int id = column + row * m_maxColumn + m_startIndex;
                    if (id >= 0 && id < m_dataLength)
                    {
                        m_downX = mouseX;
                        m_downY = mouseY;

                        if (Down != null)
                            Down(this, new DataListViewEventArgs(id));
                    }
                }
                else if (LInput.MouseType == LMouseType.Pressed)
                {
                    LInput.handleObject = this;
                    // Drag deltas accumulate into the pending distance, which the easing above
                    // turns into movement over the following frames.
                    if (EnableYScroll) m_willScrollY += LInput.MoveY;
                    if (EnableXScroll) m_willScrollX += LInput.MoveX;
                }
                else if (LInput.MouseType == LMouseType.Clicked)
                {
                    // A release counts as a click only when it lands on the exact pixel of the
                    // press, so any drag suppresses Click.
                    if (LInput.OldState.MouseState.DownX == mouseX && LInput.OldState.MouseState.DownY == mouseY)
                    {
                        LInput.handleObject = this;
                        int column = (int)((mouseX - px + (m_depthX % dataSize.x)) / dataSize.x);
                        int row = (int)((mouseY - py + (m_depthY % dataSize.y)) / dataSize.y);
                        int id = column + row * m_maxColumn + m_startIndex;
                        if (id >= 0 && id < m_dataLength)
                        {
                            if (Click != null)
                                Click(this, new DataListViewEventArgs(id));
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Drawing clips to DrawSize and walks the same visible cell window as OnUpdate, using
    /// m_rowCount, m_columnCount and m_maxColumn from the last update.
    /// </summary>
    protected override void OnDraw(LGraphics g)
    {
        if (DrawData != null)
        {
            // A zero cell size or column count returns before any division, which also skips
            // drawing an empty list.
            if (DataSize.x == 0 || DataSize.y == 0 || m_maxColumn == 0) return;
            int px = (int)(Parent.X + X);
            int py = (int)(Parent.Y + Y);
            g.Clip(px, py, (int)DrawSize.x, (int)DrawSize.y);
            Vector2 dataSize = DataSize;
            int py0 = (int)(m_depthY / dataSize.y);
            int py1 = py0 + m_rowCount + ((m_depthY % dataSize.y != 0) ? 1 : 0);
            int px0 = (int)(m_depthX / dataSize.x);
            int px1 = px0 + m_columnCount + ((m_depthX % dataSize.x != 0) ? 1 : 0);
            m_startIndex = py0 * m_maxColumn + px0;
            for (int y = py0; y < py1; y++)
            {
                for (int x = px0; x < px1; x++)
                {
                    int id = y * m_maxColumn + x;
                    float x1 = px + (-m_depthX % dataSize.x) + ((id - m_startIndex) % m_maxColumn) * dataSize.x;
                    float y1 = py + (-m_depthY % dataSize.y) + ((id - m_startIndex) / m_maxColumn) * dataSize.y;
                    if (id < m_dataLength)
                        DrawData(g, x1, y1, id);
                }
            }
            g.EndClip();
        }
    }

    /// <summary>
    /// Raises Click for the given index without hit testing or range checking.
    /// </summary>
    public void FireClick(int index)
    {
        if (Click != null)
            Click(this, new DataListViewEventArgs(index));
    }

    /// <summary>
    /// Scrolls so the given index's row and column sit at the top-left; e.g. with 4 columns, index
    /// 10 is column 2 and row 2, giving offsets of 2 cell widths and 2 cell heights. Nothing is
    /// clamped here; the next OnUpdate pulls the offsets back within limits. ColumnShowCount must
    /// be nonzero or the modulo throws.
    /// </summary>
    public void SetIndexDock(int index)
    {
        m_dataLength = GetDataLength == null ? 0 : GetDataLength();
        m_maxColumn = ColumnShowCount;
        m_startIndex = index;
        int column = index % m_maxColumn;
        int row = index / m_maxColumn;
        OffsetX = (int)(column * DataSize.x);
        OffsetY = (int)(row * DataSize.y);
    }

    /// <summary>
    /// Returns a cell's screen position relative to the current m_startIndex, with the cell size
    /// multiplied by Scale; indices outside the visible window get extrapolated positions.
    /// </summary>
    public Vector2 GetDataLocation(int index)
    {
        m_maxColumn = ColumnShowCount;
        int px = (int)(Parent.X + X);
        int py = (int)(Parent.Y + Y);
        Vector2 dataSize = new Vector2(DataSize.x * Scale.x, DataSize.y * Scale.y);
        int x1 = (int)(px + (-m_depthX % dataSize.x) + ((index - m_startIndex) % m_maxColumn) * dataSize.x);
        int y1 = (int)(py + (-m_depthY % dataSize.y) + ((index - m_startIndex) / m_maxColumn) * dataSize.y);
        return new Vector2(x1, y1);
    }

    /// <summary>
    /// Recomputes the visible counts and m_startIndex from the current offsets with the scaled cell
    /// size, then locates the index. OnDraw uses these overwritten counts until the next update.
    /// </summary>
    public Vector2 GetDataLocationForMining(int index)
    {
        Vector2 dataSize = new Vector2(DataSize.x * Scale.x, DataSize.y * Scale.y);
        m_rowCount = (int)Math.Ceiling(DrawSize.y / dataSize.y);
        m_columnCount = (int)Math.Ceiling(DrawSize.x / dataSize.x);
        int py0 = (int)(m_depthY / dataSize.y);
        int py1 = py0 + m_rowCount + ((m_depthY % dataSize.y != 0) ? 1 : 0);
        int px0 = (int)(m_depthX / dataSize.x);
        int px1 = px0 + m_columnCount + ((m_depthX % dataSize.x != 0) ? 1 : 0);
        m_startIndex = py0 * m_maxColumn + px0;
        return GetDataLocation(index);
    }

    public LDataListView(LFrmBase parent)
        : base(parent)
    { }

    public event EventHandler<DataListViewEventArgs> Down;
    public event EventHandler<System.EventArgs> Moved;
    public event EventHandler<DataListViewEventArgs> Click;

    public bool IsScrolling
    {
        get;
        private set;
    }

    public bool EnableAnimation
    {
        get;
        set;
    }
    /// <summary>
    /// The farthest the offset may overshoot an edge while EnableAnimation springs it back.
    /// </summary>
    public int MAX_OVER_X
    {
        get;
        set;
    }
    public int MAX_OVER_Y
    {
        get;
        set;
    }
    /// <summary>
    /// Snap step for the resting horizontal offset after release; 0 disables snapping.
    /// </summary>
    public int MOVE_FIXED_X
    {
        get;
        set;
    }
    public int MOVE_FIXED_Y
    {
        get;
        set;
    }
    public bool CanneclInputWhenMoving
    {
        get;
        set;
    }
    public Func<int> GetDataLength
    {
        get;
        set;
    }
    /// <summary>
    /// Called for each visible item in OnUpdate with the index, the elapsed milliseconds and the
    /// item's screen x and y.
    /// </summary>
    public Action<int, int, float, float> UpdataData
    {
        get;
        set;
    }
    /// <summary>
    /// Called for each visible item in OnDraw with the graphics, screen x, screen y and index.
    /// </summary>
    public Action<LGraphics, float, float, int> DrawData
    {
        get;
        set;
    }
    public virtual Vector2 DataSize { get; set; }
    public Vector2 DrawSize { get; set; }
    public Vector2 InputSize { get; set; }
    /// <summary>
    /// Direct access to the scroll offsets; values set here are not clamped until the next
    /// OnUpdate.
    /// </summary>
    public int OffsetX { get { return m_depthX; } set { m_depthX = value; } }
    public int OffsetY { get { return m_depthY; } set { m_depthY = value; } }
    /// <summary>
    /// The pending scroll distance still to be eased in; positive values lower the offset.
    /// </summary>
    public int WillMoveX { get { return m_willScrollX; } set { m_willScrollX = value; } }
    public int WillMoveY { get { return m_willScrollY; } set { m_willScrollY = value; } }
    /// <summary>
    /// Extra scroll range added beyond the content limit.
    /// </summary>
    public int ScrollAddValueX { get; set; }
    public int ScrollAddValueY { get; set; }
    public int ColumnShowCount
    {
        // -1 means automatic: as many columns as fit in DrawSize, rounded up, or 0 when there is
        // no data.
        get { return m_customColumnCount == -1 ? m_dataLength == 0 ? 0 : (int)Math.Ceiling(DrawSize.x / DataSize.x) : m_customColumnCount; }
        set { m_customColumnCount = value; }
    }
    public int SpeedTimes = 1;
    /// <summary>
    /// Divisor applied to the pending distance each frame; larger values scroll more slowly.
    /// </summary>
    public float ScrollSpeed = 3.75f;
    public float ScrollSpeedx2 = 2.2f;
    /// <summary>
    /// The pending distance at release above which a fling starts.
    /// </summary>
    public float ScrollTriggerDistance = 90;
    public bool EnableXScroll
    {
        get { return m_enableXScroll; }
        set { m_enableXScroll = value; }
    }
    public bool EnableYScroll
    {
        get { return m_enableYScroll; }
        set { m_enableYScroll = value; }
    }

    public const int OVER_X = 60;
    public const int OVER_Y = 60;

    private int m_dataLength;
    private int m_depthX, m_maxDepthX;
    private int m_depthY, m_maxDepthY;
    private int m_showCount;
    private int m_downX;
    private int m_downY;
    private int m_columnCount;
    private int m_rowCount;
    bool m_enableXScroll;
    /// <summary>
    /// Vertical scrolling is on by default and horizontal scrolling is off.
    /// </summary>
    bool m_enableYScroll = true;
    private int m_maxColumn;
    private int m_customColumnCount = -1;
    private int m_startIndex;
    /// <summary>
    /// True once a release has been processed; false from a press until then.
    /// </summary>
    bool m_firstAddValue;
    private bool m_speedX2;
    int m_willScrollX;
    int m_willScrollY;
    DateTime m_downTime;
}

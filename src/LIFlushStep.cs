/// <summary>
/// 批处理步骤: one batched draw, run by LGraphics.Flush.
/// </summary>
internal interface LIFlushStep
{
    void Draw();
}

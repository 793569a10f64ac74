/// <summary>
/// 图标尺寸: LContent.LoadIcon adds nothing for Normal, ".s" for Samll and ".l" for Large.
/// </summary>
public enum LIconType
{
    Normal,
    Samll,
    Large,
}

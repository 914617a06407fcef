/// <summary>Kinds of window that WindowManagerV2.CloseView closes by kind.</summary>
public enum EWindowType
{
    ChapterMap
}

/// <summary>Views that WindowManagerV2.CloseView closes by id; the id is the view's name without "View".</summary>
public enum UIViewID
{
    CNBGameGuide
}

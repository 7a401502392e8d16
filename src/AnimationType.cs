/// <summary>
/// How AnimationHandler brings a panel in or out: a slide from one screen edge or a zoom.
/// </summary>
public enum AnimationType
{
    SlideLeftToRight,
    SlideRightToLeft,
    SlideTopToBottom,
    SlideBottomToTop,
    ZoomSmallToBig,
    ZoomBigToSmall
}

// Stand-in for NGUI 2.x UISlicedSprite, for this project's callers.
public class UISlicedSprite : UISprite
{
}

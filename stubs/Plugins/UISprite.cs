// Stand-in for NGUI 2.x UISprite, for this project's callers.
public class UISprite : UIWidget
{
    public string spriteName;
}

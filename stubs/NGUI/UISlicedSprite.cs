// Stand-in for NGUI's UISlicedSprite: a nine-sliced UISprite; the same holder as UISprite.
public class UISlicedSprite : UISprite
{
}

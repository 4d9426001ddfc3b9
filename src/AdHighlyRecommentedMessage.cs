using UnityEngine;

// One recommended app of the title data's AdHighlyRecommentedMessage, with its downloaded image.
public class AdHighlyRecommentedMessage
{
    public string recommentedPackageName;
    public string imageUrl;
    public int oldItemVersion;
    public Sprite imageSprite;
}

using UnityEngine;

/// <summary>Loads a sprite of an atlas; here each is the sprite at the path atlas/sprite.</summary>
public class UGUIAtlasSpriteLoader : Singleton<UGUIAtlasSpriteLoader>
{
    public Sprite Load(string sprite, string atlas)
    {
        return Resources.Load<Sprite>(atlas + "/" + sprite);
    }
}

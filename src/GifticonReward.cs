/*
 * Loads the texture Gifticon/gifticon_<type> from Resources and shows it, keeping the current
 * texture when none is found.
 */
using UnityEngine;

public class GifticonReward : MonoBehaviour
{
    public UITexture texGifticon;

    public void Init(int type)
    {
        string strPath = string.Format("Gifticon/gifticon_{0}", type);
        Texture tex = Resources.Load<Texture>(strPath);
        if (tex != null)
        {
            texGifticon.mainTexture = tex;
        }
    }
}

/*
 * Grid cell that shows an item either as a sprite or as a texture and forwards clicks, with its
 * item data, to CommonSystem while enabled. It holds an asset-manager use count on any texture it
 * displays and releases that count when it is destroyed.
 */
using UnityEngine;

public class BaseIconItem : MonoBehaviour
{
    [SerializeField]
    private UIButton m_bg=null;
    [SerializeField]
    private UISprite m_iconSp = null;
    [SerializeField]
    private UITexture m_texture = null;

    public DataNameSpace.ItemData m_itemData=null;
    private bool m_isEnabled = true;

    
    void Awake()
    {
        if (m_texture != null)
        {
            m_texture.mainTexture = null;
        }
    }

    void OnDestroy()
    {
        m_itemData = null;
        if (m_texture != null)
        {
            AssetsMgr.Instance.RemoveTextureUseCount((Texture2D)m_texture.mainTexture);
            m_texture.mainTexture = null;
        }
    }

    public void OnItemClick()
    {
        if (m_isEnabled) {
            CommonSystem.instance().ItemOnClick(m_itemData);
        }
    }

    public void SetTexture(Texture2D texture)
    {
        if (m_texture != null)
        {
            // The count taken here is released in OnDestroy, through whatever texture is still
            // assigned at that time.
            AssetsMgr.Instance.AddTextureUseCount(texture);
            m_texture.gameObject.SetActive(true);
            m_texture.mainTexture = texture;
            m_texture.transform.localPosition = Vector3.zero;
            m_texture.transform.localScale = Vector3.one;
            // Background icons keep the size set by the prefab. Other textures are fitted into a
            // 200-unit box that keeps their aspect ratio, with integer division: a 400x100 texture
            // gives width 200 and height 200*100/400 = 50.
            if (!m_itemData.icon.Contains("beijingicon"))
            {
                m_texture.MakePixelPerfect();
                int tmpWidth = 200;
                int tmpHeight = 200;
                int textureWidth = texture.width;
                int textureHeight = texture.height;
                if (textureWidth > textureHeight)
                {
                    tmpHeight = 200 * textureHeight / textureWidth;
                }
                else
                {
                    tmpWidth = 200 * textureWidth / textureHeight;
                }
                m_texture.width = tmpWidth;
                m_texture.height = tmpHeight;
            }
        }
    }
}

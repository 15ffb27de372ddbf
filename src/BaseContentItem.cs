/*
 * Drives one editable picture item on a canvas. SetAssets loads its texture and sizes a border
 * line around it, IsSelect shows or hides its remove and flip buttons and sets its draw depth, and
 * gesture callbacks move, scale and rotate it. Pinch and twist turn off the drag-drop component
 * while they run, and Update turns it and the box collider back on each frame once neither is
 * active and the item is selected. Remove and select clicks go out through the two delegates with
 * the item itself, so an owner subscribes to them to handle removal and selection.
 */
using UnityEngine;

public class BaseContentItem : MonoBehaviour
{
    public delegate void OnRemoveEvent(BaseContentItem item);

    public delegate void OnSelectEvent(BaseContentItem item);

    public OnRemoveEvent onRemoveEvent;

    public OnSelectEvent onSelectEvent;

    [SerializeField]
    private UITexture contentTexture;
    [SerializeField]
    private Transform contentTf;
    [SerializeField]
    private Transform parentTf;
    [SerializeField]
    private GameObject m_removeBtnObj;
    [SerializeField]
    private GameObject m_scaleBtnObj;
    [SerializeField]
    private UISprite m_line;
    [SerializeField]
    private BoxCollider m_boxCollider;
    [SerializeField]
    private UIDragDropItem m_dragDropItem;

    /// <summary>
    /// Set by SetAssets. IsSelect and ShowBtn read its itemType, so they need a successful
    /// SetAssets call first.
    /// </summary>
    private DataNameSpace.ItemData m_itemData;

    /// <summary>
    /// Set only by IsSelect. Update checks it before turning dragging and the collider back on.
    /// </summary>
    private bool m_selected;

    bool pinching;
    bool rotating;
    /// <summary>
    /// Shared by DragEvent and ScaleRotationEvent: a Started phase in either sets it, and any later
    /// phase other than Updated in either clears it.
    /// </summary>
    bool draging;
    /// <summary>
    /// Flip state toggled by OnRevert; false means the picture is not flipped.
    /// </summary>
    bool revert;
    /// <summary>
    /// A pinch delta is multiplied by 0.02, so a delta of 50 adds 1.0 to scale. Drag deltas are
    /// multiplied by 2.5. Pinch and handle scale are clamped to 0.4..2.0.
    /// </summary>
    public float pinchScaleFactor = 0.02f;
    public float dragFactor = 2.5f;
    public float minScale = 0.4f;
    public float maxScale = 2.0f;


    /// <summary>
    /// Read by Update: while this or Pinching is true, Update leaves dragging off.
    /// </summary>
    bool Rotating
    {
        get { return rotating; }
        set
        {
            if (rotating != value)
            {
                rotating = value;
            }
        }
    }

    bool Pinching
    {
        get { return pinching; }
        set
        {
            if (pinching != value)
            {
                pinching = value;
            }
        }
    }
    void Awake()
    {
        // The flip button is wired through onClick, so each tap toggles the flip once.
        UIEventListener.Get(m_scaleBtnObj).onClick = go => OnRevert(go, false);
    }

    void OnDestroy()
    {
        // Detaches the texture from the widget when the item is destroyed; the texture object
        // itself is not destroyed here.
        contentTexture.mainTexture = null;
    }

    public Texture2D GetAssets()
    {
        // Returns null if no texture is set or the main texture isn't a Texture2D.
        return contentTexture.mainTexture as Texture2D;
    }

    public void SetAssets(Texture2D texture,DataNameSpace.ItemData itemData)
    {
        // A null texture leaves the item unchanged, including m_itemData.
        if(texture == null)
            return;

        if (itemData.itemType == DataNameSpace.ItemType.font)
        {
            // Font items never show the flip button, and ShowBtn keeps it hidden for them as well.
            m_scaleBtnObj.SetActive(false);
        }
        
        m_itemData = itemData;
        contentTexture.mainTexture = null;
        
        contentTexture.mainTexture = texture;
        // Resets the picture to the item's centre at unit scale; MakePixelPerfect then sizes the
        // widget to the texture's pixel size.
        contentTexture.transform.localPosition = Vector3.zero;
        contentTexture.transform.localScale = Vector3.one;
        contentTexture.ResizeCollider();
        contentTexture.MakePixelPerfect();
        
        //------------------------------------------------------------
        //有黑色背景的，边框不好弄，直接获取UITexture的尺寸就进行
        //------------------------------------------------------------
        UIWidget widget = contentTexture.GetComponent<UIWidget>();
        if(widget!=null)
        {
            //设置区域如果不是默认的话
            Vector4 region = widget.drawRegion;
            // A draw region other than (0,0,1,1) means only part of the widget is drawn, so the
            // border takes the drawn area from drawingDimensions; for example, dimensions
            // (-50,-30,50,30) give a 100x60 line.
            if(region.x!=0 || region.y !=0 || region.z!=1 || region.w!=1)
            {
                Vector4 dimensions = widget.drawingDimensions;

                m_line.width = (int)(dimensions.z - dimensions.x);
                m_line.height = (int)(dimensions.w - dimensions.y);
            }
            else
            {
                // localCorners run bottom-left, top-left, top-right, bottom-right, so corners[2]
                // minus corners[0] gives the full width and height; a 300x200 widget gives a
                // 300x200 line.
                Vector3[] corners = widget.localCorners;
                
                m_line.width = (int)(corners[2]-corners[0]).x;
                m_line.height = (int)(corners[2]-corners[0]).y;
            }
        }
    }

    /// <summary>
    /// 删除
    /// </summary>
    public void OnRemoveClick()
    {
        // Passes this item to the remove subscriber; with no subscriber nothing happens.
        if (onRemoveEvent != null)
        {
            onRemoveEvent.Invoke(this);
        }
    }

    /// <summary>
    /// 翻转
    /// </summary>
    public void OnRevert(GameObject obj, bool bState)
    {
        // Both parameters are ignored. Each call switches between a horizontal flip and no flip,
        // and the first call flips.
        if (!revert)
        {
            contentTexture.flip = UIBasicSprite.Flip.Horizontally;
        }
        else
        {
            contentTexture.flip = UIBasicSprite.Flip.Nothing;
        }
        revert = !revert;

    }

    /// <summary>
    /// 确定
    /// </summary>
    public void OnOKClick()
    {

    }

    public void OnSelectClickHandler()
    {
        // Reports this item to the select subscriber, if there is one.
        if (onSelectEvent != null)
        {
            onSelectEvent.Invoke(this);
        }
    }

    /// <summary>
    /// 是否选中
    /// </summary>
    public void IsSelect(bool bEnable)
    {
        // A selected item gets a depth one higher than an unselected item of the same kind (color
        // 1 to 2, others 3 to 4), so it draws above them. Robe items stay at 5 either way.
        // Deselecting also turns dragging off, and Update won't turn it back on while m_selected
        // is false.
        m_selected = bEnable;
        if (!bEnable)
        {
            ShowBtn(false);
            m_dragDropItem.interactable = false;
            if (m_itemData.itemType == DataNameSpace.ItemType.color)
            {
                contentTexture.depth = 1;
            }
            else if (m_itemData.itemType == DataNameSpace.ItemType.robe)
            {
                contentTexture.depth = 5;
            }
            else
            {
                contentTexture.depth = 3;
            }
        }
        else
        {
            ShowBtn(true);
            m_dragDropItem.interactable = true;

            if (m_itemData.itemType == DataNameSpace.ItemType.color)
            {
                contentTexture.depth = 2;
            }
            else if (m_itemData.itemType == DataNameSpace.ItemType.robe)
            {
                contentTexture.depth = 5;
            }
            else
            {
                contentTexture.depth = 4;
            }
        }
    }

    /// <summary>
    /// 显示删除，确定按钮
    /// </summary>
    private void ShowBtn(bool bEnable)
    {
        // The remove button and border line follow bEnable. The flip button follows it too, except
        // for font items, where it stays hidden.
        m_removeBtnObj.SetActive(bEnable);

        if (m_itemData.itemType == DataNameSpace.ItemType.font)
        {
            m_scaleBtnObj.SetActive(false);
        }
        else
        {
            m_scaleBtnObj.SetActive(bEnable);
        }
        m_line.gameObject.SetActive(bEnable);
        
    }

    void Update()
    {
        // Runs every frame, so a pinch or twist turns dragging off only until both flags clear.
        // The draging flag is not checked here.
        if (!Rotating && !Pinching && m_selected)
        {
            m_dragDropItem.interactable = true;
            m_boxCollider.enabled = true;
        }
    }

    public void PinchEvent(PinchGesture gesture)
    {
        // Any phase other than Started or Updated ends the pinch. An Updated phase is ignored
        // unless a Started phase came first.
        if (gesture.Phase == ContinuousGesturePhase.Started)
        {
            Pinching = true;
            m_dragDropItem.interactable = false;
        }
        else if (gesture.Phase == ContinuousGesturePhase.Updated)
        {
            if (Pinching)
            {
                // A delta of -10 adds -0.2 to each axis, and LimitScale then clamps the result.
                contentTf.localScale += gesture.Delta * pinchScaleFactor * Vector3.one;
                LimitScale(contentTf);
            }
        }
        else
        {
            if (Pinching)
            {
                Pinching = false;
            }
        }
    }

    public void TwistEvent(TwistGesture gesture)
    {
        if (gesture.Phase == ContinuousGesturePhase.Started)
        {
            Rotating = true;
            m_dragDropItem.interactable = false;
        }
        else if (gesture.Phase == ContinuousGesturePhase.Updated)
        {
            if (Rotating)
            {
                contentTf.Rotate(0, 0, gesture.DeltaRotation);

                // Turns the remove button by the same angle as the picture; the flip button is not
                // rotated.
                m_removeBtnObj.transform.Rotate(0, 0, gesture.DeltaRotation);
            }
        }
        else
        {
            if (Rotating)
            {
                Rotating = false;
            }
        }
    }

    public void DragEvent(DragGesture gesture)
    {
        if (gesture.Phase == ContinuousGesturePhase.Started)
        {
            draging = true;
            
        }
        else if (gesture.Phase == ContinuousGesturePhase.Updated)
        {
            if (draging)
            {
                // Moves parentTf rather than contentTf, so the picture's scale and rotation stay
                // as they are; a DeltaMove of (4,-2) moves it by (10,-5).
                Vector3 targetPos = parentTf.localPosition;
                targetPos.x += gesture.DeltaMove.x*dragFactor;
                targetPos.y += gesture.DeltaMove.y*dragFactor;
                parentTf.localPosition = targetPos;
            }
        }
        else
        {
            if (draging)
            {
                draging = false;
                
            }
        }
    }

    /// <summary>
    /// Vector2.zero stands for "no position recorded yet", so a gesture exactly at the screen
    /// origin is treated as a first update.
    /// </summary>
    private Vector2 m_lastScalePosition = Vector2.zero;
    public void ScaleRotationEvent(DragGesture gesture)
    {
        if (gesture.Phase == ContinuousGesturePhase.Started)
        {
            draging = true;

        }
        else if (gesture.Phase == ContinuousGesturePhase.Updated)
        {
            if (draging)
            {

                // The first update only records the position. Moving away from the screen origin
                // adds the drag distance to scale. Moving closer adds the change in distance, so
                // (100,0) to (90,0) adds -10*0.02 = -0.2. m_lastScalePosition is never reset, so a
                // later drag measures from the last position.
                if (m_lastScalePosition == Vector2.zero)
                {
                    m_lastScalePosition = gesture.Position;
                    return;
                }
                float scaleDelta = gesture.DeltaMove.magnitude;
                
                float lastDistance = m_lastScalePosition.magnitude;
                
                float distance = gesture.Position.magnitude;
                
                if(distance<=lastDistance)
                {
                    scaleDelta = distance - lastDistance;
                }
                m_lastScalePosition = gesture.Position;
                contentTf.localScale += scaleDelta * pinchScaleFactor * Vector3.one;
                LimitScale(contentTf);
            }
        }
        else
        {
            if (draging)
            {
                draging = false;

            }
        }
    }

    /// <summary>
    /// Only the x component is checked. Outside minScale..maxScale the whole scale becomes uniform
    /// at the bound, so an x of 2.1 gives (2,2,2); a scale within range is left as it is.
    /// </summary>
    private void LimitScale(Transform tf)
    {
        if (tf.localScale.x >= maxScale)
        {
            tf.localScale = maxScale * Vector3.one;
        }
        else if (tf.localScale.x <= minScale)
        {
            tf.localScale = minScale * Vector3.one;
        }
    }
}

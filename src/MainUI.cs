/*
 * Drives the main editing screen: category tabs that build their item lists lazily, item clicks
 * forwarded to the shared content, preview mode, saving and sharing screenshots, a confirmation
 * before starting anew, and a first-run swipe guide. Both capture flows end in EndCaptureFunc, and
 * m_isSaveToPhoto decides whether it saves a PNG or shares one. The guide pages through a panel
 * with swipes. Once the index passes the last page, the guide is marked as seen and its objects
 * are released, a path that Start also takes directly when the guide was already completed. Native
 * dialogs, sharing and toasts go through calls on the Android current activity.
 */
using UnityEngine;
using System.Collections;

public class MainUI :  MonoBehaviour
{

    [SerializeField]
    private BGItemList bgContentObj = null;
    [SerializeField]
    private RoleItemList roleContentObj = null;
    [SerializeField]
    private FontItemList fontContentObj = null;
    [SerializeField]
    private RobeItemList robeContetntObj = null;
    [SerializeField]
    private ColorItemList colorContentObj = null;
    [SerializeField]
    private Content content = null;
    /// <summary>
    /// The list whose tab is selected; it is compared by reference so that repeated clicks on the
    /// same tab are ignored.
    /// </summary>
    private BaseItemList m_currentSelectItemListObj = null;

    [SerializeField]
    private GameObject menuObj = null;
    [SerializeField]
    private GameObject closePreviewObj = null;
    [SerializeField]
    private ScreenShot screenShot = null;
    public float autoDestroyTime = 3f;
    [SerializeField]
    private GameObject mainObj;
    [SerializeField]
    private GameObject selectSP;

    [SerializeField]
    private GameObject tabBgObj;   
    [SerializeField]
    private GameObject tabRoleObj;
    [SerializeField]
    private GameObject tabFontObj;
    [SerializeField]
    private GameObject tabeRobeObj;
    [SerializeField]
    private GameObject tabColorObj;
    [SerializeField]
    private GameObject tabCommonObj;
      
   
    /// <summary>
    /// One flag per tab. A tab's first click builds its list through InitData, and only later
    /// clicks take the select path, except for the background tab, which does both at once.
    /// </summary>
    private bool bTabBGFirst = true;
    private bool bTabRoleFirst = true;
    private bool bTabFontFirst = true;
    private bool bTabRobeFirst = true;
    private bool bTabColorFirst = true;

    /// <summary>
    /// Set by a tab handler when it reselects a list it has already built, so the next
    /// OnTableClickCommon skips its toggle once; that method always clears the flag.
    /// </summary>
    private bool bTabClick = false;

    //Screenshot
    [SerializeField]
    private UITexture m_screenShotTexture = null;
    [SerializeField]
    private TweenAlpha m_screenTweenAlpha = null;


    //Guide
    [SerializeField]
    private GameObject m_guideObj = null;
    [SerializeField]
    private GameObject m_guidePanelObj = null;
    [SerializeField]
    private GameObject m_guideGridObj = null;
    [SerializeField]
    private UITexture[] m_guideTexture = null;
    [SerializeField]
    private UITexture[] m_guideRedTexture = null;
    
    public float GuildeMoveStrength = 10;
    private UIPanel m_guidePanel = null;
    private UIGrid m_guideGrid = null;
    //swipe
    private SwipeRecognizer swipeRecognizer=null;
    private int m_guideTextureWidth;
    private int m_guideTextureHeight;
    //guide
    private bool m_moveEnd = true;
    private bool m_moveForward = true;

    /// <summary>
    /// Decides what EndCaptureFunc does: true saves the capture to the device, false shares it.
    /// </summary>
    private bool m_isSaveToPhoto = false;
    /// <summary>
    /// Current guide page; a value equal to m_guideTexture.Length means the guide is finished.
    /// </summary>
    private int m_GuideIndex;

    void Awake()
    {
        m_guidePanel = m_guidePanelObj.GetComponent<UIPanel>();
        m_guideGrid = m_guideGridObj.GetComponent<UIGrid>();
        m_currentSelectItemListObj = null;
        CaptureData.capturedata.screenshot = screenShot;
        
        m_guideTextureWidth = m_guideTexture[0].width;
        // Paging uses a fixed step of 1280 whatever the first texture's width, while the cell
        // height still follows the texture's height.
        m_guideTextureWidth = 1280;
        m_guideTextureHeight = m_guideTexture[0].height;
        m_guideGrid.cellHeight = m_guideTextureHeight;
        //Screenshot
        m_screenShotTexture.gameObject.SetActive(false);
    }

    // Use this for initialization
    void Start()
    {
        CommonSystem.instance().onItemClick += OnItemClick;
        m_guideObj.SetActive(false);
        // When the guide was already completed, setting the index to the page count makes
        // GuideMoveFinished run its teardown right away.
        if (PlayerSetting.GuideTabPage)
        {
            m_guideObj.SetActive(false);
            m_GuideIndex = m_guideTexture.Length;
            GuideMoveFinished();
        }
        else
        {
            swipeRecognizer = m_guideObj.GetComponent<SwipeRecognizer>();
            swipeRecognizer.OnGesture += SwipEvent;
            //Alway from 0 postion.
            m_guideGrid.gameObject.transform.localPosition = Vector3.zero;
            m_guideObj.SetActive(true);
        }
    }

    /// <summary>
    /// Unsubscribes from item clicks when the screen is destroyed.
    /// </summary>
    private void OnDestroy()
    {
        CommonSystem.instance().onItemClick -= OnItemClick;
        m_currentSelectItemListObj = null;
    }

    public void ShareWithTexture()
    {
        if (CaptureData.capturedata.m_texture != null) {
            // Every share rewrites the same file, and its path is passed to the activity's
            // showShare method together with fixed text arguments.
            string strSharePath = Application.persistentDataPath + "/share.png";
            Debug.Log("strSharePath11: " + strSharePath);
            System.IO.File.WriteAllBytes(strSharePath, CaptureData.capturedata.m_texture.EncodeToPNG());
            using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            {
                using (AndroidJavaObject jo1 = jc.GetStatic<AndroidJavaObject>("currentActivity"))
                {
                    jo1.Call("showShare", new object[5] { jo1, "就酱纸", "http://wallpaper.example/", "壁纸制作就是这么简单！", strSharePath });
                   
                }
            }
        }
        else {
            Debug.Log("No photo to share!");
        }

    }


    /// <summary>
    /// Receives the clicks raised through CommonSystem's onItemClick, subscribed in Start, and
    /// hands the clicked item to the content.
    /// </summary>
    public void OnItemClick(DataNameSpace.ItemData itemData)
    {
        content.ChangeContent(itemData);
    }

    public void OnTabBGClick()
    {
        // A click on the tab whose list is already selected does nothing.
        if (m_currentSelectItemListObj == bgContentObj) {
            return;
        }
        if (bTabBGFirst)
        {
            bTabBGFirst = false;
            bgContentObj.InitData();
            SetSelectSP(tabBgObj, bgContentObj);
        }
        else
        {
            bTabClick = true;
            SetSelectSP(tabBgObj, bgContentObj);
        }   
    }

    public void OnTabRoleClick() {
        if (m_currentSelectItemListObj == roleContentObj) {
            return;
        }

        // As with the other non-background tabs, the first click only builds the list and leaves
        // the current selection unchanged.
        if (bTabRoleFirst)
        {           
            bTabRoleFirst = false;
            roleContentObj.InitData();
        }
        else {
            bTabClick = true;
            SetSelectSP(tabRoleObj, roleContentObj);
        }
    }

    public void OnTabFontClick()
    {
        if (m_currentSelectItemListObj == fontContentObj)
        {
            return;
        }

        if (bTabFontFirst)
        {
            bTabFontFirst = false;
            fontContentObj.InitData();
        }
        else
        {
            bTabClick = true;
            SetSelectSP(tabFontObj, fontContentObj);
        }
    }

    public void OnTabRobeClick()
    {
        if (m_currentSelectItemListObj == robeContetntObj)
        {
            return;
        }

        if (bTabRobeFirst)
        {
            bTabRobeFirst = false;
            robeContetntObj.InitData();
        }
        else
        {
            bTabClick = true;
            SetSelectSP(tabeRobeObj, robeContetntObj);
        }
    }

    public void OnTabColorClick()
    {
        if (m_currentSelectItemListObj == colorContentObj)
        {
            return;
        }

        if (bTabColorFirst)
        {
            bTabColorFirst = false;
            colorContentObj.InitData();
        }
        else
        {
            bTabClick = true;
            SetSelectSP(tabColorObj, colorContentObj);
        }
    }

    /// <summary>
    /// Toggles the panel of an item list. If go is the current list's object, tabCommonObj and go
    /// flip together: tabCommonObj reads !go.activeSelf before go flips, so an active go leaves
    /// both inactive. Otherwise both are shown.
    /// </summary>
    public void OnTableClickCommon(GameObject go)
    {
        if (!bTabClick)
        {
            if (m_currentSelectItemListObj != null && m_currentSelectItemListObj.gameObject == go)
            {
                tabCommonObj.SetActive(!go.activeSelf);
                go.SetActive(!go.activeSelf);
            }
            else
            {
                tabCommonObj.SetActive(true);
                go.SetActive(true);
            }
        }
        bTabClick = false;
    }

    /// <summary>
    /// Shows the common tab, records the list as current, then has the asset manager release assets
    /// that are no longer in use.
    /// </summary>
    private void SetSelectSP(GameObject parent,BaseItemList baseItemList)
    {
        tabCommonObj.SetActive(true);
        m_currentSelectItemListObj = baseItemList;
        GCEvent();
        
    }

    private void GCEvent()
    {
        AssetsMgr.Instance.RemoveAssetsByUnUse();
    }

    /// <summary>
    /// Preview hides the menu and the item buttons and turns off the background box collider;
    /// OnClosePreviewClick restores the menu and the collider.
    /// </summary>
    public void OnPreviewClick()
    {
        if (menuObj != null && menuObj.activeSelf)
        {
            menuObj.SetActive(false);
            closePreviewObj.SetActive(true);
            content.HideBtn();
            content.HideShowBgBoxCollider(false);
        }
    }

    public void OnClosePreviewClick()
    {
        if (closePreviewObj != null && closePreviewObj.activeSelf)
        {
            closePreviewObj.SetActive(false);
            menuObj.SetActive(true);
            content.HideBtn();
            content.HideShowBgBoxCollider(true);
        }
    }




    //ScreenShot
    public void OnScreenShotClick()
    {
        // The screenshot flashes first through FlashThenCapture, while OnShareClick captures at
        // once. Both release the previous image and hide the menu before capturing, and
        // ShowMenuAfterCapture brings the menu back.
        m_isSaveToPhoto = true;
        CaptureData.ReleaseImage();
        content.HideBtn();
        menuObj.SetActive(false);
        StartCoroutine(FlashThenCapture());              
    }

    public void OnShareClick()
    {
        m_isSaveToPhoto = false;
        CaptureData.ReleaseImage();
        content.HideBtn();
        menuObj.SetActive(false);
        CaptureData.CaptureImage(StartCaptureFunc, EndCaptureFunc);
    }

    public void OnNewScreenClick()
    {
        string strContent = string.Empty;
        // The message depends on content.m_isChange, which EndCaptureFunc clears after a
        // successful save.
        if (content.m_isChange)
        {
            strContent = "壁纸还没保存哟，真的要新建吗？";
        }
        else {
            strContent = "真的要新建吗？";
        }

        using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            using (AndroidJavaObject jo1 = jc.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                // The last two arguments are a game object name and a method name that matches
                // OnNewScreeenClickOkCallback, the method that clears the content through
                // RemoveAllTextureHandler.
                jo1.Call("newScreen", new object[4] { jo1, strContent, "Controls", "OnNewScreeenClickOkCallback" });
                
            }
        }
    }

    public void OnNewScreeenClickOkCallback(string param)
    {
        content.RemoveAllTextureHandler();
    }
           
    /// <summary>
    /// Shows the flash texture at full alpha and restarts its alpha tween from the beginning, then
    /// starts the capture one second after the flash begins.
    /// </summary>
    IEnumerator FlashThenCapture()
    {           
            m_screenShotTexture.gameObject.SetActive(true);
            m_screenShotTexture.alpha = 1f;
            m_screenTweenAlpha.ResetToBeginning();
            m_screenTweenAlpha.enabled = true;
            yield return new WaitForSeconds(1f);
            CaptureData.CaptureImage(StartCaptureFunc, EndCaptureFunc);

        
    }

    private void StartCaptureFunc(CaptureData data)
    {

    }

    private void EndCaptureFunc(CaptureData data)
    {
        // The parent path and the file name are joined without a separator, so the parent path
        // must already end with one.
        string strFileTempPath = CaptureData.capturedata.m_absoluteParentPath + CaptureData.capturedata.m_fileName;
        if (m_isSaveToPhoto)
        {
            try
            {
                Debug.Log("strFileTempPath:" + strFileTempPath);
                // The target folder is created on the first save if it does not exist yet.
                if (!System.IO.Directory.Exists(CaptureData.capturedata.m_absoluteParentPath))
                {
                    Debug.Log("File not exist: ");
                    System.IO.Directory.CreateDirectory(CaptureData.capturedata.m_absoluteParentPath);
                }
                System.IO.File.WriteAllBytes(strFileTempPath, CaptureData.capturedata.m_texture.EncodeToPNG());
                // Clearing the change flag once the file is written means the "new" prompt afterwards
                // uses the shorter message without the unsaved warning.
                content.m_isChange = false;
                using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
                {
                    using (AndroidJavaObject jo1 = jc.GetStatic<AndroidJavaObject>("currentActivity"))
                    {
                        jo1.Call("showToast",  "壁纸君已经收入相册了哟！",jo1, strFileTempPath);
                    }
                }
            }
            catch (System.Exception ex)
            {
                // Any exception in the save steps ends up here: the failure toast is shown with a
                // null path and the error is logged.
                using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
                {
                    using (AndroidJavaObject jo1 = jc.GetStatic<AndroidJavaObject>("currentActivity"))
                    {
                        jo1.Call("showToast", "壁纸君保存失败！", jo1, null);
                    }
                }
                Debug.LogWarning("Save screeenShot image failed." + ex);
            }


        }
        else
        {
            ShareWithTexture();        
        }

        // Runs after both saving and sharing, restoring the menu and hiding the flash texture.
        ShowMenuAfterCapture();
    }

    private void ShowMenuAfterCapture()
    {
        menuObj.SetActive(true);
        m_screenShotTexture.gameObject.SetActive(false);
    }

    public void SwipEvent( SwipeGesture gesture)
    {
        FingerGestures.SwipeDirection swipeDirection = gesture.Direction;

        // Swipes are ignored once the guide has passed its last page.
        if (m_GuideIndex >= m_guideTexture.Length)
        {
            return;
        }

        // A left swipe advances one page and a right swipe goes back one.
        if (swipeDirection == FingerGestures.SwipeDirection.Left)
        {
            m_moveForward = true;
            GuideMove();
        }
        else if (swipeDirection == FingerGestures.SwipeDirection.Right)
        {         
            m_moveForward = false;
            GuideMove();
        }       
    }

    public void GuideMove()
    {
        // Going back from the first page does nothing.
        if (m_GuideIndex == 0 && !m_moveForward)
            return;
        m_moveEnd = false;
        UIScrollView scrollView = m_guidePanel.GetComponent<UIScrollView>();
        if (m_moveForward)
            m_GuideIndex++;
        else
        {
            --m_GuideIndex;
            if (m_GuideIndex < 0)
            {
                m_GuideIndex = 0;
            }
        }

        // The final step uses a wider stride of 1380. With three pages, page 2 sits at -2*1280+6 =
        // -2554 and the end position is -3*1380+6 = -4134.
        if (m_GuideIndex == m_guideTexture.Length) {
            m_guideTextureWidth = 1380;
        }
        Vector3 pos = new Vector3(-m_GuideIndex * m_guideTextureWidth + 6, 0, 0);
        // If the scroll view cannot move horizontally, the panel keeps its current x.
        if (!scrollView.canMoveHorizontally)
            pos.x = m_guidePanel.cachedTransform.localPosition.x;

        SpringPanel.Begin(m_guidePanel.cachedGameObject, pos, GuildeMoveStrength);
        SpringPanel spring = m_guidePanel.cachedGameObject.GetComponent<SpringPanel>();
        if (spring != null)
        {
            // GuideMoveFinished removes this handler each time it runs, so every finished move
            // drops its own subscription.
            spring.onFinished += GuideMoveFinished;
        }
    }

    

    /// <summary>
    /// If Guide complete .deatroy something for free memmory.
    /// </summary>
    private void GuideMoveFinished()
    {
        m_moveEnd = true;
        SpringPanel spring = m_guidePanel.cachedGameObject.GetComponent<SpringPanel>();
        if (spring != null)
        {
            spring.onFinished -= this.GuideMoveFinished;
        }
        // Teardown runs only once the index reaches the page count. The guide is stored as seen,
        // swipe handling is unhooked and disabled, every guide texture is cleared, and the guide
        // object is destroyed before unused assets are released.
        if (m_GuideIndex >= m_guideTexture.Length)
        {
            PlayerSetting.GuideTabPage = true;
            if (swipeRecognizer != null)
            {
                swipeRecognizer.OnGesture -= this.SwipEvent;
                swipeRecognizer.enabled = false;
                swipeRecognizer = null;
            }
            m_guideGrid = null;
            m_guidePanel = null;
            for (int i = 0; i < m_guideRedTexture.Length; i++) {
                m_guideRedTexture[i].mainTexture = null;
                m_guideRedTexture[i] = null;
            }
            m_guideRedTexture = null;
            for (int i = 0; i < m_guideTexture.Length; i++) {
                m_guideTexture[i].mainTexture = null;
                m_guideTexture[i] = null;
            }
            
            m_guideTexture = null;
            DestroyImmediate(m_guideObj);
            m_guideGridObj = null;
            m_guideObj = null;
            m_guidePanelObj = null;
            GCEvent();
        }
    }

    public void ShowAndroidLog(string strContent) {
        // Writes the given text to the Unity log with a fixed prefix.
        Debug.Log("ShowAndroidLog: "+ strContent);
    }
}

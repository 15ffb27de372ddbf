/*
 * Captures the full screen into a Texture2D through one shared instance. CaptureImage stores two
 * callbacks and runs ToCapture as a coroutine on the ScreenShot assigned to screenshot, which must
 * be set first. While a capture is running, m_bInProc blocks both a new capture and ReleaseImage.
 * ToCapture calls the start callback, builds a timestamped PNG name and capture paths from the
 * Android storage root, reads the screen once the frame is drawn, and calls the end callback one
 * frame later.
 */
using UnityEngine;
using System.Collections;
public class CaptureData {
    private bool m_bInProc  ;

    public delegate void CaptureCallback(CaptureData data);

    CaptureCallback m_StartCallback;
    CaptureCallback m_EndCallback;

    private static CaptureData s_CaptureData = null;
    public static CaptureData capturedata
    {
        get
        {
            if (s_CaptureData == null)
            {
                s_CaptureData = new CaptureData();
            }
            return s_CaptureData;
        }
    }
    public Texture2D m_texture; 
    public string m_absoluteParentPath ;
    public string m_relativepath ;
    public string m_fileName ;

    public ScreenShot m_screenShot;
    public ScreenShot screenshot
    {
        get { return m_screenShot; }
        set { m_screenShot = value; }
    }

    public static void ReleaseImage()
    {
        // Destroys the last captured texture and clears the file name; it does nothing during a
        // capture or when no texture is held.
        if (capturedata.m_bInProc == false)
        {
            if (capturedata.m_texture)
            {
                Texture2D tex = capturedata.m_texture;
                capturedata.m_fileName = string.Empty;
                capturedata.m_texture = null;
                Object.DestroyImmediate(tex);
            }
        }
    }

    public static void CaptureImage(CaptureCallback startCallback, CaptureCallback endCallback)
    {
        if (capturedata.m_bInProc == false)
        {
            capturedata.m_StartCallback = startCallback;
            capturedata.m_EndCallback = endCallback;
            capturedata.m_bInProc = true;
            capturedata.m_screenShot.StartCoroutine(capturedata.ToCapture());
        }
    }

    IEnumerator ToCapture()
    {
        if (m_StartCallback != null)
        {
            m_StartCallback(this);
            m_StartCallback = null;
        }

        yield return null;
        m_fileName = "VELVEREN_" + System.DateTime.Now.ToString("yyyyMMdd_HHmmss") + ".png";
        m_relativepath = GlobalFunc.GetCaptureRelativeDir() + m_fileName;
        m_absoluteParentPath = GlobalFunc.GetCaptureAbsoluteDir();
        Debug.Log("m_absoluteParentPath: " + m_absoluteParentPath);

        // ReadPixels copies from the current frame buffer, so it runs after WaitForEndOfFrame,
        // when the frame is complete. The texture is RGB24 with mipmaps and is sized to the
        // screen.
        yield return new WaitForEndOfFrame();
        m_texture = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, true);
        m_texture.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0);
        m_texture.Apply();
        // Cleared before the final frame wait, so ReleaseImage or a new capture can run before the
        // end callback fires.
        m_bInProc = false;

        yield return null;
        if (m_EndCallback != null)
        {
            m_EndCallback(this);
            m_EndCallback = null;
        }
    }
}

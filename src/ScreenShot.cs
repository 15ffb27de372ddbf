/*
 * Saves a camera render of a fixed region as a PNG in the user's Pictures folder. OnSaveClick
 * hides a given object, names the shot after the current time and starts _Save. _Save waits for
 * the frame to end, renders m_camera into a texture through CaptureCamera, which also writes the
 * file, and then shows the object again. The name is returned before the file exists, and
 * GetScreenShotFullPath rebuilds the same path from it.
 */
using UnityEngine;
using System.Collections;
using System;
using System.IO;        

public class ScreenShot : MonoBehaviour
{

    //相机
    [SerializeField]
    private Camera m_camera;

    //截图区域坐标
    [SerializeField]
    private int m_tempX;

    //截图区域坐标
    [SerializeField]
    private int m_tempY;

    //截图区域宽
    [SerializeField]
    private int m_width = 1080;

    //截图区域高
    [SerializeField]
    private int m_height = 1920;

    string m_currentScreenShotName;

    /// <summary>
    /// Renders into a temporary render texture so the capture stays off screen. targetTexture and
    /// RenderTexture.active are reset afterwards so the camera draws to the screen again, and the
    /// caller owns the returned texture.
    /// </summary>
    private Texture2D CaptureCamera(Camera camera, Rect rect)
    {
        // 创建一个RenderTexture对象  
        RenderTexture rt = new RenderTexture((int)rect.width, (int)rect.height, 0);
        // 临时设置相关相机的targetTexture为rt, 并手动渲染相关相机  
        camera.targetTexture = rt;
        camera.Render();

        // 激活这个rt, 并从中中读取像素。  
        RenderTexture.active = rt;
        //截取tempX * tempY矩阵内的画面
        Texture2D screenShot = new Texture2D((int)rect.width, (int)rect.height, TextureFormat.ARGB32, false);
        // Copies rect from the active render texture into the new texture at offset (m_tempX,
        // m_tempY).
        screenShot.ReadPixels(rect, m_tempX, m_tempY, false);
        screenShot.Apply();

        // 重置相关参数，以使用camera继续在屏幕上显示  
        camera.targetTexture = null;
        RenderTexture.active = null;
        GameObject.Destroy(rt);

        //截取的图片进行PNG格式编码 
        byte[] bytes = screenShot.EncodeToPNG();
        //获取系统相册路径  
        string path = Environment.GetFolderPath(System.Environment.SpecialFolder.MyPictures) + "/";
        string filename = path + m_currentScreenShotName + ".png";
        Debug.Log("ScreenShotPath:" + filename);
        //图片写入相册本地中  
        File.WriteAllBytes(filename, bytes);

        return screenShot;
    }
    /// <summary>
    /// 截图保存至系统相册
    /// </summary>
    public string OnSaveClick(GameObject obj)
    {
        //图片名称为截图的日期  
        obj.SetActive(false);
        m_currentScreenShotName = string.Format("ScreenShot{0}", DateTime.Now.ToString("yyyy-MM-dd HH-mm-ss"));
        //协同截屏保存
        StartCoroutine(_Save(obj));
        return m_currentScreenShotName;
    }

    IEnumerator _Save(GameObject obj)
    {
        //等待渲染线程结束
        yield return new WaitForEndOfFrame();
        //开启摄像组件
        m_camera.enabled = true;
        // The texture is needed only for the file, so it is destroyed at once; by default a
        // 1080x1920 region is rendered.
        Destroy(CaptureCamera(m_camera, new Rect(0, 0, m_width, m_height)));

        obj.SetActive(true);
    }

    /// <summary>
    /// 得到截图全路径
    /// </summary>
    /// <returns></returns>
    public string GetScreenShotFullPath()
    {
        string path =  Environment.GetFolderPath(System.Environment.SpecialFolder.MyPictures) + "/";
        return path  + m_currentScreenShotName + ".png" ;
    }
}

// Stand-in for the Unity engine's textures, camera and screen. PNG goes through BigGustave; the
// renderer draws nothing, so a camera renders no pixels and ReadPixels gives blank ones.
using System;
using BigGustave;

namespace UnityEngine
{
    public enum TextureFormat
    {
        RGB24 = 3,
        ARGB32 = 5,
    }

    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
    }

    public class Texture2D : Texture
    {
        /// <summary>
        /// BGRA, four bytes a pixel, rows from the top.
        /// </summary>
        private byte[] m_pixels;

        public Texture2D(int width, int height, TextureFormat format = TextureFormat.ARGB32, bool mipChain = true)
        {
            Resize(width, height);
        }

        private void Resize(int width, int height)
        {
            this.width = width;
            this.height = height;
            m_pixels = new byte[width * height * 4];
        }

        /// <summary>
        /// Reads a PNG into this texture.
        /// </summary>
        public bool LoadImage(byte[] data)
        {
            Png png;
            try
            {
                png = Png.Open(data);
            }
            catch (Exception)
            {
                return false;
            }
            Resize(png.Width, png.Height);
            for (int y = 0; y < height; y++)
            {
                for (int x = 0; x < width; x++)
                {
                    Pixel p = png.GetPixel(x, y);
                    int i = (y * width + x) * 4;
                    m_pixels[i] = p.B;
                    m_pixels[i + 1] = p.G;
                    m_pixels[i + 2] = p.R;
                    m_pixels[i + 3] = p.A;
                }
            }
            return true;
        }

        /// <summary>
        /// Copies the rendered area into this texture at (destX, destY): blank pixels, since
        /// nothing is drawn.
        /// </summary>
        public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps = true)
        {
            int columns = Math.Min(width, destX + (int)source.width) - destX;
            for (int y = destY; y < Math.Min(height, destY + (int)source.height) && columns > 0; y++)
            {
                Array.Clear(m_pixels, (y * width + destX) * 4, columns * 4);
            }
        }

        public void Apply()
        {
        }

        public byte[] EncodeToPNG()
        {
            return PngBuilder.FromBgra32Pixels(m_pixels, width, height, true).Save();
        }
    }

    public class RenderTexture : Texture
    {
        public static RenderTexture active;

        public RenderTexture(int width, int height, int depth)
        {
            this.width = width;
            this.height = height;
        }
    }

    public static class Screen
    {
        public static int width = 720;
        public static int height = 1280;
    }

    public class Camera : Behaviour
    {
        /// <summary>
        /// The viewport on the screen, in fractions of it.
        /// </summary>
        public Rect rect = new Rect(0f, 0f, 1f, 1f);
        public float orthographicSize = 5f;
        public RenderTexture targetTexture;

        /// <summary>
        /// The enabled camera tagged MainCamera.
        /// </summary>
        public static Camera main
        {
            get
            {
                foreach (GameObject go in GameObject.s_all)
                {
                    Camera cam = go.GetComponent<Camera>();
                    if (cam != null && cam.enabled && go.tag == "MainCamera" && go.activeInHierarchy)
                    {
                        return cam;
                    }
                }
                return null;
            }
        }

        public void Render()
        {
        }

        /// <summary>
        /// Orthographic projection of a world point into screen pixels, seen from this camera's
        /// position.
        /// </summary>
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            float pixelWidth = rect.width * Screen.width;
            float pixelHeight = rect.height * Screen.height;
            float halfHeight = orthographicSize;
            float halfWidth = orthographicSize * pixelWidth / pixelHeight;
            Vector3 local = position - transform.position;
            return new Vector3(
                rect.x * Screen.width + (local.x / halfWidth + 1f) * 0.5f * pixelWidth,
                rect.y * Screen.height + (local.y / halfHeight + 1f) * 0.5f * pixelHeight,
                local.z);
        }
    }
}

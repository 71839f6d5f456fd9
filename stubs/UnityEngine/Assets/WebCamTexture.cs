// Headless UnityEngine stand-in: WebCamTexture, the camera, showing what the host puts in front of it.
using System;

namespace UnityEngine
{
    public sealed class WebCamTexture : Texture
    {
        internal const string DEVICE_NAME = "Headless Camera";
        private const int EMPTY_SIZE = 16;

        private bool m_IsPlaying;

        public WebCamTexture() : this("", 0, 0, 0)
        {
        }

        public WebCamTexture(string deviceName) : this(deviceName, 0, 0, 0)
        {
        }

        public WebCamTexture(int requestedWidth, int requestedHeight) : this("", requestedWidth, requestedHeight, 0)
        {
        }

        public WebCamTexture(int requestedWidth, int requestedHeight, int requestedFPS) : this("", requestedWidth, requestedHeight, requestedFPS)
        {
        }

        public WebCamTexture(string deviceName, int requestedWidth, int requestedHeight) : this(deviceName, requestedWidth, requestedHeight, 0)
        {
        }

        public WebCamTexture(string deviceName, int requestedWidth, int requestedHeight, int requestedFPS)
        {
            this.deviceName = string.IsNullOrEmpty(deviceName) ? DEVICE_NAME : deviceName;
            this.requestedWidth = requestedWidth;
            this.requestedHeight = requestedHeight;
            this.requestedFPS = requestedFPS;
        }

        public static WebCamDevice[] devices
        {
            get { return new[] { new WebCamDevice(DEVICE_NAME, false) }; }
        }

        public string deviceName { get; set; }

        public int requestedWidth { get; set; }

        public int requestedHeight { get; set; }

        public float requestedFPS { get; set; }

        public bool isPlaying
        {
            get { return m_IsPlaying; }
        }

        private bool HasImage
        {
            get { return m_IsPlaying && Headless.s_CameraPixels != null; }
        }

        // NOTE: With no image in front of it (or stopped), 16×16 black, as a camera before its first frame.
        public override int width
        {
            get { return HasImage ? Headless.s_CameraWidth : EMPTY_SIZE; }
            set { }
        }

        public override int height
        {
            get { return HasImage ? Headless.s_CameraHeight : EMPTY_SIZE; }
            set { }
        }

        // NOTE: A camera delivers frames all the time, so every frame while an image is in front of it.
        public bool didUpdateThisFrame
        {
            get { return HasImage; }
        }

        public int videoRotationAngle
        {
            get { return 0; }
        }

        public bool videoVerticallyMirrored
        {
            get { return false; }
        }

        public void Play()
        {
            m_IsPlaying = true;
        }

        public void Pause()
        {
            m_IsPlaying = false;
        }

        public void Stop()
        {
            m_IsPlaying = false;
        }

        public Color32[] GetPixels32()
        {
            return GetPixels32(null);
        }

        public Color32[] GetPixels32(Color32[] colors)
        {
            int count = width * height;
            if (colors == null || colors.Length < count)
            {
                colors = new Color32[count];
            }
            if (HasImage)
            {
                Array.Copy(Headless.s_CameraPixels, colors, count);
            }
            else
            {
                for (int i = 0; i < count; i++)
                {
                    colors[i] = new Color32(0, 0, 0, 255);
                }
            }
            return colors;
        }

        public Color[] GetPixels()
        {
            return Array.ConvertAll(GetPixels32(), c => (Color)c);
        }

        public Color GetPixel(int x, int y)
        {
            if (!HasImage)
            {
                return Color.black;
            }
            x = Mathf.Clamp(x, 0, width - 1);
            y = Mathf.Clamp(y, 0, height - 1);
            return Headless.s_CameraPixels[y * width + x];
        }
    }
}

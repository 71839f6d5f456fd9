// Headless UnityEngine stand-in: WebCamTexture, the camera, showing what the host puts in front of it.
using System;

namespace UnityEngine
{
    public sealed class WebCamTexture : Texture
    {
        private const int EMPTY_SIZE = 16;

        private bool m_IsPlaying;

        public WebCamTexture()
        {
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

        public void Play()
        {
            m_IsPlaying = true;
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
    }
}

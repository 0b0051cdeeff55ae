// Stand-in for the Unity engine (UnityEngine): drawing calls and colour helpers. Nothing is drawn here.
using System;

namespace UnityEngine
{
    public static class Graphics
    {
        /// <summary>Copies a texture through a material's shader; no image exists here, so there is nothing to copy.</summary>
        public static void Blit(Texture source, RenderTexture dest, Material mat) { }
    }

    public static class ColorUtility
    {
        /// <summary>"RRGGBB" in hex, as Unity writes it.</summary>
        public static string ToHtmlStringRGB(Color color)
        {
            return string.Format("{0:X2}{1:X2}{2:X2}", ToByte(color.r), ToByte(color.g), ToByte(color.b));
        }

        private static byte ToByte(float f) { return (byte)Math.Round(Mathf.Clamp01(f) * 255f); }
    }
}

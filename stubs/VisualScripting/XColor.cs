// Stand-in for Unity Visual Scripting (Unity.VisualScripting): the Color helper the game calls.
using System;
using UnityEngine;

namespace Unity.VisualScripting
{
    public static class XColor
    {
        /// <summary>
        /// The colour as six hex digits "RRGGBB" (no '#', no alpha), each channel clamped to 0..1
        /// and scaled to 0..255.
        /// </summary>
        public static string ToHexString(this Color color)
        {
            return ToByte(color.r).ToString("X2") + ToByte(color.g).ToString("X2") + ToByte(color.b).ToString("X2");
        }

        static int ToByte(float channel)
        {
            return (int)Math.Round(Math.Clamp(channel, 0f, 1f) * 255f);
        }
    }
}

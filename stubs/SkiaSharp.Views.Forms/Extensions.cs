// Stand-in for the colour conversions of SkiaSharp.Views.Forms (SkiaSharp.Views.Forms.Extensions).
using System;
using Xamarin.Forms;

namespace SkiaSharp.Views.Forms
{
    public static class Extensions
    {
        /// <summary>
        /// The Forms colour's channels (0 to 1) as bytes; Color.Default, whose channels are -1,
        /// gives transparent black.
        /// </summary>
        public static SKColor ToSKColor(this Color color)
        {
            return new SKColor(ToByte(color.R), ToByte(color.G), ToByte(color.B), ToByte(color.A));
        }

        private static byte ToByte(double channel)
        {
            return (byte)Math.Round(Math.Clamp(channel, 0, 1) * 255);
        }
    }
}

/*
 * Scales sizes designed at 96 DPI to the screen's horizontal DPI, reading the factor once from a
 * screen Graphics and caching it.
 */
using System;
using System.Drawing;

namespace DallaZa
{
    public static class DPIUtils
    {
        private static float scale = 0;

        private static float Scale
        {
            get
            {
                if (scale == 0)
                {
                    try
                    {
                        using (Graphics graphics = Graphics.FromHwnd(IntPtr.Zero))
                            scale = graphics.DpiX / 96f;
                    }
                    catch (Exception)
                    {
                        scale = 1;
                    }
                }
                return scale;
            }
        }

        // a size in pixels at 96 DPI, scaled to the screen's DPI
        public static int GetSize(int size)
        {
            // For example, 16 at 144 DPI gives 16 × 1.5 = 24; if reading the DPI failed, the
            // factor is 1.
            return (int)Math.Round(size * Scale);
        }
    }
}

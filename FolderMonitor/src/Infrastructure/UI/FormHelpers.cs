using System;
using System.Drawing;
using System.Windows.Forms;

namespace FolderMonitor.Infrastructure.UI
{
    /// <summary>
    /// Scaling helper functions for size and control sizes.  Useful for high DPI setups.
    /// Unfortunately, things like this are tricky to do properly.  You can try various 
    /// schemes to provide scaling. Two common ones are Scaling() and AutoScaling - each
    /// of which misses out on scaling something.
    /// 
    /// We'll try using some auto-scaling and the following helpers and see how well it works.
    /// </summary>
    public static class FormHelpers
    {
        /// <summary>
        /// Each dimension is rounded to the nearest pixel; for example, 16x16 at a scale of 1.25
        /// gives 20x20.
        /// </summary>
        public static Size ScaleSize(int width, int height, float dpiScale)
        {
            return new Size(
                (int)Math.Round(width * dpiScale),
                (int)Math.Round(height * dpiScale));
        }

        public static Size ScaleSize(Size size, SizeF factor)
        {
            return new Size(
                (int)Math.Round(size.Width * factor.Width),
                (int)Math.Round(size.Height * factor.Height));
        }

        public static int ScaleWidth(int width, SizeF factor)
        {
            return
                (int)Math.Round(width * factor.Width);
        }

        /// <summary>
        /// Tool strip images are assumed to be 16x16 at 100% scaling.
        /// </summary>
        public static void ScaleToolStrip(ToolStrip toolStrip, float dpiScale)
        {
            toolStrip.ImageScalingSize = ScaleSize(16, 16, dpiScale);
        }

        /// <summary>
        /// This scales the column's current width, so calling it twice compounds the factor. Call
        /// it once per column.
        /// </summary>
        public static void ScaleColumnHeader(ColumnHeader columnHeader, SizeF factor)
        {
            columnHeader.Width = ScaleWidth(columnHeader.Width, factor);
        }

        public static void ScaleSplitContainer(SplitContainer splitContainer, SizeF factor)
        {
            // This also compounds on repeated calls, and the new value must fit within the
            // container's allowed splitter range or the setter throws.
            splitContainer.SplitterDistance = ScaleWidth(splitContainer.SplitterDistance, factor);
        }
    }
}

/*
 * Looks up Office's built-in control labels and icons by idMso through the active Outlook
 * explorer's CommandBars. Both methods take the explorer and its CommandBars, ask for the one item
 * they need, and release both COM objects in finally, CommandBars first. When there is no
 * explorer, or when a call fails, GetLabel returns the caller's fallback and GetImage returns
 * null.
 */
using Microsoft.Office.Core;
using Microsoft.Office.Interop.Outlook;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace DallaZa
{
    // Office's built-in labels and images by idMso, through the active explorer's command bars.
    public static class MSOUtils
    {
        // AxHost's protected converter turns the IPictureDisp that Office hands out into an Image
        private class PictureConverter : AxHost
        {
            /// <summary>
            /// This class is never created; it exists only to expose AxHost's protected static
            /// picture converter.
            /// </summary>
            private PictureConverter() : base(string.Empty) { }
            public static Image ToImage(object picture) { return GetPictureFromIPictureDisp(picture); }
        }

        public static string GetLabel(string idMso, string fallback)
        {
            Explorer explorer = null;
            CommandBars commandBars = null;
            try
            {
                explorer = OutlookUtils.OutlookApp.ActiveExplorer();
                // ActiveExplorer gives null when no explorer window is open, and in that case the
                // fallback is used.
                if (explorer == null) return fallback;
                commandBars = explorer.CommandBars;
                string label = commandBars.GetLabelMso(idMso);
                // An empty label counts as not found.
                return string.IsNullOrEmpty(label) ? fallback : label;
            }
            catch (System.Exception)
            {
                return fallback;
            }
            finally
            {
                if (commandBars != null) Marshal.ReleaseComObject(commandBars);
                commandBars = null;
                if (explorer != null) Marshal.ReleaseComObject(explorer);
                explorer = null;
            }
        }

        public static Image GetImage(string idMso, int size)
        {
            Explorer explorer = null;
            CommandBars commandBars = null;
            try
            {
                explorer = OutlookUtils.OutlookApp.ActiveExplorer();
                if (explorer == null) return null;
                commandBars = explorer.CommandBars;
                // The size is passed as both width and height, so the icon is always square.
                object picture = commandBars.GetImageMso(idMso, size, size);
                if (picture == null) return null;
                // Office normally returns an IPictureDisp; the as-cast covers a value that is
                // already an Image.
                return picture as Image ?? PictureConverter.ToImage(picture);
            }
            catch (System.Exception)
            {
                return null;
            }
            finally
            {
                if (commandBars != null) Marshal.ReleaseComObject(commandBars);
                commandBars = null;
                if (explorer != null) Marshal.ReleaseComObject(explorer);
                explorer = null;
            }
        }
    }
}

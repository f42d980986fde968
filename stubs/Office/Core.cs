// Stand-in for Microsoft.Office.Core: CommandBars with the built-in labels and images by idMso, of which the stand-in knows none.
using System;
using System.Drawing;

namespace Microsoft.Office.Core
{
    public interface CommandBars
    {
        string GetLabelMso(string idMso);
        Image GetImageMso(string idMso, int Width, int Height);
    }
}

namespace Office.StandIn
{
    /// <summary>The explorer's command bars: no built-in control is known, so both calls throw as Office does for an unknown idMso.</summary>
    public class OfficeCommandBars : Microsoft.Office.Core.CommandBars
    {
        public string GetLabelMso(string idMso) { throw new ArgumentException("Unknown control: " + idMso, nameof(idMso)); }
        public Image GetImageMso(string idMso, int Width, int Height) { throw new ArgumentException("Unknown control: " + idMso, nameof(idMso)); }
    }
}

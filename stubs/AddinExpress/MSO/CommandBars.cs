// Stand-in for Add-in Express's command-bar components: the explorer main menu, its pop-ups and buttons, shown as a menu bar in the stand-in explorer.
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace AddinExpress.MSO
{
    public enum ADXMsoButtonStyle { adxMsoButtonAutomatic = 0, adxMsoButtonIcon = 1, adxMsoButtonCaption = 2, adxMsoButtonIconAndCaption = 3 }

    public delegate void ADXClick_EventHandler(object sender);

    /// <summary>The explorer's main menu; shown for Outlook 2007 (no explorer ribbon) or when UseForRibbon is set.</summary>
    public class ADXOlExplorerMainMenu : Component
    {
        public ADXOlExplorerMainMenu(IContainer container) { container?.Add(this); }

        public List<ADXCommandBarControl> Controls { get; } = new List<ADXCommandBarControl>();
        public string CommandBarName { get; set; }
        public string CommandBarTag { get; set; }
        public bool Temporary { get; set; }
        public int UpdateCounter { get; set; }
        public bool UseForRibbon { get; set; }
    }

    public abstract class ADXCommandBarControl : Component
    {
        string caption;
        bool visible = true;

        protected ADXCommandBarControl(IContainer container) { container?.Add(this); }

        public string ControlTag { get; set; }
        public bool Temporary { get; set; }
        public int UpdateCounter { get; set; }
        public bool BeginGroup { get; set; }
        public string Caption { get => caption; set { caption = value; Changed(); } }
        public bool Visible { get => visible; set { visible = value; Changed(); } }

        protected void Changed() => ADXAddinModule.CurrentInstance?.RefreshViews();
    }

    public class ADXCommandBarPopup : ADXCommandBarControl
    {
        public ADXCommandBarPopup(IContainer container) : base(container) { }

        public List<ADXCommandBarControl> Controls { get; } = new List<ADXCommandBarControl>();
    }

    public class ADXCommandBarButton : ADXCommandBarControl
    {
        ImageList imageList;
        int image = -1;

        public ADXCommandBarButton(IContainer container) : base(container) { }

        /// <summary>
        /// Style is not read by this stub, so a button shows its caption and its image whatever the
        /// style. In Office, an icon-only or caption-only style hides the other part.
        /// </summary>
        public ADXMsoButtonStyle Style { get; set; }
        public Color ImageTransparentColor { get; set; }
        public ImageList ImageList { get => imageList; set { imageList = value; Changed(); } }
        public int Image { get => image; set { image = value; Changed(); } }
        public event ADXClick_EventHandler Click;

        internal void RaiseClick() => Click?.Invoke(this);
    }
}

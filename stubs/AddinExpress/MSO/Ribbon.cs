// Stand-in for Add-in Express's ribbon components: tabs, groups, buttons, menus, separators and check boxes shown as buttons in the stand-in Outlook's windows.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;

namespace AddinExpress.MSO
{
    [Flags]
    public enum ADXRibbons { msrOutlookExplorer = 1, msrOutlookMailCompose = 2 }
    public enum ADXRibbonXControlSize { RibbonControlSizeRegular = 0, RibbonControlSizeLarge = 1 }

    public delegate void ADXRibbonOnAction_EventHandler(object sender, IRibbonControl control, bool pressed);

    public interface IRibbonControl
    {
        string Id { get; }
        object Context { get; }
        string Tag { get; }
    }

    class RibbonControlInfo : IRibbonControl
    {
        public string Id { get; set; }
        public object Context { get; set; }
        public string Tag { get; set; }
    }

    public abstract class ADXRibbonControl : Component
    {
        string caption;
        bool visible = true;
        Image glyph;

        protected ADXRibbonControl(IContainer container) { container?.Add(this); }

        public string Id { get; set; }
        public string IdMso { get; set; }
        /// <summary>
        /// Not read by this stub: controls appear in list order, while in Office this places the
        /// control before the named built-in one.
        /// </summary>
        public string InsertBeforeIdMso { get; set; }
        public ADXRibbons Ribbons { get; set; }
        public ADXRibbonXControlSize Size { get; set; }
        public Color ImageTransparentColor { get; set; }
        public string Caption { get => caption; set { caption = value; Changed(); } }
        public bool Visible { get => visible; set { visible = value; Changed(); } }
        public Image Glyph { get => glyph; set { glyph = value; Changed(); } }

        internal virtual bool IsPressed => false;
        internal virtual void Click(object context) { }
        protected void Changed() => ADXAddinModule.CurrentInstance?.RefreshViews();
        /// <summary>
        /// Tag is left null here, whereas Office's IRibbonControl gives the control's tag.
        /// </summary>
        protected IRibbonControl Info(object context) => new RibbonControlInfo { Id = Id, Context = context };
    }

    public class ADXRibbonTab : ADXRibbonControl
    {
        public ADXRibbonTab(IContainer container) : base(container) { }

        public List<ADXRibbonControl> Controls { get; } = new List<ADXRibbonControl>();
        public string Context { get; set; }
    }

    public class ADXRibbonGroup : ADXRibbonControl
    {
        public ADXRibbonGroup(IContainer container) : base(container) { }

        public List<ADXRibbonControl> Controls { get; } = new List<ADXRibbonControl>();
    }

    public class ADXRibbonMenu : ADXRibbonControl
    {
        public ADXRibbonMenu(IContainer container) : base(container) { }

        public List<ADXRibbonControl> Controls { get; } = new List<ADXRibbonControl>();
    }

    public class ADXRibbonMenuSeparator : ADXRibbonControl
    {
        public ADXRibbonMenuSeparator(IContainer container) : base(container) { }
    }

    public class ADXRibbonButton : ADXRibbonControl
    {
        bool pressed;

        public ADXRibbonButton(IContainer container) : base(container) { }

        public bool Pressed { get => pressed; set { pressed = value; Changed(); } }
        public event ADXRibbonOnAction_EventHandler OnClick;

        internal override bool IsPressed => pressed;
        internal override void Click(object context) => OnClick?.Invoke(this, Info(context), pressed);
    }

    /// <summary>A check box: a click toggles Pressed, then raises OnClick with the new state.</summary>
    public class ADXRibbonCheckBox : ADXRibbonControl
    {
        bool pressed;

        public ADXRibbonCheckBox(IContainer container) : base(container) { }

        public bool Pressed { get => pressed; set { pressed = value; Changed(); } }
        public event ADXRibbonOnAction_EventHandler OnClick;

        internal override bool IsPressed => pressed;

        internal override void Click(object context)
        {
            Pressed = !pressed;
            OnClick?.Invoke(this, Info(context), pressed);
        }
    }
}

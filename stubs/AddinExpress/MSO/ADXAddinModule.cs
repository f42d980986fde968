// Stand-in for Add-in Express's ADXAddinModule: the add-in module Outlook loads, with the host's side (OnConnection, OnStartupComplete, OnBeginShutdown) that puts its ribbon, command bar and forms into the stand-in Outlook.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using AddinExpress.OL;
using Microsoft.Office.Interop.Outlook;
using Office.StandIn;

namespace AddinExpress.MSO
{
    public enum ADXOfficeHostApp { ohaOutlook = 4 }

    public delegate void ADXEvents_EventHandler(object sender, EventArgs e);
    public delegate void ADXError_EventHandler(ADXErrorEventArgs e);
    public delegate void ADXSendMessage_EventHandler(object sender, ADXSendMessageEventArgs e);

    public class ADXErrorEventArgs : EventArgs
    {
        public ADXErrorEventArgs(System.Exception error) { ADXError = error; }

        public System.Exception ADXError { get; }
        public bool Handled { get; set; }
    }

    public class ADXSendMessageEventArgs : EventArgs
    {
        public ADXSendMessageEventArgs(int message, IntPtr wParam, IntPtr lParam) { Message = message; WParam = wParam; LParam = lParam; }

        public int Message { get; }
        public IntPtr WParam { get; }
        public IntPtr LParam { get; }
    }

    public class ADXAddinModule : Component
    {
        static ADXAddinModule current;
        readonly List<View> views = new List<View>();

        public ADXAddinModule()
        {
            current = this;
            UiPost.Init();
        }

        public static ADXAddinModule CurrentInstance => current;
        public object HostApplication { get; private set; }
        public int HostMajorVersion { get; private set; }
        public ADXOfficeHostApp SupportedApps { get; set; }
        public event ADXEvents_EventHandler AddinInitialize;
        public event ADXEvents_EventHandler AddinStartupComplete;
        public event ADXEvents_EventHandler AddinBeginShutdown;
        public event ADXError_EventHandler OnError;
        public event ADXSendMessage_EventHandler OnSendMessage;

        public virtual IContainer GetContainer() => null;
        public virtual void UninstallControls() { }

        /// <summary>Registration writes Outlook's add-in keys in the real product; no registry serves Outlook here.</summary>
        public static void ADXRegister(Type t) { }
        /// <summary>
        /// Does nothing in this stub, as ADXRegister does; the real product removes the add-in keys
        /// that registration wrote.
        /// </summary>
        public static void ADXUnregister(Type t) { }

        public void SendMessage(int message) => SendMessage(message, IntPtr.Zero, IntPtr.Zero);

        /// <summary>Posts the message to the UI thread; OnSendMessage is raised there later. Callable from any thread.</summary>
        public void SendMessage(int message, IntPtr wParam, IntPtr lParam) =>
            UiPost.Post(() => Guard(() => OnSendMessage?.Invoke(this, new ADXSendMessageEventArgs(message, wParam, lParam))));

        public IntPtr GetOutlookWindowHandle(object explorerOrInspector) =>
            explorerOrInspector is OutlookExplorer e ? e.Window.Handle : explorerOrInspector is OutlookInspector i ? i.Window.Handle : IntPtr.Zero;

        /// <summary>Host: connects the module to Outlook (HostApplication, HostMajorVersion, events) and raises AddinInitialize.</summary>
        public void OnConnection(object application, int hostMajorVersion)
        {
            HostApplication = application;
            HostMajorVersion = hostMajorVersion;
            var app = (Microsoft.Office.Interop.Outlook.Application)application;
            foreach (var manager in Parts<ADXOlFormsManager>()) manager.Connect(app);
            foreach (var events in Parts<ADXOutlookAppEvents>()) events.Connect(this, app);
            app.NewInspector += inspector => { if (HostApplication == app) Guard(() => BuildInspector((OutlookInspector)inspector)); };
            Guard(() => AddinInitialize?.Invoke(this, EventArgs.Empty));
        }

        /// <summary>Host: puts the ribbon (Outlook 2010 and later) or the command bar (Outlook 2007, or UseForRibbon) and the forms into the explorer, then raises AddinStartupComplete.</summary>
        public void OnStartupComplete()
        {
            var explorer = (OutlookExplorer)((_Application)HostApplication).ActiveExplorer();
            if (HostMajorVersion > 12) BuildRibbon(explorer.Window.Ribbon, ADXRibbons.msrOutlookExplorer, explorer);
            foreach (var menu in Parts<ADXOlExplorerMainMenu>().Where(m => HostMajorVersion <= 12 || m.UseForRibbon))
                foreach (var control in menu.Controls) explorer.Window.CommandBar.Items.AddRange(CommandBarItems(control, null));
            RefreshViews();
            foreach (var manager in Parts<ADXOlFormsManager>()) Guard(() => manager.AddExplorer(explorer));
            Guard(() => AddinStartupComplete?.Invoke(this, EventArgs.Empty));
        }

        /// <summary>Host: raises AddinBeginShutdown.</summary>
        public void OnBeginShutdown() => Guard(() => AddinBeginShutdown?.Invoke(this, EventArgs.Empty));

        /// <summary>Host: unloads the module: its buttons and forms leave the windows and Outlook's events no longer reach it.</summary>
        public void OnDisconnection()
        {
            HostApplication = null;
            foreach (var manager in Parts<ADXOlFormsManager>()) manager.RemoveForms();
            foreach (var view in views) { view.Item.Owner?.Items.Remove(view.Item); view.Item.Dispose(); }
            views.Clear();
        }

        internal static void Guard(Action action)
        {
            try { action(); }
            catch (System.Exception ex)
            {
                var e = new ADXErrorEventArgs(ex);
                current?.OnError?.Invoke(e);
                if (!e.Handled) Console.Error.WriteLine(ex);
            }
        }

        /// <summary>The module's components and fields of type T.</summary>
        internal IEnumerable<T> Parts<T>()
        {
            var fields = GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).Select(f => f.GetValue(this));
            var components = GetContainer()?.Components.Cast<object>() ?? Enumerable.Empty<object>();
            return components.Concat(fields).OfType<T>().Distinct();
        }

        void BuildInspector(OutlookInspector inspector)
        {
            if (HostMajorVersion >= 12 && inspector.CurrentItem is MailItem) BuildRibbon(inspector.Window.Ribbon, ADXRibbons.msrOutlookMailCompose, inspector);
            RefreshViews();
        }

        void BuildRibbon(ToolStrip strip, ADXRibbons ribbon, object context)
        {
            foreach (var tab in Parts<ADXRibbonTab>().Where(t => (t.Ribbons & ribbon) != 0 && string.IsNullOrEmpty(t.Context)))
                foreach (var group in tab.Controls.OfType<ADXRibbonGroup>().Where(g => string.IsNullOrEmpty(g.IdMso)))
                {
                    var header = Add(group, new ToolStripLabel { Font = new System.Drawing.Font(strip.Font, System.Drawing.FontStyle.Bold) }, null);
                    strip.Items.Add(header.Item);
                    foreach (var control in group.Controls.Where(c => string.IsNullOrEmpty(c.IdMso))) strip.Items.Add(RibbonItem(control, header, false, context));
                    strip.Items.Add(Add(group, new ToolStripSeparator(), null).Item);
                }
        }

        ToolStripItem RibbonItem(ADXRibbonControl control, View parent, bool inMenu, object context)
        {
            if (control is ADXRibbonMenuSeparator) return Add(control, new ToolStripSeparator(), parent).Item;
            ToolStripItem item = control is ADXRibbonMenu ? (inMenu ? new ToolStripMenuItem() : (ToolStripItem)new ToolStripDropDownButton())
                : inMenu ? new ToolStripMenuItem() : (ToolStripItem)new ToolStripButton();
            item.Tag = control.Id;
            item.ImageScaling = ToolStripItemImageScaling.None;
            if (!inMenu && control.Size == ADXRibbonXControlSize.RibbonControlSizeLarge) item.TextImageRelation = TextImageRelation.ImageAboveText;
            var view = Add(control, item, parent);
            if (control is ADXRibbonMenu menu)
                foreach (var child in menu.Controls) ((ToolStripDropDownItem)item).DropDownItems.Add(RibbonItem(child, view, true, context));
            else item.Click += (s, e) => Guard(() => control.Click(context));
            return item;
        }

        ToolStripItem[] CommandBarItems(ADXCommandBarControl control, View parent)
        {
            var item = new ToolStripMenuItem { Tag = control.ControlTag, ImageScaling = ToolStripItemImageScaling.None };
            var view = Add(control, item, parent);
            if (control is ADXCommandBarPopup popup)
                foreach (var child in popup.Controls) item.DropDownItems.AddRange(CommandBarItems(child, view));
            else item.Click += (s, e) => Guard(() => ((ADXCommandBarButton)control).RaiseClick());
            return control.BeginGroup ? new[] { Add(control, new ToolStripSeparator(), parent).Item, item } : new ToolStripItem[] { item };
        }

        View Add(object control, ToolStripItem item, View parent)
        {
            var view = new View { Control = control, Item = item, Parent = parent };
            views.Add(view);
            return view;
        }

        /// <summary>Shows every control's Caption, Glyph, Visible and Pressed on its buttons.</summary>
        internal void RefreshViews()
        {
            views.RemoveAll(v => v.Item.IsDisposed);
            foreach (var view in views) view.Apply();
        }

        class View
        {
            public object Control;
            public ToolStripItem Item;
            public View Parent;

            bool Visible => (Control is ADXRibbonControl r ? r.Visible : ((ADXCommandBarControl)Control).Visible) && (Parent == null || Parent.Visible);

            public void Apply()
            {
                Item.Available = Visible;
                if (Item is ToolStripSeparator) return;
                if (Control is ADXRibbonControl ribbon)
                {
                    Item.Text = ribbon.Caption;
                    Item.Image = ribbon.Glyph;
                    if (Item is ToolStripButton button) button.Checked = ribbon.IsPressed;
                    if (Item is ToolStripMenuItem menuItem) menuItem.Checked = ribbon.IsPressed;
                }
                else
                {
                    var bar = (ADXCommandBarControl)Control;
                    Item.Text = bar.Caption;
                    if (bar is ADXCommandBarButton button && button.ImageList != null && button.Image >= 0 && button.Image < button.ImageList.Images.Count)
                        Item.Image = button.ImageList.Images[button.Image];
                }
            }
        }
    }

    /// <summary>Runs actions later on the UI thread (the thread that created the module), as a posted window message would.</summary>
    static class UiPost
    {
        static Control control;

        internal static void Init()
        {
            if (control != null && !control.IsDisposed) return;
            control = new Control();
            control.CreateControl();
            _ = control.Handle;
        }

        internal static void Post(Action action)
        {
            if (control == null) Init();
            control.BeginInvoke(action);
        }
    }
}

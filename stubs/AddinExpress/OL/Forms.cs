// Stand-in for Add-in Express's Outlook forms (AddinExpress.OL): ADXOlForm, the forms manager and its items, docking the add-in's forms into the stand-in Outlook's inspector and reading pane.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using AddinExpress.MSO;
using Microsoft.Office.Interop.Outlook;
using Office.StandIn;

namespace AddinExpress.OL
{
    public enum ADXOlInspectorLayout { Unknown = 0, ADX_OlInspectorMail = 1, ADX_OlInspectorRTFMail = 104 }
    [Flags]
    public enum ADXOlExplorerItemTypes { None = 0, olMailItem = 1, olPostItem = 2 }
    /// <summary>Any layout but Unknown puts the form in the explorer's reading pane here.</summary>
    public enum ADXOlExplorerLayout { Unknown = 0 }
    public enum ADXRegionBorderStyle { None = 0 }
    public enum ADXOlSplitterBehavior { Show = 0 }

    public delegate void ADXPostMessageReceivedEventHandler(object sender, ADXPostMessageReceivedEventArgs e);

    public class ADXPostMessageReceivedEventArgs : EventArgs
    {
        public ADXPostMessageReceivedEventArgs(IntPtr wParam, IntPtr lParam) { WParam = wParam; LParam = lParam; }

        public IntPtr WParam { get; }
        public IntPtr LParam { get; }
    }

    /// <summary>A form shown in an Outlook window's region; the forms manager creates, docks, shows and hides it.</summary>
    public class ADXOlForm : Form
    {
        public delegate void BeforeFormShow_EventHandler();
        public delegate void AfterFormShow_EventHandler();
        public delegate void ADXAfterFormHideEventHandler(object sender, ADXAfterFormHideEventArgs e);

        public class ADXAfterFormHideEventArgs : EventArgs { }

        public object InspectorObj { get; internal set; }
        public object ExplorerObj { get; internal set; }
        public ADXOlFormsCollectionItem Item { get; internal set; }
        internal bool IsShown;
        public event BeforeFormShow_EventHandler ADXBeforeFormShow;
        public event AfterFormShow_EventHandler ADXAfterFormShow;
        public event ADXAfterFormHideEventHandler ADXAfterFormHide;
        public event ADXPostMessageReceivedEventHandler ADXPostMessageReceived;

        /// <summary>Posts to the UI thread; ADXPostMessageReceived is raised there later.</summary>
        public void ADXPostMessage(IntPtr wParam, IntPtr lParam) =>
            UiPost.Post(() => { if (!IsDisposed) ADXAddinModule.Guard(() => ADXPostMessageReceived?.Invoke(this, new ADXPostMessageReceivedEventArgs(wParam, lParam))); });

        /// <summary>Makes the form visible, raises ADXBeforeFormShow and, unless a handler hid it, ADXAfterFormShow.</summary>
        internal void ShowInRegion()
        {
            Visible = true;
            ADXAddinModule.Guard(() => ADXBeforeFormShow?.Invoke());
            if (!Visible) return;
            IsShown = true;
            ADXAddinModule.Guard(() => ADXAfterFormShow?.Invoke());
        }

        internal void HideInRegion(bool visible)
        {
            Visible = visible;
            if (!IsShown) return;
            IsShown = false;
            ADXAddinModule.Guard(() => ADXAfterFormHide?.Invoke(this, new ADXAfterFormHideEventArgs()));
        }
    }

    public class ADXOlFormsCollectionItem : Component
    {
        internal readonly List<ADXOlForm> Forms = new List<ADXOlForm>();

        public ADXOlFormsCollectionItem(IContainer container) { container?.Add(this); }

        public string FormClassName { get; set; }
        public ADXOlInspectorLayout InspectorLayout { get; set; }
        public string InspectorMessageClass { get; set; }
        public ADXOlExplorerItemTypes ExplorerItemTypes { get; set; }
        public ADXOlExplorerLayout ExplorerLayout { get; set; }
        /// <summary>
        /// In this stub IsHiddenStateAllowed, IsMinimizedStateAllowed, RegionBorder and Splitter
        /// are only stored and nothing reads them, whereas Add-in Express uses them to govern the
        /// region's hidden and minimized states, its border and its splitter.
        /// </summary>
        public bool IsHiddenStateAllowed { get; set; }
        public bool IsMinimizedStateAllowed { get; set; }
        public ADXRegionBorderStyle RegionBorder { get; set; }
        public ADXOlSplitterBehavior Splitter { get; set; }
        public int FormInstanceCount => Forms.Count;

        public ADXOlForm FormInstances(int Index) => Forms[Index];
        public ADXOlForm GetForm(object ExplorerOrInspector) =>
            ExplorerOrInspector == null ? null : Forms.FirstOrDefault(f => f.InspectorObj == ExplorerOrInspector || f.ExplorerObj == ExplorerOrInspector);

        internal bool Shows(object item) =>
            item is MailItem && ExplorerItemTypes.HasFlag(ADXOlExplorerItemTypes.olMailItem) || item is PostItem && ExplorerItemTypes.HasFlag(ADXOlExplorerItemTypes.olPostItem);
    }

    /// <summary>Creates the item's FormClassName (from the owner module's assembly) for each inspector whose item has the item's
    /// InspectorMessageClass, and one per explorer for the reading pane; docks, shows and hides them.</summary>
    public class ADXOlFormsManager : Component
    {
        ADXAddinModule owner;

        public ADXOlFormsManager(IContainer container) { container?.Add(this); }

        public delegate void NewInspector_EventHandler(object inspectorObj);

        public List<ADXOlFormsCollectionItem> Items { get; } = new List<ADXOlFormsCollectionItem>();
        public event NewInspector_EventHandler ADXNewInspector;

        public void SetOwner(ADXAddinModule owner) => this.owner = owner;

        internal void Connect(Microsoft.Office.Interop.Outlook.Application app)
        {
            app.NewInspector += inspector => { if (owner.HostApplication == app) ADXAddinModule.Guard(() => OnNewInspector((OutlookInspector)inspector)); };
            var explorer = app.ActiveExplorer();
            explorer.SelectionChange += () => { if (owner.HostApplication == app) ADXAddinModule.Guard(() => OnSelectionChange(explorer)); };
        }

        internal void RemoveForms()
        {
            foreach (var item in Items)
                foreach (var form in item.Forms.ToList()) Remove(item, form);
        }

        internal void AddExplorer(OutlookExplorer explorer)
        {
            foreach (var item in Items.Where(i => i.ExplorerLayout != ADXOlExplorerLayout.Unknown))
            {
                var form = Create(item);
                form.ExplorerObj = explorer;
                Dock(form, explorer.Window.FormRegion);
            }
            explorer.Close += () => { foreach (var item in Items) Remove(item, item.GetForm(explorer)); };
            OnSelectionChange(explorer);
        }

        void OnNewInspector(OutlookInspector inspector)
        {
            ADXNewInspector?.Invoke(inspector);
            string messageClass = ((OutlookItem)inspector.CurrentItem).MessageClass;
            // Items are matched here only by exact InspectorMessageClass and InspectorLayout is
            // never read, so a form is docked even when its item's InspectorLayout is Unknown; in
            // Add-in Express the layout chooses the inspector region the form goes to.
            foreach (var item in Items.Where(i => !string.IsNullOrEmpty(i.InspectorMessageClass) && i.InspectorMessageClass == messageClass))
            {
                var form = Create(item);
                form.InspectorObj = inspector;
                Dock(form, inspector.Window.FormRegion);
                inspector.Activate += () => { if (!form.IsShown && !form.IsDisposed) form.ShowInRegion(); };
                inspector.Close += () => Remove(item, form);
            }
        }

        void OnSelectionChange(Explorer explorer)
        {
            var selection = explorer.Selection;
            foreach (var item in Items)
            {
                var form = item.GetForm(explorer);
                if (form == null) continue;
                bool shows = selection.Count > 0 && item.Shows(selection[1]);
                form.HideInRegion(shows);
                if (shows) form.ShowInRegion();
            }
        }

        ADXOlForm Create(ADXOlFormsCollectionItem item)
        {
            var form = (ADXOlForm)Activator.CreateInstance(owner.GetType().Assembly.GetType(item.FormClassName, true));
            form.Item = item;
            item.Forms.Add(form);
            return form;
        }

        static void Remove(ADXOlFormsCollectionItem item, ADXOlForm form)
        {
            if (form == null || form.IsDisposed) return;
            form.HideInRegion(false);
            item.Forms.Remove(form);
            form.Dispose();
        }

        /// <summary>Docks the form at the top of the region, which takes the height of its visible forms.</summary>
        static void Dock(ADXOlForm form, Panel region)
        {
            // Every form goes to the top of the one panel whatever its item's layout, where Add-in
            // Express places each form in the region its layout names.
            form.Visible = false;
            form.TopLevel = false;
            form.FormBorderStyle = FormBorderStyle.None;
            form.Dock = DockStyle.Top;
            region.Controls.Add(form);
            EventHandler fit = (s, e) => region.Height = region.Controls.OfType<Form>().Where(f => f.Visible).Sum(f => f.Height);
            form.SizeChanged += fit;
            form.VisibleChanged += fit;
            form.Disposed += fit;
        }
    }
}

// Stand-in for Add-in Express's Outlook event classes: application events, and the item and items event base classes the add-in subclasses.
using System;
using System.ComponentModel;
using Microsoft.Office.Interop.Outlook;
using Office.StandIn;

namespace AddinExpress.MSO
{
    public delegate void ADXOlItemSend_EventHandler(object sender, ADXOlItemSendEventArgs e);
    public delegate void ADXOlInspector_EventHandler(object sender, object inspector, string folderName);
    public delegate void ADXOlExplorer_EventHandler(object sender, object explorer);

    public class ADXOlItemSendEventArgs : EventArgs
    {
        public ADXOlItemSendEventArgs(object item, bool cancel) { Item = item; Cancel = cancel; }

        public object Item { get; }
        public bool Cancel { get; set; }
    }

    public class ADXCancelEventArgs : EventArgs
    {
        public ADXCancelEventArgs(bool cancel) { Cancel = cancel; }

        public bool Cancel { get; set; }
    }

    public class ADXOutlookAppEvents : Component
    {
        public ADXOutlookAppEvents(IContainer container) { container?.Add(this); }

        public event ADXOlItemSend_EventHandler ItemSend;
        public event EventHandler Quit;
        public event ADXOlInspector_EventHandler InspectorActivate;
        public event ADXOlExplorer_EventHandler ExplorerFolderSwitch;
        public event ADXOlExplorer_EventHandler ExplorerSelectionChange;

        internal void Connect(ADXAddinModule module, Application app)
        {
            void Raise(Action action) { if (module.HostApplication == app) ADXAddinModule.Guard(action); }
            app.ItemSend += (object item, ref bool cancel) =>
            {
                var e = new ADXOlItemSendEventArgs(item, cancel);
                Raise(() => ItemSend?.Invoke(this, e));
                cancel = e.Cancel;
            };
            app.Quit += () => Raise(() => Quit?.Invoke(this, EventArgs.Empty));
            app.NewInspector += inspector => inspector.Activate += () =>
                Raise(() => InspectorActivate?.Invoke(this, inspector, ((OutlookItem)inspector.CurrentItem).Parent?.Name ?? ""));
            var explorer = app.ActiveExplorer();
            explorer.SelectionChange += () => Raise(() => ExplorerSelectionChange?.Invoke(this, explorer));
            explorer.FolderSwitch += () => Raise(() => ExplorerFolderSwitch?.Invoke(this, explorer));
        }
    }

    /// <summary>Forwards a folder's Items events (ItemAdd, ItemChange, ItemRemove) to the Process methods.</summary>
    public abstract class ADXOutlookItemsEvents
    {
        Items items;

        protected ADXOutlookItemsEvents(ADXAddinModule module) { Module = module; }

        public ADXAddinModule Module { get; }
        public object FolderObj { get; private set; }
        public bool IsConnected => items != null;

        /// <summary>
        /// The eventClassReleasesComObject argument is ignored here. In Add-in Express, true has
        /// the event class release the COM object it was given, but this stub never releases the
        /// folder or its Items.
        /// </summary>
        public void ConnectTo(object folder, bool eventClassReleasesComObject)
        {
            RemoveConnection();
            FolderObj = folder;
            items = ((MAPIFolder)folder).Items;
            items.ItemAdd += OnItemAdd;
            items.ItemChange += OnItemChange;
            items.ItemRemove += OnItemRemove;
        }

        public void RemoveConnection()
        {
            if (items == null) return;
            items.ItemAdd -= OnItemAdd;
            items.ItemChange -= OnItemChange;
            items.ItemRemove -= OnItemRemove;
            items = null;
            FolderObj = null;
        }

        public virtual void ProcessItemAdd(object item) { }
        public virtual void ProcessItemChange(object item) { }
        public virtual void ProcessItemRemove() { }

        void OnItemAdd(object item) => ADXAddinModule.Guard(() => ProcessItemAdd(item));
        void OnItemChange(object item) => ADXAddinModule.Guard(() => ProcessItemChange(item));
        void OnItemRemove() => ADXAddinModule.Guard(ProcessItemRemove);
    }

    /// <summary>Forwards an item's events (Write, BeforeAttachmentAdd, AttachmentRemove) to the Process methods.</summary>
    public abstract class ADXOutlookItemEvents
    {
        ItemEvents_10_Event item;

        protected ADXOutlookItemEvents(ADXAddinModule module) { Module = module; }

        public ADXAddinModule Module { get; }
        public object ItemObj { get; private set; }
        public bool IsConnected => item != null;

        /// <summary>
        /// The eventClassReleasesComObject argument is ignored here. In Add-in Express, true has
        /// the event class release the COM object it was given when it disconnects.
        /// </summary>
        public void ConnectTo(object item, bool eventClassReleasesComObject)
        {
            RemoveConnection();
            this.item = item as ItemEvents_10_Event;
            if (this.item == null) return;
            ItemObj = item;
            this.item.Write += OnWrite;
            this.item.BeforeAttachmentAdd += OnBeforeAttachmentAdd;
            this.item.AttachmentRemove += OnAttachmentRemove;
        }

        public void RemoveConnection()
        {
            if (item == null) return;
            item.Write -= OnWrite;
            item.BeforeAttachmentAdd -= OnBeforeAttachmentAdd;
            item.AttachmentRemove -= OnAttachmentRemove;
            item = null;
            ItemObj = null;
        }

        /// <summary>
        /// This stub forwards only Write, BeforeAttachmentAdd and AttachmentRemove. The Add-in
        /// Express class also passes the item's other events, such as Open, Close, Send and Reply,
        /// to Process methods of their own.
        /// </summary>
        public virtual void ProcessWrite(ADXCancelEventArgs e) { }
        public virtual void ProcessBeforeAttachmentAdd(object attachment, ADXCancelEventArgs e) { }
        public virtual void ProcessAttachmentRemove(object attachment) { }

        void OnWrite(ref bool cancel)
        {
            var e = new ADXCancelEventArgs(cancel);
            ADXAddinModule.Guard(() => ProcessWrite(e));
            cancel = e.Cancel;
        }

        void OnBeforeAttachmentAdd(Attachment attachment, ref bool cancel)
        {
            var e = new ADXCancelEventArgs(cancel);
            ADXAddinModule.Guard(() => ProcessBeforeAttachmentAdd(attachment, e));
            cancel = e.Cancel;
        }

        void OnAttachmentRemove(Attachment attachment) => ADXAddinModule.Guard(() => ProcessAttachmentRemove(attachment));
    }
}

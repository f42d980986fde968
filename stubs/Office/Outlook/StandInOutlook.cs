// Stand-in for Microsoft Outlook itself: a small in-memory Outlook (one store, its folders and items, recipients, user properties, attachments, categories) behind the object model's interfaces.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using Microsoft.Office.Interop.Outlook;

namespace Office.StandIn
{
    public class OutlookApplication : Application
    {
        internal readonly Dictionary<string, object> Entries = new Dictionary<string, object>();
        readonly List<OutlookInspector> inspectors = new List<OutlookInspector>();
        OutlookInspector activeInspector;
        ApplicationEvents_11_QuitEventHandler quit;
        int lastId;

        /// <summary>Creates the store and the explorer window; call on the UI thread.</summary>
        public OutlookApplication()
        {
            ReleaseComObjectPatch.Install();
            Namespace = new OutlookNameSpace(this);
            Explorer = new OutlookExplorer(this, Namespace.Inbox);
        }

        public OutlookNameSpace Namespace { get; }
        public NameSpace Session => Namespace;
        /// <summary>
        /// Version is a fixed string here, whereas Outlook reports the build number of the
        /// installed application.
        /// </summary>
        public string Version => "16.0.0.0";
        public OutlookExplorer Explorer { get; }
        public IReadOnlyList<OutlookInspector> Inspectors => inspectors;
        public event ApplicationEvents_11_ItemSendEventHandler ItemSend;
        public event InspectorsEvents_NewInspectorEventHandler NewInspector;
        event ApplicationEvents_11_QuitEventHandler Application.Quit { add => quit += value; remove => quit -= value; }
        internal event Action Changed;

        public Explorer ActiveExplorer() => Explorer;
        public Inspector ActiveInspector() => activeInspector;
        /// <summary>
        /// Only olPostItem gives a post item here and every other OlItemType gives a mail item,
        /// while Outlook creates the matching item, such as an appointment, contact or task.
        /// </summary>
        public object CreateItem(OlItemType ItemType) => OutlookItem.Create(this, ItemType == OlItemType.olPostItem ? "IPM.Post" : "IPM.Note", null);

        /// <summary>Opens the item in an inspector window (or activates the one already showing it).</summary>
        public OutlookInspector Display(object item)
        {
            var inspector = inspectors.FirstOrDefault(i => i.CurrentItem == item);
            if (inspector == null)
            {
                inspector = new OutlookInspector(this, (OutlookItem)item);
                inspectors.Add(inspector);
                NewInspector?.Invoke(inspector);
                inspector.Window.Show();
            }
            inspector.OnActivate();
            return inspector;
        }

        /// <summary>Raises Quit and closes every window.</summary>
        public void Quit()
        {
            quit?.Invoke();
            foreach (var i in inspectors.ToList()) i.Window.Close();
            if (!Explorer.Window.IsDisposed) Explorer.Window.Close();
        }

        internal string NewEntryID() => "00000000" + Guid.NewGuid().ToString("N").ToUpperInvariant() + (++lastId).ToString("X8");
        internal void OnChanged() => Changed?.Invoke();
        internal bool RaiseItemSend(object item) { bool cancel = false; ItemSend?.Invoke(item, ref cancel); return !cancel; }
        internal void Activated(OutlookInspector inspector) => activeInspector = inspector;
        internal void Closed(OutlookInspector inspector) { inspectors.Remove(inspector); if (activeInspector == inspector) activeInspector = inspectors.LastOrDefault(); }
        internal void CloseInspectorsOf(OutlookItem item) { foreach (var i in inspectors.Where(i => i.CurrentItem == item).ToList()) i.Window.Close(); }
    }

    public class OutlookNameSpace : NameSpace
    {
        readonly OutlookApplication app;
        readonly OutlookStore store;
        readonly OutlookCategories categories = new OutlookCategories();

        internal OutlookNameSpace(OutlookApplication app)
        {
            this.app = app;
            store = new OutlookStore(app);
            Inbox = store.Root.AddFolder("Inbox");
            Drafts = store.Root.AddFolder("Drafts");
            SentItems = store.Root.AddFolder("Sent Items");
            DeletedItems = store.Root.AddFolder("Deleted Items");
        }

        public OutlookFolder Inbox { get; }
        public OutlookFolder Drafts { get; }
        public OutlookFolder SentItems { get; }
        public OutlookFolder DeletedItems { get; }
        public OutlookFolder Root => store.Root;
        public Store DefaultStore => store;
        public Categories Categories => categories;

        public object GetItemFromID(string EntryIDItem, object EntryIDStore = null)
        {
            if (EntryIDItem != null && app.Entries.TryGetValue(EntryIDItem, out object found))
                return found is OutlookItem item ? item.Retype() : found;
            throw new COMException("The operation failed. An object could not be found.");
        }

        /// <summary>
        /// Only these four default folders exist in this stub, and any other OlDefaultFolders value
        /// throws, whereas Outlook also returns folders such as Outbox, Calendar and Contacts.
        /// </summary>
        public MAPIFolder GetDefaultFolder(OlDefaultFolders FolderType)
        {
            switch (FolderType)
            {
                case OlDefaultFolders.olFolderInbox: return Inbox;
                case OlDefaultFolders.olFolderDrafts: return Drafts;
                case OlDefaultFolders.olFolderSentMail: return SentItems;
                case OlDefaultFolders.olFolderDeletedItems: return DeletedItems;
            }
            throw new COMException("The operation failed.");
        }

        public SelectNamesDialog GetSelectNamesDialog() => new OutlookSelectNamesDialog();
    }

    public class OutlookStore : Store
    {
        internal OutlookStore(OutlookApplication app)
        {
            StoreID = app.NewEntryID();
            Root = new OutlookFolder(app, this, "Outlook Data File");
        }

        public string StoreID { get; }
        public OutlookFolder Root { get; }
        public MAPIFolder GetRootFolder() => Root;
    }

    public class OutlookFolder : MAPIFolder
    {
        internal readonly OutlookApplication App;
        readonly OutlookStore store;

        internal OutlookFolder(OutlookApplication app, OutlookStore store, string name)
        {
            App = app;
            this.store = store;
            Name = name;
            EntryID = app.NewEntryID();
            app.Entries[EntryID] = this;
            SubFolders = new OutlookFolders(this);
            ItemList = new OutlookItems(this);
        }

        public string Name { get; }
        public string EntryID { get; }
        public string StoreID => store.StoreID;
        public OutlookFolders SubFolders { get; }
        public OutlookItems ItemList { get; }
        public Folders Folders => SubFolders;
        public Items Items => ItemList;

        internal OutlookFolder AddFolder(string name)
        {
            var folder = new OutlookFolder(App, store, name);
            SubFolders.List.Add(folder);
            App.OnChanged();
            return folder;
        }
    }

    public class OutlookFolders : Folders
    {
        readonly OutlookFolder parent;
        internal readonly List<OutlookFolder> List = new List<OutlookFolder>();

        internal OutlookFolders(OutlookFolder parent) { this.parent = parent; }

        public int Count => List.Count;
        /// <summary>
        /// An unknown name fails here through First with InvalidOperationException, whereas Outlook
        /// raises a COMException.
        /// </summary>
        public MAPIFolder this[object Index] => Index is string name ? List.First(f => f.Name == name) : List[Convert.ToInt32(Index) - 1];

        public MAPIFolder Add(string Name, object Type = null)
        {
            if (List.Any(f => f.Name == Name)) throw new COMException("Cannot create the folder.");
            return parent.AddFolder(Name);
        }
    }

    public class OutlookItems : Items
    {
        readonly OutlookFolder folder;
        internal readonly List<OutlookItem> List = new List<OutlookItem>();

        internal OutlookItems(OutlookFolder folder) { this.folder = folder; }

        public int Count => List.Count;
        /// <summary>
        /// Looking up a subject that no item has throws InvalidOperationException here, while
        /// Outlook raises a COMException.
        /// </summary>
        public object this[object Index] => Index is string subject ? List.First(i => i.Subject == subject) : List[Convert.ToInt32(Index) - 1];
        /// <summary>
        /// Type counts only when it is olPostItem, so a message class string or any other item type
        /// yields an IPM.Note, whereas Outlook's Items.Add also creates items by message class.
        /// </summary>
        public object Add(object Type = null) => OutlookItem.Create(folder.App, Type is OlItemType t && t == OlItemType.olPostItem ? "IPM.Post" : "IPM.Note", folder);
        public event ItemsEvents_ItemAddEventHandler ItemAdd;
        public event ItemsEvents_ItemChangeEventHandler ItemChange;
        public event ItemsEvents_ItemRemoveEventHandler ItemRemove;

        internal void RaiseAdd(OutlookItem item) { ItemAdd?.Invoke(item); folder.App.OnChanged(); }
        internal void RaiseChange(OutlookItem item) { ItemChange?.Invoke(item); folder.App.OnChanged(); }
        internal void Remove(OutlookItem item) { List.Remove(item); ItemRemove?.Invoke(); folder.App.OnChanged(); }
    }

    /// <summary>An item of the store; its kind (mail or post) follows its MessageClass when it is got again by its EntryID.</summary>
    public abstract class OutlookItem
    {
        internal readonly OutlookApplication App;
        internal OutlookFolder Folder, Target;
        string subject = "", body = "";
        bool saving;

        protected OutlookItem(OutlookApplication app)
        {
            App = app;
            Properties = new OutlookUserProperties();
            AttachmentList = new OutlookAttachments(this);
        }

        internal static OutlookItem Create(OutlookApplication app, string messageClass, OutlookFolder target)
        {
            OutlookItem item = messageClass.StartsWith("IPM.Post") ? new OutlookPostItem(app) : (OutlookItem)new OutlookMailItem(app);
            item.MessageClass = messageClass;
            item.Target = target;
            return item;
        }

        public string EntryID { get; private set; } = "";
        public string MessageClass { get; set; }
        public string Subject { get => subject; set { subject = value ?? ""; OnChanged(); } }
        public string Body { get => body; set { body = value ?? ""; OnChanged(); } }
        public bool UnRead { get; set; }
        public string Categories { get; set; } = "";
        public OutlookUserProperties Properties { get; private set; }
        public OutlookAttachments AttachmentList { get; private set; }
        public OutlookPropertyAccessor Accessor { get; private set; } = new OutlookPropertyAccessor();
        public UserProperties UserProperties => Properties;
        public Attachments Attachments => AttachmentList;
        public PropertyAccessor PropertyAccessor => Accessor;
        public MAPIFolder Parent => Folder ?? Target;
        public event ItemEvents_10_WriteEventHandler Write;
        public event ItemEvents_10_BeforeAttachmentAddEventHandler BeforeAttachmentAdd;
        public event ItemEvents_10_AttachmentRemoveEventHandler AttachmentRemove;
        internal event Action Changed;

        /// <summary>Raises Write (a Save from inside a Write handler only stores), then files the item: a new one in its folder or Drafts (ItemAdd), else ItemChange.</summary>
        public void Save()
        {
            if (saving) return;
            bool added = false;
            saving = true;
            try
            {
                bool cancel = false;
                Write?.Invoke(ref cancel);
                if (cancel) return;
                if (EntryID == "") { EntryID = App.NewEntryID(); App.Entries[EntryID] = this; }
                if (Folder == null) { Folder = Target ?? App.Namespace.Drafts; Folder.ItemList.List.Add(this); added = true; }
            }
            finally { saving = false; }
            if (added) Folder.ItemList.RaiseAdd(this); else Folder.ItemList.RaiseChange(this);
        }

        public object Move(MAPIFolder DestFldr)
        {
            if (Folder == null) Save();
            var dest = (OutlookFolder)DestFldr;
            if (Folder == dest) return this;
            Folder.ItemList.Remove(this);
            Folder = dest;
            dest.ItemList.List.Add(this);
            dest.ItemList.RaiseAdd(this);
            return this;
        }

        /// <summary>Moves the item to Deleted Items; deleted there (or never saved), it is gone for good.</summary>
        public void Delete()
        {
            App.CloseInspectorsOf(this);
            var deleted = App.Namespace.DeletedItems;
            if (Folder != null && Folder != deleted) { Move(deleted); return; }
            App.Entries.Remove(EntryID);
            Folder?.ItemList.Remove(this);
            Folder = null;
        }

        public void Display(object Modal = null) => App.Display(this);

        internal OutlookItem Retype()
        {
            bool post = MessageClass.StartsWith("IPM.Post");
            if (post == this is OutlookPostItem) return this;
            OutlookItem copy = post ? new OutlookPostItem(App) : (OutlookItem)new OutlookMailItem(App);
            copy.EntryID = EntryID; copy.MessageClass = MessageClass; copy.subject = subject; copy.body = body;
            copy.UnRead = UnRead; copy.Categories = Categories; copy.Folder = Folder; copy.Target = Target;
            copy.Properties = Properties; copy.Accessor = Accessor; copy.AttachmentList = AttachmentList;
            AttachmentList.Owner = copy;
            App.Entries[EntryID] = copy;
            if (Folder != null) Folder.ItemList.List[Folder.ItemList.List.IndexOf(this)] = copy;
            return copy;
        }

        internal void OnChanged() => Changed?.Invoke();
        internal bool RaiseBeforeAttachmentAdd(Attachment attachment) { bool cancel = false; BeforeAttachmentAdd?.Invoke(attachment, ref cancel); return !cancel; }
        internal void RaiseAttachmentRemove(Attachment attachment) => AttachmentRemove?.Invoke(attachment);
    }

    public class OutlookPostItem : OutlookItem, PostItem
    {
        internal OutlookPostItem(OutlookApplication app) : base(app) { }
    }

    public class OutlookMailItem : OutlookItem, MailItem
    {
        internal OutlookMailItem(OutlookApplication app) : base(app) { RecipientList = new OutlookRecipients(this); }

        public OutlookRecipients RecipientList { get; }
        public Recipients Recipients => RecipientList;

        /// <summary>The To recipients' names, separated by "; "; set, it keeps the recipients still named and adds the others.</summary>
        public string To
        {
            get => string.Join("; ", RecipientList.List.Where(r => r.Type == (int)OlMailRecipientType.olTo).Select(r => r.Name));
            set
            {
                var names = (value ?? "").Split(';').Select(n => n.Trim()).Where(n => n != "").ToList();
                RecipientList.List.RemoveAll(r => r.Type == (int)OlMailRecipientType.olTo && !names.Contains(r.Name) && !names.Contains(r.Address));
                foreach (var n in names.Where(n => !RecipientList.List.Any(r => r.Name == n || r.Address == n))) RecipientList.List.Add(new OutlookRecipient(n));
                OnChanged();
            }
        }

        /// <summary>Raises Application.ItemSend; when not cancelled, the item goes to Sent Items and its inspector closes.</summary>
        public void Send()
        {
            // No recipients are checked here, whereas Outlook's Send fails when the item has no
            // recipient or one it cannot resolve.
            if (!App.RaiseItemSend(this)) return;
            Move(App.Namespace.SentItems);
            App.CloseInspectorsOf(this);
        }
    }

    public class OutlookRecipients : Recipients
    {
        readonly OutlookItem owner;
        internal readonly List<OutlookRecipient> List = new List<OutlookRecipient>();

        internal OutlookRecipients(OutlookItem owner) { this.owner = owner; }

        public int Count => List.Count;
        public Recipient this[object Index] => Index is string name ? List.First(r => r.Name == name) : List[Convert.ToInt32(Index) - 1];
        public Recipient Add(string Name) { var r = new OutlookRecipient(Name); List.Add(r); owner?.OnChanged(); return r; }
        public void Remove(int Index) { List.RemoveAt(Index - 1); owner?.OnChanged(); }
        public bool ResolveAll() => List.All(r => r.Resolve());
    }

    /// <summary>A recipient typed as "Full Name&lt;address&gt;" or "address"; it resolves when it has an address.</summary>
    public class OutlookRecipient : Recipient
    {
        internal OutlookRecipient(string text)
        {
            int lt = text.IndexOf('<');
            Address = (lt >= 0 ? text.Substring(lt + 1).TrimEnd('>', ' ') : text).Trim();
            Name = lt > 0 ? text.Substring(0, lt).Trim() : Address;
        }

        public string Name { get; }
        public string Address { get; }
        public int Type { get; set; } = (int)OlMailRecipientType.olTo;
        public bool Resolved { get; private set; }
        public AddressEntry AddressEntry => new OutlookAddressEntry(Name, Address);
        /// <summary>
        /// Resolving only tests for an "@" in the address, whereas Outlook resolves names against
        /// its address books.
        /// </summary>
        public bool Resolve() => Resolved = Address.Contains("@");
    }

    public class OutlookAddressEntry : AddressEntry
    {
        internal OutlookAddressEntry(string name, string address) { Name = name; Address = address; }

        public string Type => "SMTP";
        public string Address { get; }
        public string Name { get; }
        /// <summary>
        /// MAPIOBJECT is null in this stub, whereas Outlook returns the underlying MAPI object.
        /// </summary>
        public object MAPIOBJECT => null;
        public ExchangeUser GetExchangeUser() => null;
    }

    public class OutlookUserProperties : UserProperties
    {
        internal readonly List<OutlookUserProperty> List = new List<OutlookUserProperty>();

        public int Count => List.Count;
        public UserProperty this[object Index] => Index is string name ? List.FirstOrDefault(p => p.Name == name) : List[Convert.ToInt32(Index) - 1];

        /// <summary>
        /// AddToFolderFields and DisplayFormat are ignored here; in Outlook they add the property
        /// to the folder's fields and set how it is shown.
        /// </summary>
        public UserProperty Add(string Name, OlUserPropertyType Type, object AddToFolderFields = null, object DisplayFormat = null)
        {
            var property = new OutlookUserProperty(Name, Type);
            List.Add(property);
            return property;
        }

        public void Remove(int Index) => List.RemoveAt(Index - 1);
    }

    public class OutlookUserProperty : UserProperty
    {
        internal OutlookUserProperty(string name, OlUserPropertyType type) { Name = name; Type = type; }

        public string Name { get; }
        public OlUserPropertyType Type { get; }
        /// <summary>
        /// Every new property starts as an empty string whatever its type, while Outlook gives a
        /// default that fits the type, such as zero for a number.
        /// </summary>
        public object Value { get; set; } = "";
    }

    public class OutlookAttachments : Attachments
    {
        internal OutlookItem Owner;
        internal readonly List<OutlookAttachment> List = new List<OutlookAttachment>();

        internal OutlookAttachments(OutlookItem owner) { Owner = owner; }

        public int Count => List.Count;
        public Attachment this[object Index] => List[Convert.ToInt32(Index) - 1];

        /// <summary>Attaches a copy of the file at Source unless the item's BeforeAttachmentAdd cancels it (then null).</summary>
        public Attachment Add(object Source, object Type = null, object Position = null, object DisplayName = null)
        {
            // Source is taken only as a file path, and Type and Position are ignored, whereas
            // Outlook can also attach an Outlook item as an embedded item and places the
            // attachment by Position.
            var attachment = new OutlookAttachment(this, (string)Source, DisplayName as string);
            if (!Owner.RaiseBeforeAttachmentAdd(attachment)) return null;
            List.Add(attachment);
            Owner.OnChanged();
            return attachment;
        }

        public void Remove(int Index)
        {
            var attachment = List[Index - 1];
            List.RemoveAt(Index - 1);
            Owner.RaiseAttachmentRemove(attachment);
            Owner.OnChanged();
        }
    }

    /// <summary>An attachment by value: it holds the file's bytes; PathName is empty as for Outlook's own.</summary>
    public class OutlookAttachment : Attachment
    {
        readonly OutlookAttachments owner;
        readonly byte[] data;

        internal OutlookAttachment(OutlookAttachments owner, string path, string displayName)
        {
            this.owner = owner;
            data = File.ReadAllBytes(path);
            FileName = Path.GetFileName(path);
            DisplayName = displayName ?? FileName;
        }

        public string FileName { get; }
        public string DisplayName { get; }
        public int Index => owner.List.Contains(this) ? owner.List.IndexOf(this) + 1 : owner.List.Count + 1;
        public int Size => data.Length;
        public string PathName => "";
        public void SaveAsFile(string Path) => File.WriteAllBytes(Path, data);
        public void Delete() => owner.Remove(Index);

        public string GetTemporaryFilePath()
        {
            string folder = Path.Combine(Path.GetTempPath(), "OutlookStandIn", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            string path = Path.Combine(folder, FileName);
            SaveAsFile(path);
            return path;
        }
    }

    public class OutlookPropertyAccessor : PropertyAccessor
    {
        readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public void SetProperty(string SchemaName, object Value) => values[SchemaName] = Value;

        /// <summary>
        /// Only schema names set through SetProperty on this item are found, whereas Outlook also
        /// returns the item's own MAPI properties.
        /// </summary>
        public object GetProperty(string SchemaName)
        {
            if (values.TryGetValue(SchemaName, out object value)) return value;
            throw new COMException("The property \"" + SchemaName + "\" is unknown or cannot be found.");
        }
    }

    public class OutlookCategories : Categories
    {
        readonly List<OutlookCategory> list = new List<OutlookCategory>();

        public int Count => list.Count;
        public Category this[object Index] => Index is string name ? list.First(c => c.Name == name) : list[Convert.ToInt32(Index) - 1];

        public Category Add(string Name, object Color = null, object ShortcutKey = null)
        {
            var category = new OutlookCategory(Name) { Color = Color is OlCategoryColor c ? c : OlCategoryColor.olCategoryColorNone };
            list.Add(category);
            return category;
        }
    }

    public class OutlookCategory : Category
    {
        internal OutlookCategory(string name) { Name = name; }

        public string Name { get; }
        public OlCategoryColor Color { get; set; }
    }

    public class OutlookSelection : Selection
    {
        readonly List<object> items;

        internal OutlookSelection(List<object> items) { this.items = items; }

        public int Count => items.Count;
        public object this[object Index] => items[Convert.ToInt32(Index) - 1];
    }

    /// <summary>Outlook's address book dialog: a window where one recipient is typed.</summary>
    public class OutlookSelectNamesDialog : SelectNamesDialog
    {
        readonly OutlookRecipients recipients = new OutlookRecipients(null);

        public OlRecipientSelectors NumberOfRecipientSelectors { get; set; }
        public bool AllowMultipleSelection { get; set; }
        public Recipients Recipients => recipients;

        /// <summary>
        /// NumberOfRecipientSelectors and AllowMultipleSelection have no effect on this window,
        /// which takes a single typed name, whereas Outlook shows its address book with To, Cc and
        /// Bcc selectors.
        /// </summary>
        public bool Display()
        {
            using (var window = new SelectNamesWindow())
            {
                if (window.ShowDialog() != System.Windows.Forms.DialogResult.OK || window.NameBox.Text.Trim() == "") return false;
                recipients.Add(window.NameBox.Text.Trim());
                return true;
            }
        }
    }
}

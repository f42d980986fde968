// Stand-in for Microsoft.Office.Interop.Outlook: the interfaces, enums and event delegates the add-in and Add-in Express use.
namespace Microsoft.Office.Interop.Outlook
{
    /// <summary>
    /// Each enum here holds only a few of Outlook's members; the real OlDefaultFolders, OlItemType
    /// and the others list many more values, such as calendar and contacts folders or appointment
    /// and task items.
    /// </summary>
    public enum OlDefaultFolders { olFolderDeletedItems = 3, olFolderSentMail = 5, olFolderInbox = 6, olFolderDrafts = 16 }
    public enum OlItemType { olMailItem = 0, olPostItem = 6 }
    public enum OlMailRecipientType { olOriginator = 0, olTo = 1, olCC = 2, olBCC = 3 }
    public enum OlRecipientSelectors { olShowNone = 0, olShowTo = 1 }
    public enum OlUserPropertyType { olText = 1 }
    public enum OlCategoryColor { olCategoryColorNone = 0, olCategoryColorBlue = 8 }
    public enum OlCategoryShortcutKey { olCategoryShortcutKeyNone = 0 }

    public delegate void ApplicationEvents_11_ItemSendEventHandler(object Item, ref bool Cancel);
    public delegate void ApplicationEvents_11_QuitEventHandler();
    public delegate void InspectorsEvents_NewInspectorEventHandler(Inspector Inspector);
    public delegate void ExplorerEvents_10_SelectionChangeEventHandler();
    public delegate void ExplorerEvents_10_FolderSwitchEventHandler();
    public delegate void ExplorerEvents_10_CloseEventHandler();
    public delegate void InspectorEvents_10_ActivateEventHandler();
    public delegate void InspectorEvents_10_CloseEventHandler();
    public delegate void ItemEvents_10_WriteEventHandler(ref bool Cancel);
    public delegate void ItemEvents_10_BeforeAttachmentAddEventHandler(Attachment Attachment, ref bool Cancel);
    public delegate void ItemEvents_10_AttachmentRemoveEventHandler(Attachment Attachment);
    public delegate void ItemsEvents_ItemAddEventHandler(object Item);
    public delegate void ItemsEvents_ItemChangeEventHandler(object Item);
    public delegate void ItemsEvents_ItemRemoveEventHandler();

    public interface _Application
    {
        NameSpace Session { get; }
        string Version { get; }
        Explorer ActiveExplorer();
        Inspector ActiveInspector();
        object CreateItem(OlItemType ItemType);
    }

    public interface Application : _Application
    {
        event ApplicationEvents_11_ItemSendEventHandler ItemSend;
        event ApplicationEvents_11_QuitEventHandler Quit;
        /// <summary>
        /// Outlook raises NewInspector on the Inspectors collection, not on Application; this stub
        /// declares it on Application itself.
        /// </summary>
        event InspectorsEvents_NewInspectorEventHandler NewInspector;
    }

    public interface NameSpace
    {
        Store DefaultStore { get; }
        Categories Categories { get; }
        object GetItemFromID(string EntryIDItem, object EntryIDStore = null);
        MAPIFolder GetDefaultFolder(OlDefaultFolders FolderType);
        SelectNamesDialog GetSelectNamesDialog();
    }

    public interface Store
    {
        string StoreID { get; }
        MAPIFolder GetRootFolder();
    }

    public interface MAPIFolder
    {
        string Name { get; }
        string EntryID { get; }
        string StoreID { get; }
        Folders Folders { get; }
        Items Items { get; }
    }

    public interface Folders
    {
        int Count { get; }
        MAPIFolder this[object Index] { get; }
        MAPIFolder Add(string Name, object Type = null);
    }

    public interface Items
    {
        int Count { get; }
        object this[object Index] { get; }
        object Add(object Type = null);
        event ItemsEvents_ItemAddEventHandler ItemAdd;
        event ItemsEvents_ItemChangeEventHandler ItemChange;
        event ItemsEvents_ItemRemoveEventHandler ItemRemove;
    }

    public interface ItemEvents_10_Event
    {
        event ItemEvents_10_WriteEventHandler Write;
        event ItemEvents_10_BeforeAttachmentAddEventHandler BeforeAttachmentAdd;
        event ItemEvents_10_AttachmentRemoveEventHandler AttachmentRemove;
    }

    public interface PostItem : ItemEvents_10_Event
    {
        string EntryID { get; }
        string MessageClass { get; set; }
        string Subject { get; set; }
        string Body { get; set; }
        bool UnRead { get; set; }
        string Categories { get; set; }
        UserProperties UserProperties { get; }
        Attachments Attachments { get; }
        PropertyAccessor PropertyAccessor { get; }
        void Save();
        object Move(MAPIFolder DestFldr);
        void Delete();
        void Display(object Modal = null);
    }

    public interface MailItem : ItemEvents_10_Event
    {
        string EntryID { get; }
        string MessageClass { get; set; }
        string Subject { get; set; }
        string Body { get; set; }
        bool UnRead { get; set; }
        string Categories { get; set; }
        UserProperties UserProperties { get; }
        Attachments Attachments { get; }
        PropertyAccessor PropertyAccessor { get; }
        void Save();
        object Move(MAPIFolder DestFldr);
        void Delete();
        void Display(object Modal = null);
        string To { get; set; }
        Recipients Recipients { get; }
        void Send();
    }

    public interface Recipients
    {
        int Count { get; }
        Recipient this[object Index] { get; }
        Recipient Add(string Name);
        void Remove(int Index);
        bool ResolveAll();
    }

    public interface Recipient
    {
        string Name { get; }
        string Address { get; }
        int Type { get; set; }
        bool Resolved { get; }
        AddressEntry AddressEntry { get; }
        bool Resolve();
    }

    public interface AddressEntry
    {
        string Type { get; }
        string Address { get; }
        string Name { get; }
        object MAPIOBJECT { get; }
        ExchangeUser GetExchangeUser();
    }

    public interface ExchangeUser
    {
        string PrimarySmtpAddress { get; }
    }

    public interface UserProperties
    {
        int Count { get; }
        UserProperty this[object Index] { get; }
        UserProperty Add(string Name, OlUserPropertyType Type, object AddToFolderFields = null, object DisplayFormat = null);
        void Remove(int Index);
    }

    public interface UserProperty
    {
        string Name { get; }
        OlUserPropertyType Type { get; }
        object Value { get; set; }
    }

    public interface Attachments
    {
        int Count { get; }
        Attachment this[object Index] { get; }
        Attachment Add(object Source, object Type = null, object Position = null, object DisplayName = null);
        void Remove(int Index);
    }

    public interface Attachment
    {
        string FileName { get; }
        string DisplayName { get; }
        int Index { get; }
        int Size { get; }
        string PathName { get; }
        void SaveAsFile(string Path);
        string GetTemporaryFilePath();
        void Delete();
    }

    public interface PropertyAccessor
    {
        void SetProperty(string SchemaName, object Value);
        object GetProperty(string SchemaName);
    }

    public interface Categories
    {
        int Count { get; }
        Category this[object Index] { get; }
        Category Add(string Name, object Color = null, object ShortcutKey = null);
    }

    public interface Category
    {
        string Name { get; }
        OlCategoryColor Color { get; set; }
    }

    /// <summary>The add-in only declares variables of this type.</summary>
    public interface Accounts { }

    /// <summary>The add-in only declares variables of this type.</summary>
    public interface Account { }

    public interface _Explorer
    {
        Selection Selection { get; }
        int Height { get; }
        Microsoft.Office.Core.CommandBars CommandBars { get; }
        object ActiveInlineResponseWordEditor { get; }
        MAPIFolder CurrentFolder { get; set; }
    }

    public interface Explorer : _Explorer
    {
        event ExplorerEvents_10_SelectionChangeEventHandler SelectionChange;
        event ExplorerEvents_10_FolderSwitchEventHandler FolderSwitch;
        event ExplorerEvents_10_CloseEventHandler Close;
    }

    public interface _Inspector
    {
        object CurrentItem { get; }
        int Height { get; }
        object WordEditor { get; }
    }

    public interface Inspector : _Inspector
    {
        event InspectorEvents_10_ActivateEventHandler Activate;
        event InspectorEvents_10_CloseEventHandler Close;
    }

    public interface Selection
    {
        int Count { get; }
        object this[object Index] { get; }
    }

    public interface SelectNamesDialog
    {
        OlRecipientSelectors NumberOfRecipientSelectors { get; set; }
        bool AllowMultipleSelection { get; set; }
        Recipients Recipients { get; }
        bool Display();
    }
}

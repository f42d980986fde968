using AddinExpress.MSO;
using AddinExpress.OL;
using Microsoft.Office.Interop.Outlook;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;

namespace DallaZa
{
    public static class OutlookUtils
    {
        /// <summary>
        /// Read from AddinModule.CurrentInstance on every access, so each member that goes through
        /// it needs that instance to exist; the Session objects taken from it are released by the
        /// calling methods.
        /// </summary>
        public static _Application OutlookApp
        {
            get
            {
                return AddinModule.CurrentInstance.OutlookApp;
            }
        }

        /// <summary>
        /// Searches one level of a Folders collection for a folder whose Name equals name exactly
        /// (case-sensitive), returning it or null. The matching folder is handed to the caller
        /// unreleased and the caller must release it; every other folder visited is released. A
        /// null collection, no match, or failures on every folder all give null.
        /// </summary>
        public static MAPIFolder GetFolderWithName(Folders folders, string name)
        {
            if (folders == null) return null;
            int count = folders.Count;
            // Outlook collections are 1-based, so the loop runs from 1 to Count inclusive; Count
            // is read once before the loop.
            for (int i = 1; i <= count; i++)
            {
                bool releaseFolder = true;
                MAPIFolder fld = null;
                try
                {
                    fld = folders[i];
                    if (fld == null) continue;
                    if (fld.Name == name)
                    {
                        // Clearing this flag keeps the finally block from releasing the folder
                        // that is about to be returned.
                        releaseFolder = false;
                        return fld;
                    }
                }
                catch (System.Exception ex)
                {
                    // A folder that cannot be read is logged and skipped, and the search continues
                    // with the next index.
                    AddinManager.Log.AddException("OutlookUtils.GetFolderWithName", ex);

                }
                finally
                {
                    // The finally block also runs on continue and return, so every non-matching
                    // folder is released on each path.
                    if (fld != null && releaseFolder) Marshal.ReleaseComObject(fld);
                    fld = null;
                }
            }
            return null;
        }


        /// <summary>
        /// Returns the add-in's folder in the default store, caller-owned, or null. It first tries
        /// the EntryID cached in AddinSettings, then a root-level folder named
        /// strings.EvtenixFolderName, and creates that folder when none exists. Whichever folder is
        /// found, its EntryID is written back to the cache so the next call can open it directly.
        /// </summary>
        public static MAPIFolder GetEvtenixFolder()
        {
            NameSpace mapi = null;
            Store store = null;
            MAPIFolder rootFolder = null;
            Folders rootSubfolders = null;
            MAPIFolder evtenixFolder = null;
            try
            {
                mapi = OutlookApp.Session;
                if (mapi == null) return null;
                store = mapi.DefaultStore;
                if (store == null) return null;

                // With a cached EntryID the folder is opened directly; passing the default store's
                // StoreID limits the lookup to that store.
                if (!string.IsNullOrEmpty(AddinSettings.EvtenixFolderEntryID))
                {
                    try
                    {
                        evtenixFolder = mapi.GetItemFromID(AddinSettings.EvtenixFolderEntryID, store.StoreID) as MAPIFolder;
                    }
                    catch (System.Exception)
                    {
                        // A stale or invalid cached EntryID makes GetItemFromID throw; that is
                        // swallowed here so the name search below runs instead.
                        evtenixFolder = null;
                    }
                }
                if (evtenixFolder == null)
                {
                    rootFolder = store.GetRootFolder();
                    if (rootFolder == null) return null;
                    rootSubfolders = rootFolder.Folders;

                    if (rootSubfolders == null) return null;
                    // Only the immediate children of the store's root folder are searched, not
                    // deeper levels.
                    evtenixFolder = GetFolderWithName(rootSubfolders, strings.EvtenixFolderName);
                    if (evtenixFolder == null)
                        evtenixFolder = rootSubfolders.Add(strings.EvtenixFolderName, OlDefaultFolders.olFolderInbox);
                }
                if (evtenixFolder == null) return null;
                // Overwrites the cache even when the folder came from the cache, keeping the
                // setting in step with the folder actually used.
                AddinSettings.EvtenixFolderEntryID = evtenixFolder.EntryID;
                return evtenixFolder;
            }
            catch (System.Exception ex)
            {
                AddinManager.Log.AddException("OutlookUtils.GetEvtenixFolder", ex);

            }
            finally
            {
                // Only the helper objects are released here; evtenixFolder is not, because it is
                // the return value.
                if (mapi != null) Marshal.ReleaseComObject(mapi);
                mapi = null;

                if (store != null) Marshal.ReleaseComObject(store);
                store = null;

                if (rootFolder != null) Marshal.ReleaseComObject(rootFolder);
                rootFolder = null;

                if (rootSubfolders != null) Marshal.ReleaseComObject(rootSubfolders);
                rootSubfolders = null;
            }
            return null;
        }

        public static void TryChangeFolderView(MAPIFolder folder)
        {
        }

        /// <summary>
        /// Returns the SMTP address for an address entry. Entries whose Type is not "EX" already
        /// carry a usable address in Address; "EX" entries are resolved through MAPIFunctions.
        /// addressEntry must not be null: the Type check runs before the try block, so a null
        /// throws to the caller. Failures inside the try are logged and yield string.Empty.
        /// </summary>
        public static string GetSMTPFromAddressEntry(AddressEntry addressEntry)
        {
            if (addressEntry.Type != "EX") return addressEntry.Address;

            object entryData = null;
            try
            {
                // Host major version 14 or later takes the object-model route; older hosts read
                // the property straight from the underlying MAPI object below.
                if (AddinModule.CurrentInstance.HostMajorVersion >= 14)
                {
                    return MAPIFunctions.GetSMTPAddressViaOutlookObjectModel(addressEntry);
                }

                // The raw MAPIOBJECT is kept in entryData so the finally block can release it
                // after the property is read.
                entryData = addressEntry.MAPIOBJECT;
                return MAPIFunctions.GetMAPIProp(entryData, 0x39FE001E);
            }
            catch (System.Exception ex)
            {
                AddinManager.Log.AddException("OutlookUtils.GetSMTPFromAddressEntry", ex);
            }
            finally
            {
                if (entryData != null) Marshal.ReleaseComObject(entryData);
                entryData = null;
            }
            return string.Empty;
        }

        /// <summary>
        /// Wraps GetSMTPFromAddressEntry for a recipient and releases the AddressEntry it fetches.
        /// Unlike that method, its own failures (for example a null recipient) return null rather
        /// than an empty string, so callers can get either value for "no address".
        /// </summary>
        public static string GetSMTPAddressFromRecipient(Recipient recipient)
        {
            AddressEntry addressEntry = null;
            try
            {
                addressEntry = recipient.AddressEntry;
                return GetSMTPFromAddressEntry(addressEntry);
            }
            catch (System.Exception ex)
            {
                AddinManager.Log.AddException("OutlookUtils.GetSMTPAddressFromRecipient ex : ", ex);
            }
            finally
            {
                if (addressEntry != null) Marshal.ReleaseComObject(addressEntry);
                addressEntry = null;
            }
            return null;
        }

        /// <summary>
        /// Returns the value of the first user property whose trimmed name equals the trimmed
        /// propertyName, compared case-sensitively, as a string. A null item, an item without
        /// UserProperties, no match, or any failure all return string.Empty. Each property is
        /// released after it is checked, and the collection is released at the end.
        /// </summary>
        public static string GetUserProperty(object item, string propertyName)
        {
            string result = string.Empty;
            if (item == null) return result;

            UserProperties userProperties = null;

            try
            {                
                // Read late-bound so that any Outlook item type with a UserProperties member can
                // be passed as a plain object.
                userProperties = item.GetType().InvokeMember("UserProperties",
                    BindingFlags.GetProperty,
                     null, item, new object[0]) as UserProperties;
                
                if (userProperties == null) return result;

                int count = userProperties.Count;

                if (count > 0)
                {
                    UserProperty up = null;
                    for (int i = 1; i <= count; i++)
                    {
                        up = null;
                        try
                        {
                            up = userProperties[i];
                            if (string.Compare(up.Name.Trim(), propertyName.Trim()) == 0)
                            {
                                // A property whose Value is null throws on ToString; the inner
                                // catch logs it and the search moves on to the next property, so
                                // that name reads as not found.
                                result = up.Value.ToString();
                                break;
                            }
                        }
                        catch (System.Exception ex1)
                        {
                            AddinManager.Log.AddException("OutlookUtils.GetUserPropertyValueByName loop ex : ", ex1);
                        }
                        finally
                        {
                            if (up != null) Marshal.ReleaseComObject(up);
                            up = null;
                        }


                    }
                }
            }
            catch (System.Exception ex)
            {
                AddinManager.Log.AddException("OutlookUtils.GetUserPropertyValueByName ex : ", ex);
            }
            finally
            {
                if (userProperties != null) Marshal.ReleaseComObject(userProperties);
                userProperties = null;
            }

            return result;
        }

        public static void AddUserProperty(object item, string propertyName, string value)
        {
            AddUserProperty(item, propertyName, value, false, false);
        }
        public static void AddUserProperty(object item, string propertyName, string value, bool visibleInFolder)
        {
            AddUserProperty(item, propertyName, value, visibleInFolder, false);
        }

        /// <summary>
        /// Writes a text user property with the given name and value. The other two overloads pass
        /// false for visibleInFolder and save. Any existing property of the same name is deleted
        /// first, which may save the item even when save is false. The item itself is saved only
        /// when save is true; otherwise the caller must save it for the value to persist.
        /// </summary>
        public static void AddUserProperty(object item, string propertyName, string value, bool visibleInFolder, bool save)
        {
            if (item == null) return;
            // Deleting first keeps the name to a single property; Add with a name that already
            // exists would not simply replace the old value.
            DeleteUserProperty(item, propertyName);
            UserProperties userProperties = null;
            UserProperty userProperty = null;
            try
            {
                userProperties = item.GetType().InvokeMember("UserProperties", BindingFlags.GetProperty,
                     null, item, new object[0]) as UserProperties;

                if (userProperties == null) return;


                // Both the property type and its display format are olText, so every value is
                // stored as a string; numbers such as a status are written as their decimal text.
                userProperty = userProperties.Add(propertyName, OlUserPropertyType.olText, visibleInFolder, OlUserPropertyType.olText);
                if (userProperty != null)
                {
                    userProperty.Value = value;
                    if (save)
                        item.GetType().InvokeMember("Save", BindingFlags.InvokeMethod, null, item, new object[0]);
                }

            }
            catch (System.Exception ex)
            {
                AddinManager.Log.AddException("OutlookUtils.AddStringUserPropertyToItem ex : ", ex);
            }
            finally
            {
                if (userProperties != null) Marshal.ReleaseComObject(userProperties);
                userProperties = null;
                if (userProperty != null) Marshal.ReleaseComObject(userProperty);
                userProperty = null;
            }
        }

        /// <summary>
        /// Removes the first user property whose trimmed name matches propertyName (case-sensitive)
        /// and saves the item, but only when a match was found. A null item, unreadable
        /// UserProperties, or no match leave the item untouched and unsaved.
        /// </summary>
        public static void DeleteUserProperty(object item, string propertyName)
        {
            if (item == null) return;
            UserProperties userProperties = null;
            try
            {
                try
                {
                    // Failure to read UserProperties is swallowed, leaving the collection null so
                    // the method returns quietly below.
                    userProperties = item.GetType().InvokeMember("UserProperties",
                     BindingFlags.GetProperty,
                      null, item, new object[0]) as UserProperties;
                }
                catch (System.Exception)
                {


                }

                if (userProperties == null) return;

                int count = userProperties.Count;
                int found = 0;
                UserProperty userProperty = null;

                for (int i = 1; i <= count; i++)
                {
                    userProperty = null;
                    try
                    {
                        userProperty = userProperties[i];
                        if (string.Compare(userProperty.Name.Trim(), propertyName.Trim()) == 0)
                        {
                            // The 1-based index is kept instead of the object, because Remove
                            // takes an index and the object is released in the finally block.
                            found = i;
                            break;
                        }
                    }
                    catch (System.Exception ex1)
                    {
                        AddinManager.Log.AddException("OutlookUtils.DeleteUserProperty loop ex : ", ex1);
                    }
                    finally
                    {
                        if (userProperty != null) Marshal.ReleaseComObject(userProperty);
                        userProperty = null;
                    }

                }

                // Because indexes start at 1, zero can only mean that nothing matched.
                if (found != 0)
                {
                    userProperties.Remove(found);
                    item.GetType().InvokeMember("Save", BindingFlags.InvokeMethod, null, item, new object[0]);
                }
            }
            catch (System.Exception ex)
            {
                AddinManager.Log.AddException("OutlookUtils.DeleteUserProperty ex : ", ex);
            }
            finally
            {
                if (userProperties != null) Marshal.ReleaseComObject(userProperties);
                userProperties = null;

            }
        }

        /// <summary>
        /// Returns the item the user is working with: the inspector's CurrentItem when an inspector
        /// is given, otherwise the first item of the explorer's selection, or null if nothing is
        /// selected or both arguments are null. The returned item is not released here; the caller
        /// owns it.
        /// </summary>
        public static object GetCurrentItem(Explorer explorer, Inspector inspector)
        {
            if (inspector == null && explorer == null) return null;
            Selection selectedItems = null;
            try
            {
                if (inspector != null)
                {
                    // The inspector takes precedence, so an open item wins over whatever is
                    // selected in the explorer.
                    return inspector.CurrentItem;
                }

                selectedItems = explorer.Selection;
                if (selectedItems.Count == 0) return null;

                // With several items selected, only the first (index 1) is used.
                return selectedItems[1];
            }
            catch (System.Exception ex)
            {
                AddinManager.Log.AddException("OutlookUtils.GetCurrentItem ex : ", ex);
            }
            finally
            {
                if (selectedItems != null) Marshal.ReleaseComObject(selectedItems);
                selectedItems = null;
            }
            return null;
        }
        
        /// <summary>
        /// Reads the status of the current item found by GetCurrentItem. Only mail and post items
        /// can carry a status; every other case, including a missing, empty or non-numeric
        /// property, gives MailItemStatus.None. The item fetched here is released before returning.
        /// </summary>
        public static MailItemStatus GetCurrentItemStatus(Explorer explorer, Inspector inspector)
        {
            if (inspector == null && explorer == null) return MailItemStatus.None;

            object item = null;
            try
            {
                item = GetCurrentItem(explorer, inspector);

                if (item == null) return MailItemStatus.None;

                if (!(item is MailItem) && !(item is PostItem))
                    return MailItemStatus.None;



                string status = GetUserProperty(item, "Evtenix-status");
                if (status == null) return MailItemStatus.None;
                if (string.IsNullOrEmpty(status)) return MailItemStatus.None;

                // The stored text is parsed as an integer and cast, so "3" becomes
                // (MailItemStatus)3. A number with no named enum member is still cast without
                // error, while non-numeric text throws and ends up as None.
                return (MailItemStatus)Convert.ToInt32(status);
            }
            catch (System.Exception ex)
            {
                AddinManager.Log.AddException("OutlookUtils.GetCurrentItemStatus ex : ", ex);
            }
            finally
            {
                if (item != null) Marshal.ReleaseComObject(item);
                item = null;
            }
            return MailItemStatus.None;
        }

        /// <summary>
        /// Same rules as GetCurrentItemStatus, but for an item the caller supplies and still owns;
        /// nothing is released here.
        /// </summary>
        public static MailItemStatus GetItemStatus(object item)
        {
            try
            {
                if (item == null) return MailItemStatus.None;

                if (!(item is MailItem) && !(item is PostItem))
                    return MailItemStatus.None;

                string status = GetUserProperty(item, "Evtenix-status");
                if (status == null) return MailItemStatus.None;
                if (string.IsNullOrEmpty(status)) return MailItemStatus.None;

                return (MailItemStatus)Convert.ToInt32(status);
            }
            catch (System.Exception ex)
            {
                AddinManager.Log.AddException("OutlookUtils.GetItemStatus ex : ", ex);
            }
            return MailItemStatus.None;
        }

        /// <summary>
        /// Deletes the files listed in the item's "Evtenix-attachments" user property, which holds
        /// a JSON list of AttachmentWrapper. Nothing happens when the item is null or the property
        /// is empty. Exceptions from parsing or deleting are not caught here and go to the caller.
        /// </summary>
        static void deleteTempAttachments(object item)
        {
            if (item == null) return;

            string jsonAttachments = GetUserProperty(item, "Evtenix-attachments");
            if (jsonAttachments == null) return;
            if (string.IsNullOrEmpty(jsonAttachments)) return;

            List<AttachmentWrapper> wrappers = JsonConvert.DeserializeObject<List<AttachmentWrapper>>(jsonAttachments);
            foreach (AttachmentWrapper wrapper in wrappers)
            {
                // A file is removed only if it still exists and its path contains
                // Utils.TempFolderPath, so listed paths outside the temp folder are left alone.
                if (File.Exists(wrapper.FilePath) && wrapper.FilePath.Contains(Utils.TempFolderPath))
                {
                    Utils.RemoveFiles(wrapper.FilePath);
                }
            }

        }

        /// <summary>
        /// Opens the item by entryID, stores status as integer text in "Evtenix-status", sets the
        /// matching icon, and saves. For the finished statuses Filed, Served, Shared, LargeShared
        /// and ConsentDone it then removes the temp attachment files, saves a copy made by
        /// CopyAsRead, and deletes the original. An empty entryID does nothing, and failures are
        /// logged.
        /// </summary>
        public static void SetItemStatus(string entryID, MailItemStatus status)
        {
            if (string.IsNullOrEmpty(entryID))
                return;

            NameSpace mapi = null;
            object item = null;
            object copyItem = null;
            try
            {
                mapi = OutlookApp.Session;

                if (mapi == null) return;

                item = mapi.GetItemFromID(entryID);

                if (item == null) return;

                // This overload does not save; the Save call below persists both the property and
                // the icon in one step.
                AddUserProperty(item, "Evtenix-status", Convert.ToInt32(status).ToString());
                
                SetIcon(item, Utils.GetIconForStatus(status));

                item.GetType().InvokeMember("Save", BindingFlags.InvokeMethod, null, item, new object[0]);

                if (status == MailItemStatus.Filed || status == MailItemStatus.Served ||
                    status == MailItemStatus.Shared || status == MailItemStatus.LargeShared ||
                    status == MailItemStatus.ConsentDone)
                {
                    deleteTempAttachments(item);

                    // The status was written before copying, and CopyAsRead copies user
                    // properties, so the copy carries the new status too.
                    copyItem = CopyAsRead(item);
                    // If no copy could be made, the method stops here and the original item is
                    // kept rather than deleted.
                    if (copyItem == null) return;


                    SetIcon(copyItem, Utils.GetIconForStatus(status));
                    copyItem.GetType().InvokeMember("Save", BindingFlags.InvokeMethod, null, copyItem, new object[0]);

                    try
                    {
                        // The "Evtenix-deleted" marker is saved on the original before Delete;
                        // because it is added after the copy was made, the copy does not carry it.
                        AddUserProperty(item, "Evtenix-deleted", "true", false, true);
                        item.GetType().InvokeMember("Delete", BindingFlags.InvokeMethod, null, item, new object[0]);
                    }
                    catch (System.Exception ex)
                    {
                        // A failed delete is logged on its own, leaving both the copy and the
                        // original in place.
                        AddinManager.Log.AddException("OutlookUtils.SetItemStatus delete original", ex);
                    }
                }
            }
            catch (System.Exception ex)
            {
                AddinManager.Log.AddException("OutlookUtils.GetItemStatus ex : ", ex);
            }
            finally
            {
                if (mapi != null) Marshal.ReleaseComObject(mapi);
                mapi = null;
                if (item != null) Marshal.ReleaseComObject(item);
                item = null;

                if (copyItem != null) Marshal.ReleaseComObject(copyItem);
                copyItem = null;
            }
        }
        
        /// <summary>
        /// Stores resultID in the item's "Evtenix-result-id" user property and saves. An empty
        /// entryID returns at once; failures are logged.
        /// </summary>
        public static void SetResultID(string entryID, string resultID)
        {            
            if (string.IsNullOrEmpty(entryID))
                return;

            NameSpace mapi = null;
            object item = null;
            try
            {
                mapi = OutlookApp.Session;

                if (mapi == null) return;

                item = mapi.GetItemFromID(entryID);

                if (item == null) return;



                AddUserProperty(item, "Evtenix-result-id", resultID);

                item.GetType().InvokeMember("Save", BindingFlags.InvokeMethod, null, item, new object[0]);
            }
            catch (System.Exception ex)
            {
                AddinManager.Log.AddException("OutlookUtils.GetItemStatus ex : ", ex);
            }
            finally
            {
                if (mapi != null) Marshal.ReleaseComObject(mapi);
                mapi = null;
                if (item != null) Marshal.ReleaseComObject(item);
                item = null;
            }
        }

        /// <summary>
        /// Clears the processed state of the item with the given entryID: it deletes
        /// "Evtenix-processed", removes the processed category, rolls an in-progress status back to
        /// the request status it came from, refreshes the icon and saves.
        /// </summary>
        public static void RemoveProcessedState(string entryID)
        {
            if (string.IsNullOrEmpty(entryID))
                return;

            NameSpace mapi = null;
            object item = null;
            try
            {
                mapi = OutlookApp.Session;

                if (mapi == null) return;

                item = mapi.GetItemFromID(entryID);

                if (item == null) return;

                DeleteUserProperty(item, "Evtenix-processed");

                RemoveProcessedCategory(item);

                // GetItemStatus returns None for anything other than a mail or post item, and that
                // None is what gets written back below.
                MailItemStatus itemStatus = GetItemStatus(item);

                // Each "-ing" status maps to its request status, for example Filling to File and
                // ConsentInProgress to Consent; any other status is written back unchanged.
                if (itemStatus == MailItemStatus.Filling)
                    itemStatus = MailItemStatus.File;
                else if (itemStatus == MailItemStatus.Sharing)
                    itemStatus = MailItemStatus.Share;
                else if (itemStatus == MailItemStatus.LargeSharing)
                    itemStatus = MailItemStatus.LargeShare;
                else if (itemStatus == MailItemStatus.Serving)
                    itemStatus = MailItemStatus.Serve;
                else if (itemStatus == MailItemStatus.ConsentInProgress)
                    itemStatus = MailItemStatus.Consent;

                AddUserProperty(item, "Evtenix-status", Convert.ToInt32(itemStatus).ToString());

                SetIcon(item, Utils.GetIconForStatus(itemStatus));

                item.GetType().InvokeMember("Save", BindingFlags.InvokeMethod, null, item, new object[0]);
            }
            catch (System.Exception ex)
            {
                AddinManager.Log.AddException("OutlookUtils.RemoveProcessedState ex : ", ex);
            }
            finally
            {
                if (mapi != null) Marshal.ReleaseComObject(mapi);
                mapi = null;
                if (item != null) Marshal.ReleaseComObject(item);
                item = null;
            }
        }

        /// <summary>
        /// Any non-empty value in "Evtenix-processed" counts as processed; a null item, no property
        /// or an empty value gives false.
        /// </summary>
        public static bool IsAlreadyProcessed(object item)
        {
            try
            {
                if (item == null) return false;

                string processed = GetUserProperty(item, "Evtenix-processed");
                if (processed == null || string.IsNullOrEmpty(processed)) return false;

                return true;
            }
            catch (System.Exception ex)
            {
                AddinManager.Log.AddException("OutlookUtils.IsAlreadyProcessed ex : ", ex);
            }
            return false;
        }

        /// <summary>
        /// Gives keyboard focus to the child window of the active inspector whose class name is
        /// "_WwG". All exceptions are swallowed without logging, so the call never fails visibly.
        /// </summary>
        public static void FocusWordEditor()
        {
            Inspector inspector = null;
            try
            {
                inspector = OutlookApp.ActiveInspector();
                // The callback returns true for the matching window after focusing it, and false
                // for every other window.
                WinAPI.EnumWindowsEx(AddinModule.CurrentInstance.GetOutlookWindowHandle(inspector), true, e =>
                {
                    if (e.ClassName == "_WwG")
                    {
                        WinAPI.SetFocus(e.Handle);
                        return true;
                    }
                    return false;
                });
            }
            catch (System.Exception)
            {

            }
            finally
            {
                if (inspector != null) Marshal.ReleaseComObject(inspector);
                inspector = null;
            }
        }

        /// <summary>
        /// Inserts text before the current selection of the Word editor and moves the caret to just
        /// after the inserted text, then focuses the editor window. The Word objects are reached
        /// late-bound, so wordEditor is passed as a plain object. A null editor or empty text does
        /// nothing.
        /// </summary>
        public static void InsertText(object wordEditor, string text)
        {
            if (wordEditor == null) return;
            if (string.IsNullOrEmpty(text)) return;
            object wordApp = null;
            object selection = null;
            object range = null;
            try
            {
                wordApp = wordEditor.GetType().InvokeMember("Application", BindingFlags.GetProperty, null, wordEditor, null);

                if (wordApp == null) return;

                selection = wordApp.GetType().InvokeMember("Selection", BindingFlags.GetProperty, null, wordApp, null);

                if (selection == null) return;

                // Word's InsertBefore extends the selection so that it covers the new text; the
                // End read next is therefore the position right after the insertion.
                selection.GetType().InvokeMember("InsertBefore", BindingFlags.InvokeMethod, null, selection, new object[] { text });

                // Example: with the caret at 10 and text "abc", the selection becomes 10 to 13, so
                // posEnd is 13.
                int posEnd = (int)selection.GetType().InvokeMember("End", BindingFlags.GetProperty, null, selection, null);


                // A range from posEnd to posEnd is empty, so selecting it places the caret at that
                // position without highlighting any text.
                range = wordEditor.GetType().InvokeMember("Range", BindingFlags.InvokeMethod, null, wordEditor, new object[] { posEnd, posEnd });
                range.GetType().InvokeMember("Select", BindingFlags.InvokeMethod, null, range, null);

                FocusWordEditor();
            }
            catch (System.Exception ex)
            {
                AddinManager.Log.AddException("OutlookUtils.InsertText", ex);
            }
            finally
            {
                if (wordApp != null) Marshal.ReleaseComObject(wordApp);
                wordApp = null;
                if (selection != null) Marshal.ReleaseComObject(selection);
                selection = null;
                if (range != null) Marshal.ReleaseComObject(range);
                range = null;
            }
        }

        /// <summary>
        /// Removes every recipient from the collection. An exception stops the loop, leaving any
        /// recipients not yet removed, and is logged.
        /// </summary>
        public static void RemoveAllRecipients(Recipients recipients)
        {
            try
            {
                if (recipients == null) return;
                // The loop runs from Count down to 1 because removing an entry shifts later ones
                // down; with 3 recipients it removes 3, 2, then 1, whereas counting upward would
                // skip entries.
                for (int i = recipients.Count; i >= 1; i--)
                {
                    recipients.Remove(i);
                }
            }
            catch (System.Exception ex)
            {
                AddinManager.Log.AddException("OutlookUtils.RemoveAllRecipients in loop ex : ", ex);
            }
        }

        /// <summary>
        /// Adds a To recipient and tries to resolve it against the address book. The released
        /// Recipient is not returned; failures, including a null recipients collection, are logged.
        /// </summary>
        public static void AddRecipient(Recipients recipients, string email, string fullName)
        {
            Recipient addedRecipient = null;
            try
            {
                string newName = string.Empty;
                // With both values the name is fullName followed by the email in angle brackets
                // with no space, for example "Ann Lee<E>" for email E; with only one value that
                // value is used alone.
                if (!string.IsNullOrEmpty(fullName))
                {
                    if (string.IsNullOrEmpty(email))
                    {
                        newName = fullName;
                    }
                    else
                    {
                        newName = fullName + "<" + email + ">";
                    }
                }
                else
                {
                    newName = email;
                }

                addedRecipient = recipients.Add(newName);

                if (addedRecipient == null) return;
                addedRecipient.Type = (int)OlMailRecipientType.olTo;

                // The boolean result of Resolve is not checked, so an unresolved recipient stays
                // in the collection.
                addedRecipient.Resolve();

            }
            catch (System.Exception ex)
            {
                AddinManager.Log.AddException("OutlookUtils.AddRecipient in loop ex : ", ex);
            }
            finally
            {
                if (addedRecipient != null) Marshal.ReleaseComObject(addedRecipient);
                addedRecipient = null;
            }

        }

        /// <summary>
        /// Wraps the item's recipients together with the pin map stored as JSON in the item's
        /// "Evtenix-pins" user property. Unreadable recipients or an item without recipients give
        /// null, as does any failure; an unreadable pin map just means null pins are passed on.
        /// </summary>
        public static List<RecipientWrapper> GetAllRecipients(object item)
        {

            Recipients recipients = null;
            try
            {
                try
                {
                    // A failure here is swallowed and leaves recipients null, which the overload
                    // turns into a null result.
                    recipients = item.GetType().InvokeMember("Recipients",
                     BindingFlags.GetProperty,
                      null, item, new object[0]) as Recipients;
                }
                catch (System.Exception)
                {

                }

                string pins = GetUserProperty(item, "Evtenix-pins");

                Dictionary<string, string> dicPins = null;
                try
                {
                    dicPins = JsonConvert.DeserializeObject<Dictionary<string, string>>(pins);
                }
                catch (System.Exception)
                {

                }
                if (dicPins == null) return GetAllRecipients(recipients, null);

                return GetAllRecipients(recipients, dicPins);
            }
            catch (System.Exception ex)
            {
                AddinManager.Log.AddException("OutlookUtils.GetAllRecipients ex : ", ex);
            }
            finally
            {
                if (recipients != null) Marshal.ReleaseComObject(recipients);
                recipients = null;
            }
            return null;
        }

        /// <summary>
        /// Builds one RecipientWrapper per recipient, passing pins through, which may be null. A
        /// null or empty collection returns null, not an empty list. A recipient that fails to load
        /// or wrap is logged and skipped.
        /// </summary>
        public static List<RecipientWrapper> GetAllRecipients(Recipients recipients, Dictionary<string, string> pins)
        {
            List<RecipientWrapper> result = new List<RecipientWrapper>();
            try
            {
                if (recipients == null || recipients.Count == 0)
                    return null;

                int count = recipients.Count;
                for (int i = 1; i <= count; i++)
                {
                    Recipient item = null;
                    try
                    {

                        item = recipients[i];

                        if (item == null) continue;

                        result.Add(new RecipientWrapper(item, pins));

                    }
                    catch (System.Exception ex)
                    {
                        AddinManager.Log.AddException("OutlookUtils.GetAllRecipients ex in loop : ", ex);
                    }
                    finally
                    {
                        // Each Recipient is released as soon as its wrapper has been built, so the
                        // wrapper cannot keep using that COM object afterwards.
                        if (item != null) Marshal.ReleaseComObject(item);
                        item = null;
                    }
                }
            }
            catch (System.Exception ex)
            {
                AddinManager.Log.AddException("OutlookUtils.GetAllRecipients ex : ", ex);
            }

            return result;
        }

        /// <summary>
        /// Shows Outlook's Select Names dialog with a single To selector and single selection, and
        /// returns a wrapper for the chosen recipient. It returns null when the dialog is
        /// cancelled, when any selection fails to resolve, or on failure.
        /// </summary>
        public static RecipientWrapper GetNewRecipient()
        {
            NameSpace mapi = null;
            SelectNamesDialog selectNamesDialog = null;
            Recipients selectedRecipients = null;
            try
            {
                mapi = OutlookApp.Session;


                if (mapi == null) return null;

                selectNamesDialog = mapi.GetSelectNamesDialog();
                if (selectNamesDialog == null) return null;

                selectNamesDialog.NumberOfRecipientSelectors = OlRecipientSelectors.olShowTo;
                selectNamesDialog.AllowMultipleSelection = false;
                if (selectNamesDialog.Display())
                {

                    selectedRecipients = selectNamesDialog.Recipients;
                    // ResolveAll must succeed for the whole selection; if any entry is ambiguous
                    // or unknown, nothing is returned.
                    if (!selectedRecipients.ResolveAll()) return null;

                    int count = selectedRecipients.Count;
                    // The first recipient that wraps without error is returned at once; the loop
                    // goes on to the next index only if an earlier one throws.
                    for (int i = 1; i <= count; i++)
                    {
                        Recipient item = null;
                        try
                        {
                            item = selectedRecipients[i];
                            return new RecipientWrapper(item, null);
                        }
                        catch (System.Exception ex)
                        {
                            AddinManager.Log.AddException("OutlookUtils.GetNewRecipient ex in loop : ", ex);
                        }
                        finally
                        {
                            if (item != null) Marshal.ReleaseComObject(item);
                            item = null;
                        }
                    }
                }

            }
            catch (System.Exception ex)
            {
                AddinManager.Log.AddException("OutlookUtils.GetNewRecipient ex : ", ex);
            }
            finally
            {
                if (mapi != null) Marshal.ReleaseComObject(mapi);
                mapi = null;

                if (selectNamesDialog != null) Marshal.ReleaseComObject(selectNamesDialog);
                selectNamesDialog = null;

                if (selectedRecipients != null) Marshal.ReleaseComObject(selectedRecipients);
                selectedRecipients = null;
            }
            return null;
        }

        /// <summary>
        /// Returns AttachmentWrapper objects for every attachment of an item, passing fullData and
        /// true to each wrapper. It returns null only when the item's Attachments member cannot be
        /// read, and an empty list when there are no attachments.
        /// </summary>
        public static List<AttachmentWrapper> GetAllAttachments(object outlookItem, bool fullData)
        {
            List<AttachmentWrapper> attachments = new List<AttachmentWrapper>();
            Attachments attachmentsList = null;

            try
            {
                try
                {
                    attachmentsList = outlookItem.GetType().InvokeMember("Attachments",
                     BindingFlags.GetProperty,
                      null, outlookItem, new object[0]) as Attachments;
                }
                catch (System.Exception)
                {
                    return null;
                }

                if (attachmentsList == null || attachmentsList.Count == 0)
                    return attachments;

                int count = attachmentsList.Count;
                for (int i = 1; i <= count; i++)
                {

                    Attachment item = null;
                    try
                    {
                        item = attachmentsList[i];
                        if (item == null) continue;

                        // Attachments that fail to load or wrap are logged and skipped, and each
                        // one is released right after wrapping.
                        attachments.Add(new AttachmentWrapper(item, fullData, true));
                    }
                    catch (System.Exception ex)
                    {
                        AddinManager.Log.AddException("OutlookUtils.GetAllAttachments ex in loop: ", ex);
                    }
                    finally
                    {
                        if (item != null) Marshal.ReleaseComObject(item);
                        item = null;
                    }
                }

            }
            catch (System.Exception ex)
            {
                AddinManager.Log.AddException("OutlookUtils.GetAllAttachments ex: ", ex);

            }
            finally
            {
                if (attachmentsList != null) Marshal.ReleaseComObject(attachmentsList);
                attachmentsList = null;
            }

            return attachments;
        }

        /// <summary>
        /// Writes iconIndex to the MAPI property named by the proptag string through the item's
        /// PropertyAccessor. The change is not saved here; callers such as SetItemStatus save
        /// afterwards.
        /// </summary>
        public static void SetIcon(object item, int iconIndex)
        {
            PropertyAccessor propertyAccessor = null;
            try
            {
                propertyAccessor = item.GetType().InvokeMember("PropertyAccessor", BindingFlags.GetProperty, null, item, new object[0]) as PropertyAccessor;
                if (propertyAccessor == null) return;
                propertyAccessor.SetProperty("http://schemas.microsoft.com/mapi/proptag/0x10800003", iconIndex);
            }
            catch (System.Exception ex)
            {
                AddinManager.Log.AddException("OutlookUtils.SetIcon ex: ", ex);
            }
            finally
            {
                if (propertyAccessor != null) Marshal.ReleaseComObject(propertyAccessor);
                propertyAccessor = null;
            }
        }

        /// <summary>
        /// Creates a post item in the folder from GetEvtenixFolder, gives it the requested
        /// MessageClass and returns it freshly opened by EntryID. The caller owns the returned
        /// object. A missing folder or any failure gives null.
        /// </summary>
        public static object GetNewReadOnlyItem(string messageClass)
        {
            object result = null;
            NameSpace mapi = null;
            MAPIFolder monitorFolder = null;
            Items monitorItems = null;
            object newItem = null;

            try
            {
                mapi = OutlookApp.Session;

                monitorFolder = GetEvtenixFolder();
                if (monitorFolder == null) return null;

                monitorItems = monitorFolder.Items;
                if (monitorItems == null) return null;



                // The new item is created as a post item whatever messageClass is requested; the
                // class is changed after the first save.
                result = monitorItems.Add(OlItemType.olPostItem);

                // The item is saved once before MessageClass is set and again after, so the stored
                // message has the new class.
                result.GetType().InvokeMember("Save", BindingFlags.InvokeMethod, null, result, new object[0]);
                result.GetType().InvokeMember("MessageClass", BindingFlags.SetProperty, null, result, new object[] { messageClass });
                result.GetType().InvokeMember("Save", BindingFlags.InvokeMethod, null, result, new object[0]);

                object entryID = result.GetType().InvokeMember("EntryID", BindingFlags.GetProperty, null, result, new object[0]);

                // The object used for creation is released here and result is cleared, so the
                // finally block does not release it a second time.
                if (result != null) Marshal.ReleaseComObject(result);
                result = null;

                if (entryID == null) return null;

                // The item is re-opened by EntryID, so the caller gets a separate object for the
                // saved message rather than the one used to create it.
                newItem = mapi.GetItemFromID(entryID.ToString());

                if (newItem == null) return null;

                return newItem;
            }
            catch (System.Exception ex)
            {
                AddinManager.Log.AddException("OutlookUtils.CopyAsRead ex: ", ex);

            }
            finally
            {
                if (result != null) Marshal.ReleaseComObject(result);
                result = null;

                if (mapi != null) Marshal.ReleaseComObject(mapi);
                mapi = null;

                if (monitorFolder != null) Marshal.ReleaseComObject(monitorFolder);
                monitorFolder = null;

                if (monitorItems != null) Marshal.ReleaseComObject(monitorItems);
                monitorItems = null;
            }
            return newItem;
        }

        /// <summary>
        /// Adds each recipient of fromItem to toItem by SMTP address and display name. Recipients
        /// already on toItem are kept, and toItem is not saved. A recipient that fails is logged
        /// and skipped, and a failure before the loop stops the copy.
        /// </summary>
        public static void CopyRecipients(object fromItem, object toItem)
        {
            Recipients recipientsFrom = null;
            Recipients recipientsTo = null;
            try
            {
                recipientsFrom = fromItem.GetType().InvokeMember("Recipients",
                    BindingFlags.GetProperty,
                     null, fromItem, new object[0]) as Recipients;

                recipientsTo = toItem.GetType().InvokeMember("Recipients",
                    BindingFlags.GetProperty,
                     null, toItem, new object[0]) as Recipients;

                int count = recipientsFrom.Count;


                for (int i = 1; i <= count; i++)
                {
                    Recipient rec = null;
                    try
                    {
                        rec = recipientsFrom[i];
                        // Because the address is re-read through GetSMTPAddressFromRecipient, the
                        // copy may carry an Exchange recipient's SMTP address instead of its
                        // original address entry.
                        AddRecipient(recipientsTo, GetSMTPAddressFromRecipient(rec), rec.Name);
                    }
                    catch (System.Exception ex)
                    {
                        AddinManager.Log.AddException("OutlookUtils.CopyRecipients loop ex: ", ex);
                    }
                    finally
                    {
                        if (rec != null) Marshal.ReleaseComObject(rec);
                        rec = null;
                    }
                }


            }
            catch (System.Exception ex)
            {
                AddinManager.Log.AddException("OutlookUtils.CopyRecipients ex: ", ex);
            }

            finally
            {
                if (recipientsFrom != null) Marshal.ReleaseComObject(recipientsFrom);
                recipientsFrom = null;
                if (recipientsTo != null) Marshal.ReleaseComObject(recipientsTo);
                recipientsTo = null;
            }


        }

        /// <summary>
        /// Copies each user property of fromItem onto toItem, reusing a same-named property on the
        /// target or creating it with the source's type, not shown in the folder. toItem is not
        /// saved here. Properties that fail are logged and skipped.
        /// </summary>
        public static void CopyUserProperties(object fromItem, object toItem)
        {
            UserProperties propertiesFrom = null;
            UserProperties propertiesTo = null;
            try
            {
                propertiesFrom = fromItem.GetType().InvokeMember("UserProperties",
                    BindingFlags.GetProperty,
                     null, fromItem, new object[0]) as UserProperties;

                propertiesTo = toItem.GetType().InvokeMember("UserProperties",
                    BindingFlags.GetProperty,
                     null, toItem, new object[0]) as UserProperties;

                int count = propertiesFrom.Count;

                for (int i = 1; i <= count; i++)
                {
                    UserProperty prop = null;
                    UserProperty newProp = null;
                    try
                    {
                        prop = propertiesFrom[i];

                        try
                        {
                            // The name lookup can throw when no such property exists; that is
                            // swallowed and newProp stays null, which triggers the Add below.
                            newProp = propertiesTo[prop.Name];
                        }
                        catch (System.Exception)
                        {

                        }

                        if (newProp == null)
                        {
                            newProp = propertiesTo.Add(prop.Name, prop.Type, false, OlUserPropertyType.olText);
                        }

                        newProp.Value = prop.Value;

                    }
                    catch (System.Exception ex)
                    {
                        AddinManager.Log.AddException("OutlookUtils.CopyUserProperties loop ex: ", ex);
                    }
                    finally
                    {
                        if (prop != null) Marshal.ReleaseComObject(prop);
                        prop = null;
                        if (newProp != null) Marshal.ReleaseComObject(newProp);
                        newProp = null;
                    }
                }


            }
            catch (System.Exception ex)
            {
                AddinManager.Log.AddException("OutlookUtils.CopyUserProperties ex: ", ex);
            }
            finally
            {
                if (propertiesFrom != null) Marshal.ReleaseComObject(propertiesFrom);
                propertiesFrom = null;
                if (propertiesTo != null) Marshal.ReleaseComObject(propertiesTo);
                propertiesTo = null;
            }
        }

        /// <summary>
        /// Makes a new item of the source's MessageClass in the add-in's folder through
        /// GetNewReadOnlyItem, copies Subject, Body, recipients and user properties, and saves it.
        /// If GetNewReadOnlyItem yields null, the next call throws, and the catch returns null. A
        /// failure after the item exists is logged and the partly filled item is returned.
        /// </summary>
        public static object CopyAsRead(object sourceItem)
        {
            object result = null;
            try
            {


                result = GetNewReadOnlyItem(sourceItem.GetType().InvokeMember("MessageClass",
                    BindingFlags.GetProperty,
                     null, sourceItem, new object[0]).ToString());

                object subject = sourceItem.GetType().InvokeMember("Subject", BindingFlags.GetProperty,
                     null, sourceItem, new object[0]);
                result.GetType().InvokeMember("Subject", BindingFlags.SetProperty,
                     null, result, new object[] { subject });


                object body = sourceItem.GetType().InvokeMember("Body", BindingFlags.GetProperty,
                     null, sourceItem, new object[0]);
                result.GetType().InvokeMember("Body", BindingFlags.SetProperty,
                     null, result, new object[] { body });

                // Only Subject, Body, recipients and user properties are carried over; other
                // fields keep the values the new item was created with.
                CopyRecipients(sourceItem, result);

                CopyUserProperties(sourceItem, result);

                result.GetType().InvokeMember("Save", BindingFlags.InvokeMethod,
                     null, result, new object[0]);

                return result;
            }
            catch (System.Exception ex)
            {
                AddinManager.Log.AddException("OutlookUtils.CopyAsRead ex: ", ex);

            }

            return result;
        }

        /// <summary>
        /// Returns the current culture's list separator, for example "," for en-US; category lists
        /// are split and joined with it.
        /// </summary>
        public static string GetOutlookListSeparator()
        {
            return CultureInfo.CurrentCulture.TextInfo.ListSeparator;
        }

        /// <summary>
        /// Returns the category named strings.OutlookCategoryName from the session's master
        /// category list, creating it in blue if it is missing. The returned Category is not
        /// released here; the caller must release it. On failure the result may be null.
        /// </summary>
        public static Category GetProcessedCategory()
        {
            Category result = null;
            NameSpace mapi = null;
            Categories categories = null;

            try
            {
                mapi = OutlookApp.Session;
                if (mapi == null) return null;

                categories = mapi.Categories;

                if (categories == null) return null;

                int count = categories.Count;
                for (int i = 1; i <= count; i++)
                {
                    Category category = null;
                    bool releaseCategory = true;
                    try
                    {
                        category = categories[i];
                        if (category == null) continue;

                        if (category.Name == strings.OutlookCategoryName)
                        {
                            result = category;
                            // The match is kept unreleased because it becomes the return value;
                            // other categories are released in the finally block.
                            releaseCategory = false;
                            break;
                        }
                    }
                    catch (System.Exception ex)
                    {
                        AddinManager.Log.AddException("OutlookUtils.GetProcessedCategory loop", ex);
                    }
                    finally
                    {
                        if (category != null && releaseCategory)
                        {
                            Marshal.ReleaseComObject(category);
                            category = null;
                        }
                    }

                }

                if (result == null)
                {
                    result = categories.Add(strings.OutlookCategoryName, OlCategoryColor.olCategoryColorBlue, OlCategoryShortcutKey.olCategoryShortcutKeyNone);
                }
                // The color is set to blue even for an existing category, so a color the user
                // changed is reset on every call.
                result.Color = OlCategoryColor.olCategoryColorBlue;

            }
            catch (System.Exception ex)
            {
                AddinManager.Log.AddException("OutlookUtils.GetTraskerCategory", ex);
            }
            finally
            {
                if (mapi != null) Marshal.ReleaseComObject(mapi);
                mapi = null;
                if (categories != null) Marshal.ReleaseComObject(categories);
                categories = null;
            }
            return result;
        }

        /// <summary>
        /// Returns the item's categories as trimmed names, or an empty list when there are none or
        /// the Categories member cannot be read. Empty entries from doubled separators are kept as
        /// empty strings.
        /// </summary>
        public static List<string> GetAllCategories(object item)
        {
            List<string> result = new List<string>();
            string categories = null;

            try
            {
                // A null Categories value throws on ToString; the empty catch turns that into "no
                // categories".
                categories = item.GetType().InvokeMember("Categories", BindingFlags.GetProperty,
                     null, item, null).ToString();
            }
            catch { }


            if (string.IsNullOrEmpty(categories)) return result;
            // Example: with separator ";" the value "Red; Blue" splits into "Red" and " Blue", and
            // the trim below gives "Red" and "Blue".
            string[] vals = categories.Split(new string[] { GetOutlookListSeparator() }, StringSplitOptions.None);
            foreach (var item1 in vals)
            {
                result.Add(item1.Trim());
            }
            return result;
        }

        /// <summary>
        /// True when the item has a category equal to the trimmed categoryName, compared
        /// case-sensitively. categoryName must not be null, since it is trimmed outside any try
        /// block.
        /// </summary>
        public static bool ContainsCategory(object item, string categoryName)
        {
            List<string> categories = GetAllCategories(item);

            if (categories == null) return false;
            if (categories.Count == 0) return false;

            return categories.Contains(categoryName.Trim());
        }

        /// <summary>
        /// Opens the item by entryID and passes it to the object overload, then releases it. A null
        /// session or bad entryID throws inside the try and is only logged.
        /// </summary>
        public static void AddProcessedCategory(string entryID)
        {
            object item = null;
            NameSpace mapi = null;
            try
            {
                mapi = OutlookApp.Session;
                item = mapi.GetItemFromID(entryID);

                if (item == null) return;

                AddProcessedCategory(item);

            }
            catch (System.Exception ex)
            {
                AddinManager.Log.AddException("OutlookUtils.AddProcessedCategory ex : ", ex);
            }
            finally
            {
                if (item != null) Marshal.ReleaseComObject(item);
                item = null;
                if (mapi != null) Marshal.ReleaseComObject(mapi);
                mapi = null;
            }
        }

        /// <summary>
        /// Adds the processed category to the item's Categories text and saves the item; an item
        /// that already has it is left unsaved. If GetProcessedCategory returns null, the name
        /// lookup throws and is logged.
        /// </summary>
        public static void AddProcessedCategory(object item)
        {
            Category category = null;

            try
            {

                category = GetProcessedCategory();
                if (ContainsCategory(item, category.Name)) return;

                string categories = null;
                try
                {
                    categories = item.GetType().InvokeMember("Categories", BindingFlags.GetProperty,
                         null, item, null).ToString();
                }
                catch { }

                if (!string.IsNullOrEmpty(categories) && GetAllCategories(item).Contains(category.Name)) return;
                // A new name is appended with the list separator and no space, for example "Red"
                // becomes "Red,Processed" with ","; an empty list becomes just the name.
                if (!string.IsNullOrEmpty(categories))
                {
                    item.GetType().InvokeMember("Categories", BindingFlags.SetProperty,
                        null, item, new object[] { categories + GetOutlookListSeparator() + category.Name });
                }
                else
                {
                    item.GetType().InvokeMember("Categories", BindingFlags.SetProperty,
                    null, item, new object[] { category.Name });
                }

                item.GetType().InvokeMember("Save", BindingFlags.InvokeMethod,
                     null, item, new object[0]);
            }
            catch (System.Exception ex)
            {
                AddinManager.Log.AddException("OutlookUtils.AddProcessedCategory ex : ", ex);
            }
            finally
            {
                // The Category returned by GetProcessedCategory is owned here, so it is released
                // once the name has been used.
                if (category != null) Marshal.ReleaseComObject(category);
                category = null;
            }
        }


        /// <summary>
        /// Opens the item by entryID, removes the processed category through the object overload,
        /// and releases the item. Failures are logged.
        /// </summary>
        public static void RemoveProcessedCategory(string entryID)
        {
            object item = null;
            NameSpace mapi = null;

            try
            {
                mapi = OutlookApp.Session;
                item = mapi.GetItemFromID(entryID);

                if (item == null) return;

                RemoveProcessedCategory(item);


            }
            catch (System.Exception ex)
            {
                AddinManager.Log.AddException("OutlookUtils.RemoveProcessedCategory ex : ", ex);
            }
            finally
            {
                if (item != null) Marshal.ReleaseComObject(item);
                item = null;
                if (mapi != null) Marshal.ReleaseComObject(mapi);
                mapi = null;
            }
        }

        /// <summary>
        /// Removes strings.OutlookCategoryName from the item's categories and saves the item; an
        /// item without that category is not touched or saved.
        /// </summary>
        public static void RemoveProcessedCategory(object item)
        {
            try
            {
                List<string> categories = GetAllCategories(item);
                if (categories == null) return;
                if (categories.Count == 0) return;
                if (!categories.Contains(strings.OutlookCategoryName)) return;

                // List.Remove drops only the first occurrence, so a name listed twice keeps one
                // copy.
                categories.Remove(strings.OutlookCategoryName);


                // Remaining names are joined with the separator and no space, for example "Red, X,
                // Blue" with "," becomes "Red,Blue" after X is removed.
                item.GetType().InvokeMember("Categories", BindingFlags.SetProperty,
                        null, item, new object[] { string.Join(GetOutlookListSeparator(),categories) });
                

                item.GetType().InvokeMember("Save", BindingFlags.InvokeMethod,
                     null, item, new object[0]);

            }
            catch (System.Exception ex)
            {
                AddinManager.Log.AddException("OutlookUtils.RemoveProcessedCategory", ex);
            }
        }

        // Marks the item changed so that Outlook saves it: the Subject is set again to itself.
        public static void MakeChanged(object item)
        {
            try
            {
                if (item == null) return;
                object subject = item.GetType().InvokeMember("Subject", BindingFlags.GetProperty, null, item, new object[0]);
                // A null Subject is written back as an empty string, so the setter always gets a
                // string; any failure is only logged.
                item.GetType().InvokeMember("Subject", BindingFlags.SetProperty, null, item, new object[] { subject == null ? string.Empty : subject.ToString() });
            }
            catch (System.Exception ex)
            {
                AddinManager.Log.AddException("OutlookUtils.MakeChanged", ex);
            }
        }
    }
}

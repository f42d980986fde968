using AddinExpress.MSO;
using System;
using System.Reflection;

namespace DallaZa
{
    /// <summary>
    /// Items events of a folder: on Deleted Items, an item marked "Evtenix-deleted" is deleted for good;
    /// on the Evtenix folder, a new item marked "Evtenix-need-to-display" (AddinManager.NewItem) opens once,
    /// and a changed item updates the add-in's forms (message 1115).
    /// </summary>
    public class OutlookItemsEventsClass : ADXOutlookItemsEvents
    {
        /// <summary>
        /// True when these events belong to the Deleted Items folder.
        /// </summary>
        public bool DeletedFolder;

        public OutlookItemsEventsClass(ADXAddinModule module) : base(module)
        {
        }

        public override void ProcessItemAdd(object item)
        {
            if (item == null)
                return;
            try
            {
                if (!DeletedFolder)
                {
                    if (OutlookUtils.GetUserProperty(item, "Evtenix-need-to-display") != "true")
                        return;
                    // The marker is removed and saved before Display, so a later add event for
                    // this item finds no marker and it opens only once. Display(false) is not
                    // modal.
                    OutlookUtils.DeleteUserProperty(item, "Evtenix-need-to-display");
                    item.GetType().InvokeMember("Save", BindingFlags.InvokeMethod, null, item, new object[0]);
                    item.GetType().InvokeMember("Display", BindingFlags.InvokeMethod, null, item, new object[] { false });
                    return;
                }
                // Only items carrying a non-empty Evtenix-deleted mark are deleted for good; other
                // deleted items stay.
                if (string.IsNullOrEmpty(OutlookUtils.GetUserProperty(item, "Evtenix-deleted")))
                    return;
                item.GetType().InvokeMember("Delete", BindingFlags.InvokeMethod, null, item, new object[0]);
            }
            catch (Exception ex)
            {
                AddinManager.Log.AddException("OutlookItemsEventsClass.ProcessItemAdd", ex);
            }
        }

        public override void ProcessItemChange(object item)
        {
            // Changes in Deleted Items send no message.
            if (DeletedFolder)
                return;
            try
            {
                Utils.CurrentModule.SendMessage(1115);
            }
            catch (Exception ex)
            {
                AddinManager.Log.AddException("OutlookItemsEventsClass.ProcessItemChange", ex);
            }
        }
    }
}

using AddinExpress.MSO;
using System;
using System.Reflection;

namespace DallaZa
{
    /// <summary>
    /// Items events of a folder: on Deleted Items, an item marked "Evtenix-deleted" is deleted for good;
    /// on the Evtenix folder, a changed item updates the add-in's forms (message 1115).
    /// </summary>
    public class OutlookItemsEventsClass : ADXOutlookItemsEvents
    {
        public bool DeletedFolder;

        public OutlookItemsEventsClass(ADXAddinModule module) : base(module)
        {
        }

        public override void ProcessItemAdd(object item)
        {
            if (!DeletedFolder || item == null)
                return;
            try
            {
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

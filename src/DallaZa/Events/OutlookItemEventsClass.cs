using AddinExpress.MSO;
using AddinExpress.OL;
using System;
using System.Reflection;
using System.Runtime.InteropServices;

namespace DallaZa
{
    /// <summary>
    /// Events of the item an EvtenixForm shows: Write saves the form's fields into the item, an attachment
    /// added to the item goes to the form's list instead, and a removed one is reported to the form.
    /// </summary>
    public class OutlookItemEventsClass : ADXOutlookItemEvents
    {
        public EvtenixForm Form;

        public OutlookItemEventsClass(ADXAddinModule module) : base(module)
        {
        }

        public override void ProcessWrite(ADXCancelEventArgs e)
        {
            // When an inspector has this item open, only that inspector's form writes the fields.
            if (Form == null || isOpenInInspector())
                return;
            try
            {
                Form.OnProcessWrite();
            }
            catch (Exception ex)
            {
                AddinManager.Log.AddException("OutlookItemEventsClass.ProcessWrite", ex);
            }
        }

        // The reading pane's form still holds what the item had when it was selected: when the item is open in an
        // inspector, the inspector's form writes the fields and takes the attachments.
        private bool isOpenInInspector()
        {
            // Only a form with an explorer, the reading pane's, defers. An inspector's form always
            // handles its own events.
            if (Form.ExplorerObj == null)
                return false;
            // Read through late binding, so any item type exposing EntryID can be compared.
            string entryId = ItemObj.GetType().InvokeMember("EntryID", BindingFlags.GetProperty, null, ItemObj, null) as string;
            foreach (ADXOlFormsCollectionItem forms in new[] { Utils.CurrentModule.olFormInspectorItem, Utils.CurrentModule.olFormInspectorFileItem })
            {
                for (int i = 0; i < forms.FormInstanceCount; i++)
                {
                    object item = (forms.FormInstances(i) as EvtenixForm)?.GetItem();
                    try
                    {
                        if (item != null && item.GetType().InvokeMember("EntryID", BindingFlags.GetProperty, null, item, null) as string == entryId)
                            return true;
                    }
                    finally
                    {
                        // Each item from GetItem is released here, also when the match returns
                        // early.
                        if (item != null)
                            Marshal.ReleaseComObject(item);
                    }
                }
            }
            return false;
        }

        public override void ProcessBeforeAttachmentAdd(object attachment, ADXCancelEventArgs e)
        {
            if (Form == null || isOpenInInspector())
                return;
            try
            {
                // A true result cancels Outlook's add, so the attachment goes only to the form's
                // list.
                if (Form.OnBeforeAttachmentAdd(ItemObj, attachment))
                    e.Cancel = true;
            }
            catch (Exception ex)
            {
                AddinManager.Log.AddException("OutlookItemEventsClass.ProcessBeforeAttachmentAdd", ex);
            }
        }

        public override void ProcessAttachmentRemove(object attachment)
        {
            // No inspector check here: every form showing the item hears of a removal.
            if (Form == null)
                return;
            try
            {
                Form.OnAttachmentRemove(ItemObj, attachment);
            }
            catch (Exception ex)
            {
                AddinManager.Log.AddException("OutlookItemEventsClass.ProcessAttachmentRemove", ex);
            }
        }
    }
}

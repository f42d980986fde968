using AddinExpress.MSO;
using System;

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
            if (Form == null)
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

        public override void ProcessBeforeAttachmentAdd(object attachment, ADXCancelEventArgs e)
        {
            if (Form == null)
                return;
            try
            {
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

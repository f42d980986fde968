/*
 * Processes the item the user is looking at: it finds the add-in's form for the active inspector
 * or, failing that, the reading pane, and stops if the item was handled before. It then lets the
 * form check and write its fields, marks the item as processed and queues it on ProcessingThread.
 * The mark is set before queuing and taken back when the attachments are not valid or a step
 * throws, so a failed item can be processed again.
 */
using System;
using System.Runtime.InteropServices;
using Microsoft.Office.Interop.Outlook;
using AddinExpress.OL;

namespace DallaZa
{
   public static partial class AddinManager
   {
      /// <summary>
      /// Inspector forms come first, the file-item form before the plain item form; the reading
      /// pane's form is looked up only when no inspector form is found. Returns null when neither
      /// gives an EvtenixForm.
      /// </summary>
      private static EvtenixForm getCurrentForm()
      {
         Inspector inspector = null;
         Explorer explorer = null;
         try
         {
            ADXOlForm form = null;
            inspector = OutlookUtils.OutlookApp.ActiveInspector();
            if (inspector != null)
               form = Utils.CurrentModule.olFormInspectorFileItem.GetForm(inspector) ?? Utils.CurrentModule.olFormInspectorItem.GetForm(inspector);
            if (form == null)
            {
               explorer = OutlookUtils.OutlookApp.ActiveExplorer();
               if (explorer != null) form = Utils.CurrentModule.olFormReadingPaneItem.GetForm(explorer);
            }
            return form as EvtenixForm;
         }
         finally
         {
            // The inspector and explorer are released here on every path, including when a GetForm
            // call throws.
            if (inspector != null) Marshal.ReleaseComObject(inspector);
            if (explorer != null) Marshal.ReleaseComObject(explorer);
         }
      }

      public static void ProcessCurrentItem()
      {
         Log.AddMessage("AddinManger.ProcessCurrentItem started");
         if (!CheckLogin()) return;

         object item = null;
         try
         {
            EvtenixForm form = getCurrentForm();
            if (form == null) return;
            item = form.GetItem();
            if (item == null) return;

            if (OutlookUtils.IsAlreadyProcessed(item))
            {
               Messages.ShowInformation(strings.WarningAlreadyProcessed);
               return;
            }
            if (!form.Check()) return;
            form.OnProcessWrite();

            OutlookUtils.AddUserProperty(item, "Evtenix-processed", "true", false, true);
            OutlookUtils.AddProcessedCategory(item);

            MailItemWrapper wrapper = new MailItemWrapper(item);
            if (!wrapper.IsValidAttachments())
            {
               // The processed mark set just above is removed again by EntryID before the warning,
               // so the item is not left marked without being queued.
               OutlookUtils.RemoveProcessedState(wrapper.EntryID);
               Messages.ShowWarning(strings.ErrorCantUploadAttachments);
               return;
            }
            ProcessingThread.Add(wrapper);
            Log.AddMessage("AddinManger.ProcessCurrentItem queued " + wrapper.EntryID);
         }
         catch (System.Exception ex)
         {
            Log.AddException("AddinManager.ProcessCurrentItem", ex);
            if (OutlookUtils.IsAlreadyProcessed(item)) // marked above but never queued: editable again, and the user is told
            {
               OutlookUtils.RemoveProcessedState((string)item.GetType().InvokeMember("EntryID", System.Reflection.BindingFlags.GetProperty, null, item, null));
               Messages.ShowWarning(strings.ErrorCantUploadAttachments);
            }
         }
         finally
         {
            // The item came from form.GetItem and is released on every path, the early returns
            // included.
            if (item != null) Marshal.ReleaseComObject(item);
         }
      }
   }
}

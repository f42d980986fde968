/*
 * Fills a wrapper from an Outlook item read by late binding, so any item object exposing EntryID,
 * Subject and Body will do. Plain properties come through reflection, and the add-in's own data
 * comes from "Evtenix-" user properties read through OutlookUtils. Flags, numbers and the send
 * date change only when a usable value is stored; otherwise the wrapper keeps what it had.
 * Attachments are rebuilt from JSON, copied into the temporary folder and then given their bytes.
 * Any failure is logged and rethrown.
 */
using System;
using System.IO;
using System.Reflection;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace DallaZa
{
   public partial class MailItemWrapper
   {
      /// <summary>
      /// Invokes the property getter by name, and a null value becomes an empty string. An unknown
      /// name throws, which fill logs and rethrows.
      /// </summary>
      private static string getProperty(object item, string name)
      {
         object value = item.GetType().InvokeMember(name, BindingFlags.GetProperty, null, item, new object[0]);
         return value == null ? String.Empty : value.ToString();
      }

      private void fill(object item)
      {
         // A null item leaves every property as it was, and nothing is logged.
         if (item == null) return;

         try
         {
            EntryID = getProperty(item, "EntryID");
            Status = OutlookUtils.GetItemStatus(item);
            Subject = getProperty(item, "Subject");
            Body = getProperty(item, "Body");
            // A null list becomes an empty one, so later code can always enumerate Recipients.
            Recipients = OutlookUtils.GetAllRecipients(item) ?? new List<RecipientWrapper>();

            RecipientsListID = OutlookUtils.GetUserProperty(item, "Evtenix-recipients-list-id");
            CourtFileNumber = OutlookUtils.GetUserProperty(item, "Evtenix-court-number");
            CaseName = OutlookUtils.GetUserProperty(item, "Evtenix-case-name");
            InternalCaseNumber = OutlookUtils.GetUserProperty(item, "Evtenix-internal-number");
            SenderName = OutlookUtils.GetUserProperty(item, "Evtenix-sender-full-name");
            CourthouseID = OutlookUtils.GetUserProperty(item, "Evtenix-courthouse-id");
            CourthouseName = OutlookUtils.GetUserProperty(item, "Evtenix-courthouse-name");
            FilingMethodID = OutlookUtils.GetUserProperty(item, "Evtenix-filingmethod-id");
            FilingMethodName = OutlookUtils.GetUserProperty(item, "Evtenix-filingmethod-name");
            // Only the exact lowercase text "true" sets these flags; "True", an empty string or
            // any other text gives false.
            PickupDocument = OutlookUtils.GetUserProperty(item, "Evtenix-pickup-document") == "true";
            PickupAddress = OutlookUtils.GetUserProperty(item, "Evtenix-pickupaddress-name");
            PickupCity = OutlookUtils.GetUserProperty(item, "Evtenix-pickupcity-name");
            PickupPostalCode = OutlookUtils.GetUserProperty(item, "Evtenix-pickuppostalcode-name");
            SecureTransfer = OutlookUtils.GetUserProperty(item, "Evtenix-secure-transfer") == "true";
            PIN = OutlookUtils.GetUserProperty(item, "Evtenix-secure-pin");
            ShowInternalFileNumber = OutlookUtils.GetUserProperty(item, "Evtenix-show-internal-file-number") == "true";
            ClientNumber = OutlookUtils.GetUserProperty(item, "Evtenix-client-number");
            LawyerNumber = OutlookUtils.GetUserProperty(item, "Evtenix-lawyer-number");
            EnableReplies = OutlookUtils.GetUserProperty(item, "Evtenix-enable-replies") == "true";

            string futureSendDate = OutlookUtils.GetUserProperty(item, "Evtenix-future-send-date");
            // An empty value leaves FutureSendDate unchanged rather than clearing it.
            if (!String.IsNullOrEmpty(futureSendDate)) FutureSendDate = Utils.StringToDate(futureSendDate);

            int number;
            // Missing or non-numeric text leaves the property as it was. The language number is
            // cast straight to the enum, so 2 gives Fr, following the order None, En, Fr.
            if (Int32.TryParse(OutlookUtils.GetUserProperty(item, "Evtenix-documents-expiration"), out number)) DocumentsExpiration = number;
            if (Int32.TryParse(OutlookUtils.GetUserProperty(item, "Evtenix-sending-language"), out number)) SendingLanguage = (SendingLanguage)number;

            string collaborators = OutlookUtils.GetUserProperty(item, "Evtenix-collaborators");
            if (!String.IsNullOrEmpty(collaborators))
               Collaborators = JsonConvert.DeserializeObject<List<DallaZa.WebService.CollaboratorResult>>(collaborators);

            string attachments = OutlookUtils.GetUserProperty(item, "Evtenix-attachments");
            if (!String.IsNullOrEmpty(attachments))
            {
               Attachments = JsonConvert.DeserializeObject<List<AttachmentWrapper>>(attachments);

               // the upload takes the working copy whose metadata was cleared; it is removed after success (removeTempAttachments)
               foreach (AttachmentWrapper attachment in Attachments)
               {
                  // A file missing on disk keeps its path and is not copied. A file already in the
                  // temporary folder is not copied again, but the directory test compares text
                  // exactly, so another spelling of that folder's path still makes a copy.
                  if (File.Exists(attachment.FilePath) && Path.GetDirectoryName(attachment.FilePath) != Utils.TempFolderPath)
                  {
                     string copyPath = Path.Combine(Utils.TempFolderPath, Guid.NewGuid().ToString() + attachment.GetExtension());
                     File.Copy(attachment.FilePath, copyPath);
                     attachment.FilePath = copyPath;
                  }
               }
               // Runs after the paths were switched, so each attachment's FilePath is by now the
               // copy's.
               Attachments.ForEach(attachment => attachment.FillBytes());
            }
         }
         catch (Exception ex)
         {
            AddinManager.Log.AddException("MailItemWrapper.fill", ex);
            throw; // a wrapper with part of the item is not sent: the caller gives the item back to the user
         }
      }
   }
}

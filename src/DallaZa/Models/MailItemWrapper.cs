/*
 * Holds one outgoing mail item's case, recipient and delivery settings, saves and loads it as
 * JSON, and sends it to the web service as a share, serve, consent request or filing. Process is
 * the entry point. It reports a processing state, picks one of four workflows from Status, then
 * reports completion or an error through window messages that carry the entry ID. Each workflow
 * first uploads the attachments, which records a DocumentID on each one and clears its Bytes. It
 * then builds a request from the properties and those IDs, so building must come after uploading.
 * Process also keeps AddinManager.ActivityInProgress set for its whole run.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using Newtonsoft.Json;
using System.Threading;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using DallaZa.WebService;

namespace DallaZa
{
   public partial class MailItemWrapper
   {
      /// <summary>
      /// Message codes passed to Utils.CurrentModule.SendMessage: SetState sends the item status
      /// code, setResultID sends the result ID code, and Process sends the error and success codes.
      /// </summary>
      internal const int WM_SET_ITEM_STATUS = 1045;
      internal const int WM_SET_RESULT_ID = 1055;
      internal const int WM_PROCESSING_ERROR = 1065;
      internal const int WM_SHOW_SUCCESS = 1119;

      /// <summary>
      /// Identifies the item in every window message and names the file written by SaveToFolder;
      /// empty until something sets it.
      /// </summary>
      public string EntryID { get; set; }
      public MailItemStatus Status { get; set; }
      public List<RecipientWrapper> Recipients { get; set; }
      public List<AttachmentWrapper> Attachments { get; set; }
      /// <summary>
      /// When non-empty, requests refer to this stored list instead of listing Recipients one by
      /// one. Recipients are then used only to build the secure-transfer PIN map, and filing does
      /// not use them at all.
      /// </summary>
      public string RecipientsListID { get; set; }
      /// <summary>
      /// Only serve and consent requests send these, and only their id values; defaultInit leaves
      /// this null.
      /// </summary>
      public List<CollaboratorResult> Collaborators { get; set; }
      public string CourtFileNumber { get; set; }
      public string CaseName { get; set; }
      public string InternalCaseNumber { get; set; }
      public string CourthouseID { get; set; }
      public string CourthouseName { get; set; }
      public string FilingMethodID { get; set; }
      public string FilingMethodName { get; set; }
      /// <summary>
      /// When true, a filing sends the Pickup address fields instead of the uploaded document IDs.
      /// </summary>
      public bool PickupDocument { get; set; }
      public string PickupAddress { get; set; }
      public string PickupCity { get; set; }
      public string PickupPostalCode { get; set; }
      public string Body { get; set; }
      public string Subject { get; set; }
      public string SenderName { get; set; }
      public bool SecureTransfer { get; set; }
      /// <summary>
      /// Item-level PIN for secure transfer, used for any recipient whose own PIN is empty.
      /// </summary>
      public string PIN { get; set; }
      public bool ShowInternalFileNumber { get; set; }
      public string LawyerNumber { get; set; }
      public string ClientNumber { get; set; }
      public bool EnableReplies { get; set; }
      /// <summary>
      /// Sent only with sharing requests; 0 by default.
      /// </summary>
      public int DocumentsExpiration { get; set; }
      /// <summary>
      /// DateTime.MinValue marks no scheduled send; the request builders send a date only when it
      /// differs from that value.
      /// </summary>
      public DateTime FutureSendDate { get; set; }
      public SendingLanguage SendingLanguage { get; set; }


      /// <summary>
      /// Also used by Load. Json.NET calls this parameterless constructor, so any property absent
      /// from the JSON keeps its defaultInit value.
      /// </summary>
      public MailItemWrapper()
      {
         defaultInit();
      }

      public MailItemWrapper(object item)
      {
         defaultInit();
         // Defaults are set first, so any property that fill does not assign still holds its
         // default value.
         fill(item);
      }

      /// <summary>
      /// Gives the strings it assigns an empty value, the two lists empty instances and
      /// FutureSendDate the MinValue marker. RecipientsListID, Collaborators, Body, Subject and
      /// SenderName are not assigned here and stay null.
      /// </summary>
      private void defaultInit()
      {
         EntryID = String.Empty;
         Status = MailItemStatus.None;
         Recipients = new List<RecipientWrapper>();
         Attachments = new List<AttachmentWrapper>();
         CourtFileNumber = string.Empty;
         CaseName = string.Empty;
         InternalCaseNumber = string.Empty;
         CourthouseID = string.Empty;
         CourthouseName = string.Empty;
         FilingMethodID = string.Empty;
         FilingMethodName = string.Empty;
         PickupDocument = false;
         PickupAddress = string.Empty;
         PickupCity = string.Empty;
         PickupPostalCode = string.Empty;
         SecureTransfer = false;
         ShowInternalFileNumber = false;
         PIN = string.Empty;
         LawyerNumber = string.Empty;
         ClientNumber = string.Empty;
         EnableReplies = false;
         DocumentsExpiration = 0;
         FutureSendDate = DateTime.MinValue;
         SendingLanguage = SendingLanguage.None;
      }

      #region save/load

      /// <summary>
      /// Writes all public properties as UTF-8 JSON and overwrites any existing file. Failures are
      /// logged and not thrown, so the caller cannot tell whether the write succeeded.
      /// </summary>
      public void Save(string filePath)
      {
         try
         {
            string json = JsonConvert.SerializeObject(this);
            File.WriteAllText(filePath, json, Encoding.UTF8);
         }
         catch (Exception ex)
         {
            AddinManager.Log.AddException("MailItemWrapper.Save", ex);
         }
      }

      public void SaveToFolder(string folderPath)
      {
         try
         {
            // The file is named after the entry ID: EntryID "ABC" in folder "C:\q" gives
            // "C:\q\ABC.json". An empty EntryID gives a file named ".json". Exceptions raised
            // while combining the path are logged here.
            Save(Path.Combine(folderPath, (EntryID + ".json")));
         }
         catch (Exception ex)
         {
            AddinManager.Log.AddException("MailItemWrapper.SaveToFolder", ex);
         }
      }

      /// <summary>
      /// Returns null when the file does not exist, cannot be read or does not deserialize, so
      /// callers must check for null. Read and parse errors are logged.
      /// </summary>
      public static MailItemWrapper Load(string filePath)
      {
         if (!File.Exists(filePath)) return null;

         try
         {
            MailItemWrapper mailItemWrapper = null;

            using (var file = new StreamReader(filePath, Encoding.UTF8))
            {
               using (JsonReader reader = new JsonTextReader(file))
               {
                  JsonSerializer serializer = new JsonSerializer();
                  mailItemWrapper = serializer.Deserialize<MailItemWrapper>(reader);
               }
            }

            return mailItemWrapper;      
         }
         catch (Exception ex)
         {
            AddinManager.Log.AddException("MailItemWrapper.Load", ex);
         }

         return null;
      }

      #endregion

      /// <summary>
      /// Returns true for an empty list, and false when the list is null or any attachment has no
      /// bytes. uploadAttachments clears Bytes on every attachment it attempts, so once it has run
      /// over a non-empty list this returns false.
      /// </summary>
      public bool IsValidAttachments()
      {
         if (Attachments == null) return false;

         foreach(AttachmentWrapper attachment in Attachments)
         {
            if (attachment.Bytes == null) return false;
         }

         return true;
      }

      /// <summary>
      /// Runs the workflow chosen by Status and notifies the window of the outcome. Status itself
      /// is never changed here, because SetState only sends a message. The same Status value
      /// therefore selects the processing state, the workflow and the completion state.
      /// </summary>
      public ProcessingResult Process()
      {
         AddinManager.Log.AddMessage("MailItemWrapper.Process started");
         ProcessingResult result = new ProcessingResult();

         try
         {
            AddinManager.ActivityInProgress = true;

            // Reports the processing state mapped from Status before any upload starts.
            SetState(Utils.GetProcessingStatus(Status));
            AddinManager.Log.AddMessage("  MailItemWrapper.Process SetState complete");

            // Share and LargeShare take the same path. Any other status runs no workflow and
            // leaves result as freshly constructed, and that result still goes through the success
            // test below.
            if (Status == MailItemStatus.Share || Status == MailItemStatus.LargeShare)
               result = share();
            else if (Status == MailItemStatus.Serve)
               result = serve();
            else if (Status == MailItemStatus.Consent)
               result = consent();
            else if (Status == MailItemStatus.File)
               result = file();

            if (result.Successful)
            {
               AddinManager.Log.AddMessage("  MailItemWrapper.Process result.Successful");
               // Temporary attachment files are deleted only on success, so a failed item keeps
               // its files on disk.
               SetState(Utils.GetCompleteStatus(Status));
               AddinManager.Log.AddMessage("  MailItemWrapper.Process SetState new complete");

               removeTempAttachments();

               AddinManager.Log.AddMessage("  MailItemWrapper.Process removeTempAttachments complete");

               Utils.CurrentModule.SendMessage(WM_SHOW_SUCCESS, IntPtr.Zero, IntPtr.Zero);
            }
            else
            {
               AddinManager.Log.AddMessage("  MailItemWrapper.Process ###result.Error### - " + result.Errors);

               // The error text and entry ID are copied into unmanaged memory because the message
               // carries them as pointers in its two parameters.
               IntPtr errMsgPtr = Marshal.StringToHGlobalAuto(result.Errors);
               IntPtr entryIDPtr = Marshal.StringToHGlobalAuto(EntryID);

               Utils.CurrentModule.SendMessage(WM_PROCESSING_ERROR, errMsgPtr, entryIDPtr);
            }

            return result;
         }
         catch (ThreadAbortException) { }
         catch (Exception ex)
         {
            AddinManager.Log.AddException("  MailItemWrapper.Process", ex);            
         }
         finally
         {
            // Cleared on every exit path, including exceptions and aborts, so the flag does not
            // outlive this call.
            AddinManager.ActivityInProgress = false;
            AddinManager.Log.AddMessage("MailItemWrapper.Process ended");
         }

         return result;
      }

      /// <summary>
      /// Deletes only attachments whose directory equals Utils.TempFolderPath by case-sensitive
      /// string comparison. A path that differs only in letter case or in a trailing separator is
      /// left in place.
      /// </summary>
      private void removeTempAttachments()
      {
         if (Attachments == null) return;

         foreach (AttachmentWrapper attachment in Attachments)
         {
            if (Path.GetDirectoryName(attachment.FilePath) == Utils.TempFolderPath) Utils.RemoveFiles(attachment.FilePath);
         }
      }

      /// <summary>
      /// Public, so callers can report a state without processing. The entry ID goes as an
      /// unmanaged string pointer, and the state goes as its integer value packed into the second
      /// message parameter. Exceptions other than an abort are logged.
      /// </summary>
      public void SetState(MailItemStatus state)
      {
         try
         {
            IntPtr entryIDPtr = Marshal.StringToHGlobalAuto(EntryID);
            Utils.CurrentModule.SendMessage(WM_SET_ITEM_STATUS, entryIDPtr, new IntPtr((int)state));
         }
         catch (ThreadAbortException) { }
         catch (Exception ex)
         {
            AddinManager.Log.AddException("MailItemWrapper.setState", ex);
         }
      }

      /// <summary>
      /// Sends the ID of the created sharing, serving, consent request or filing, paired with the
      /// entry ID, both as unmanaged string pointers.
      /// </summary>
      private void setResultID(String resultID)
      {
         try
         {
            IntPtr entryIDPtr = Marshal.StringToHGlobalAuto(EntryID);
            IntPtr resultIDPtr = Marshal.StringToHGlobalAuto(resultID);
            Utils.CurrentModule.SendMessage(WM_SET_RESULT_ID, entryIDPtr, resultIDPtr);
         }
         catch (ThreadAbortException) { }
         catch (Exception ex)
         {
            AddinManager.Log.AddException("MailItemWrapper.setState", ex);
         }
      }

      /// <summary>
      /// Builds the progress title from a localized label chosen by Status; periods are removed
      /// from the filing label. If the label already contains Subject, the label is returned alone.
      /// Otherwise label "Uploading" and subject "Brief" give "Uploading: Brief". An empty Subject
      /// is contained in every string, so only the label is returned.
      /// </summary>
      private String getActivityName()
      {
         String name = String.Empty;

         if (Status == MailItemStatus.Share || Status == MailItemStatus.LargeShare) name = strings.UploadingSharing;
         else if (Status == MailItemStatus.Serve) name = strings.UploadingCertifiedEmail;
         else if (Status == MailItemStatus.File) name = strings.StatusFiling.Replace(".", "");
         else if (Status == MailItemStatus.Consent) name = strings.UploadingConsent;

         if (name.Contains(Subject)) return name;

         return String.Format("{0}: {1}", name, Subject);
      }

      /// <summary>
      /// Uploads the attachments one at a time and stores each returned ID in DocumentID for the
      /// request builders. Returns true for a null or empty list without any call. Returns false at
      /// the first upload that yields no ID, leaving the later attachments without a DocumentID and
      /// with their Bytes intact. Also returns false after any other exception.
      /// </summary>
      private bool uploadAttachments()
      {
         AddinManager.Log.AddMessage("      MailItemWrapper.uploadAttachments started");

         if (Attachments == null || Attachments.Count == 0) return true;

         try
         {
            foreach (AttachmentWrapper attachment in Attachments)
            {
               try
               {
                  AddinManager.Log.AddMessage("        MailItemWrapper.uploadAttachments ------------------------------------");
                  AddinManager.Log.AddMessage("        MailItemWrapper.uploadAttachments attachment - " + attachment.FileName);
                  AddinManager.Log.AddMessage("        MailItemWrapper.uploadAttachments attachment path - " + attachment.FilePath);

                  ProgressForm.ShowProgress(getActivityName(), attachment.FileName);
                  
                  AddinManager.Log.AddMessage("        MailItemWrapper.uploadAttachments.PostDocumentWithAzure");
                  DocumentsResult result = WebServiceClient.PostDocumentWithAzure(attachment);

                  // A missing result or an empty ID stops the whole batch; attachments uploaded
                  // earlier keep their DocumentIDs.
                  if (result == null || String.IsNullOrEmpty(result.ID))
                  {
                     AddinManager.Log.AddMessage("        MailItemWrapper.uploadAttachments.result = null");
                     ProgressForm.HideProgress();
                     return false;
                  }

                  AddinManager.Log.AddMessage("        MailItemWrapper.uploadAttachments.result.id = " + result.ID);
                  attachment.DocumentID = result.ID;
               }
               finally
               {
                  // Bytes are dropped after every attempt, whether it succeeded or not. This
                  // releases the reference to the upload data and makes IsValidAttachments return
                  // false from then on.
                  attachment.Bytes = null;
               }
            }

            ProgressForm.HideProgress();
            return true;
         }
         catch (ThreadAbortException) 
         {
            AddinManager.Log.AddMessage("      MailItemWrapper.uploadAttachments cancelled");
            return false; 
         }
         catch (Exception ex)
         {
            AddinManager.Log.AddException("      MailItemWrapper.uploadAttachments", ex);
            
         }
         finally
         {
            // Hides the progress form on every exit path, including the returns inside the try
            // that have already hidden it.
            ProgressForm.HideProgress();
            AddinManager.Log.AddMessage("      MailItemWrapper.uploadAttachments ended");
         }

         return false;
      }

      #region share

      /// <summary>
      /// Maps this item onto a sharing request. It must run after uploadAttachments, because only
      /// attachments that have a DocumentID are listed.
      /// </summary>
      private SharingsParams getSharingsParams()
      {
         SharingsParams sharingsParams = new SharingsParams();

         sharingsParams.sharing.enable_replies = EnableReplies;
         sharingsParams.sharing.documents_expiration = DocumentsExpiration;
         sharingsParams.sharing.internal_file_number = InternalCaseNumber;

         if (Attachments != null)
         {
            foreach (AttachmentWrapper attachment in Attachments)
            {
               if (!String.IsNullOrEmpty(attachment.DocumentID))
                  sharingsParams.sharing.document_ids.Add(attachment.DocumentID);
            }
         }

         // With a stored list, recipients are sent by list ID only; under secure transfer,
         // Recipients still supplies an address-to-PIN map. Dictionary.Add throws on a repeated
         // address, and share then catches and logs the exception and returns without success.
         if (!String.IsNullOrEmpty(RecipientsListID))
         {
            sharingsParams.sharing.recipient_list_id = RecipientsListID;

            if (SecureTransfer)
            {
               sharingsParams.sharing.recipient_list_pins = new Dictionary<string, string>();

               foreach (RecipientWrapper recipientWrapper in Recipients)
               {
                  // A recipient's own PIN takes priority. An empty one falls back to the item PIN,
                  // so an empty recipient PIN with item PIN "x" maps that address to "x".
                  sharingsParams.sharing.recipient_list_pins.Add(recipientWrapper.Address, String.IsNullOrEmpty(recipientWrapper.PIN) ? PIN : recipientWrapper.PIN);
               }
            }
         }
         else
         {
            // Without a list, each recipient is sent on its own entry. It carries a PIN only under
            // secure transfer, and a description only when SwitchToNameOfParties is on and a
            // description is set.
            foreach (RecipientWrapper recipientWrapper in Recipients)
            {
               RecipientParams recipientParams = null;

               if (SecureTransfer)
                  recipientParams = new RecipientParams(recipientWrapper.Address, recipientWrapper.Name, String.IsNullOrEmpty(recipientWrapper.PIN) ? PIN : recipientWrapper.PIN);
               else
                  recipientParams = new RecipientParams(recipientWrapper.Address, recipientWrapper.Name);

               if (AddinSettings.SwitchToNameOfParties && !String.IsNullOrEmpty(recipientWrapper.Description))
                  recipientParams.description = recipientWrapper.Description;

               sharingsParams.sharing.recipients.Add(recipientParams);
            }
         }

         // Blank or whitespace-only text is not sent, so the request keeps its own initial value
         // for that field.
         if (!String.IsNullOrWhiteSpace(Subject)) sharingsParams.sharing.subject = Subject;
         if (!String.IsNullOrWhiteSpace(Body)) sharingsParams.sharing.instructions = Body;
         if (!String.IsNullOrWhiteSpace(SenderName)) sharingsParams.sharing.sender_full_name = SenderName;

         sharingsParams.sharing.secure = SecureTransfer;

         // MinValue is the unset marker from defaultInit, so no date is sent unless one was
         // assigned.
         if (FutureSendDate != DateTime.MinValue) sharingsParams.sharing.future_send_date = FutureSendDate;

         // En and Fr each set exactly one of the two flags; None or any other value clears both.
         if (SendingLanguage == SendingLanguage.En)
         {
            sharingsParams.sharing.enable_french_only = false;
            sharingsParams.sharing.enable_english_only = true;
         }
         else if (SendingLanguage == SendingLanguage.Fr)
         {
            sharingsParams.sharing.enable_french_only = true;
            sharingsParams.sharing.enable_english_only = false;
         }
         else // None
         {
            sharingsParams.sharing.enable_french_only = false;
            sharingsParams.sharing.enable_english_only = false;
         }

         return sharingsParams;
      }

      /// <summary>
      /// Uploads, builds and sends a sharing request. Every failure returns early with Errors
      /// filled in, before Successful is set.
      /// </summary>
      private ProcessingResult share()
      {
         AddinManager.Log.AddMessage("    MailItemWrapper.share started");
         ProcessingResult result = new ProcessingResult();

         try
         {
            if (!uploadAttachments())
            {
               AddinManager.Log.AddMessage("      MailItemWrapper.share.uploadAttachments ###failed###");
               result.Errors = strings.ErrorCantUploadAttachments;
               return result;
            }

            AddinManager.Log.AddMessage("      MailItemWrapper.share.WebServiceClient.Share started");
            SharingsResult sharingsResult = WebServiceClient.Share(getSharingsParams());

            // A null response means the call itself failed. The client's last error is preferred,
            // and the localized share error is the fallback.
            if (sharingsResult == null)
            {
               AddinManager.Log.AddMessage("      MailItemWrapper.share.WebServiceClient.Share ###result = null###");

               String wsError = WebServiceClient.GetLastError();

               if (!string.IsNullOrEmpty(wsError))
               {
                  result.Errors = wsError;
               }
               else
               {
                  result.Errors = strings.ErrorCantShare;
               }

               return result;
            }

            // A response that fails Valid() supplies its own errors, and the localized message is
            // used when those are empty.
            if (!sharingsResult.Valid())
            {
               result.Errors = sharingsResult.GetErrors();
               AddinManager.Log.AddMessage("      MailItemWrapper.share.WebServiceClient.Share ###result not valid### - " + result.Errors);
               if (String.IsNullOrEmpty(result.Errors)) result.Errors = strings.ErrorCantShare;
               return result;
            }

            // The result ID is reported before Successful is set, so Process sees success only
            // after the ID message has been sent.
            setResultID(sharingsResult.ID);
            AddinManager.Log.AddMessage("    MailItemWrapper.share.setResultID done");

            result.Successful = true;
            return result;
         }
         catch (ThreadAbortException ) 
         { 
            AddinManager.Log.AddMessage("    MailItemWrapper.share cancelled"); 
         }
         catch (Exception ex)
         {
            AddinManager.Log.AddException("MailItemWrapper.share", ex);            
         }

         // Reached only after a caught exception, because every other path returns inside the try.
         // The result is returned with whatever was set before the exception.
         AddinManager.Log.AddMessage("    MailItemWrapper.share ended");
         return result;
      }

      #endregion

      #region serve

      /// <summary>
      /// Uses the same recipient, text, date and language mapping as the sharing request. It adds
      /// the court, case, client and lawyer numbers, the show-internal-number flag and the
      /// collaborator IDs, and sends no document expiration.
      /// </summary>
      private ServingsParams getServingsParams()
      {
         ServingsParams servingsParameters = new ServingsParams();

         servingsParameters.serving.court_file_number = CourtFileNumber;
         servingsParameters.serving.internal_file_number = InternalCaseNumber;
         servingsParameters.serving.case_name = CaseName;
         servingsParameters.serving.client_number = ClientNumber;
         servingsParameters.serving.lawyer_number = LawyerNumber;
         servingsParameters.serving.enable_replies = EnableReplies;

         if (Attachments != null)
         {
            foreach (AttachmentWrapper attachment in Attachments)
            {
               if (!String.IsNullOrEmpty(attachment.DocumentID))
                  servingsParameters.serving.document_ids.Add(attachment.DocumentID);
            }
         }

         if (!String.IsNullOrEmpty(RecipientsListID))
         {
            servingsParameters.serving.recipient_list_id = RecipientsListID;

            if (SecureTransfer)
            {
               servingsParameters.serving.recipient_list_pins = new Dictionary<string, string>();

               foreach (RecipientWrapper recipientWrapper in Recipients)
               {
                  servingsParameters.serving.recipient_list_pins.Add(recipientWrapper.Address, String.IsNullOrEmpty(recipientWrapper.PIN) ? PIN : recipientWrapper.PIN);
               }
            }
         }
         else
         {
            foreach (RecipientWrapper recipientWrapper in Recipients)
            {
               RecipientParams recipientParams = null;

               if (SecureTransfer)
                  recipientParams = new RecipientParams(recipientWrapper.Address, recipientWrapper.Name, String.IsNullOrEmpty(recipientWrapper.PIN) ? PIN : recipientWrapper.PIN);
               else
                  recipientParams = new RecipientParams(recipientWrapper.Address, recipientWrapper.Name);

               if (AddinSettings.SwitchToNameOfParties && !String.IsNullOrEmpty(recipientWrapper.Description))
                  recipientParams.description = recipientWrapper.Description;

               servingsParameters.serving.recipients.Add(recipientParams);
            }
         }

         if (!String.IsNullOrWhiteSpace(Subject)) servingsParameters.serving.subject = Subject;
         if (!String.IsNullOrWhiteSpace(Body)) servingsParameters.serving.instructions = Body;
         if (!String.IsNullOrWhiteSpace(SenderName)) servingsParameters.serving.sender_full_name = SenderName;

         servingsParameters.serving.secure = SecureTransfer;
         servingsParameters.serving.show_internal_file_number = ShowInternalFileNumber;

         if (FutureSendDate != DateTime.MinValue) servingsParameters.serving.future_send_date = FutureSendDate;

         // Collaborators are sent as their id values only when at least one is present; otherwise
         // the field keeps the request's initial value.
         if (Collaborators != null && Collaborators.Count > 0)
         {
            servingsParameters.serving.collaborator_user_ids = new List<string>(Collaborators.Select(x => x.id));
         }

         if (SendingLanguage == SendingLanguage.En)
         {
            servingsParameters.serving.enable_french_only = false;
            servingsParameters.serving.enable_english_only = true;
         }
         else if (SendingLanguage == SendingLanguage.Fr)
         {
            servingsParameters.serving.enable_french_only = true;
            servingsParameters.serving.enable_english_only = false;
         }
         else // None
         {
            servingsParameters.serving.enable_french_only = false;
            servingsParameters.serving.enable_english_only = false;
         }

         return servingsParameters;
      }

      /// <summary>
      /// Follows the same flow as share, without the progress logging: upload, build, send, then
      /// report the result ID. Errors fall back to the localized serve message.
      /// </summary>
      private ProcessingResult serve()
      {
         ProcessingResult result = new ProcessingResult();

         try
         {
            if (!uploadAttachments())
            {
               result.Errors = strings.ErrorCantUploadAttachments;
               return result;
            }

            ServingsResult servingsResult = WebServiceClient.Serve(getServingsParams());

            if(servingsResult == null)
            {
               
               String wsError = WebServiceClient.GetLastError();

               if (!string.IsNullOrEmpty(wsError))
               {
                  result.Errors = wsError;
               }
               else
               {
                  result.Errors = strings.ErrorCantServe;
               }

               return result;
            }

            if (!servingsResult.Valid())
            {
               result.Errors = servingsResult.GetErrors();
               if (String.IsNullOrEmpty(result.Errors)) result.Errors = strings.ErrorCantServe;
               return result;
            }

            setResultID(servingsResult.ID);

            result.Successful = true;
            return result;
         }
         catch (ThreadAbortException) { }
         catch (Exception ex)
         {
            AddinManager.Log.AddException("MailItemWrapper.serve", ex);            
         }

         return result;
      }

      #endregion

      #region consent

      /// <summary>
      /// Mirrors the serving request under consent_request, with the individual recipients sent as
      /// consentors.
      /// </summary>
      private ConsentRequestsParams getConsentParams()
      {
         ConsentRequestsParams consentParameters = new ConsentRequestsParams();

         consentParameters.consent_request.court_file_number = CourtFileNumber;
         consentParameters.consent_request.internal_file_number = InternalCaseNumber;
         consentParameters.consent_request.case_name = CaseName;
         consentParameters.consent_request.client_number = ClientNumber;
         consentParameters.consent_request.lawyer_number = LawyerNumber;
         consentParameters.consent_request.enable_replies = EnableReplies;

         if (Attachments != null)
         {
            foreach (AttachmentWrapper attachment in Attachments)
            {
               if (!String.IsNullOrEmpty(attachment.DocumentID))
               {
                  // The ID list is created only when the first uploaded ID is found. With no
                  // uploaded documents, document_ids keeps its initial value.
                  if (consentParameters.consent_request.document_ids == null) consentParameters.consent_request.document_ids = new List<string>();
                  consentParameters.consent_request.document_ids.Add(attachment.DocumentID);
               }
            }
         }

         if (!String.IsNullOrEmpty(RecipientsListID))
         {
            consentParameters.consent_request.recipient_list_id = RecipientsListID;

            if (SecureTransfer)
            {
               consentParameters.consent_request.recipient_list_pins = new Dictionary<string, string>();

               foreach (RecipientWrapper recipientWrapper in Recipients)
               {
                  consentParameters.consent_request.recipient_list_pins.Add(recipientWrapper.Address, String.IsNullOrEmpty(recipientWrapper.PIN) ? PIN : recipientWrapper.PIN);
               }
            }
         }
         else
         {
            foreach (RecipientWrapper recipientWrapper in Recipients)
            {
               RecipientParams recipientParams = null;

               if (SecureTransfer)
                  recipientParams = new RecipientParams(recipientWrapper.Address, recipientWrapper.Name, String.IsNullOrEmpty(recipientWrapper.PIN) ? PIN : recipientWrapper.PIN);
               else
                  recipientParams = new RecipientParams(recipientWrapper.Address, recipientWrapper.Name);

               if (AddinSettings.SwitchToNameOfParties && !String.IsNullOrEmpty(recipientWrapper.Description))
                  recipientParams.description = recipientWrapper.Description;

               consentParameters.consent_request.consentors.Add(recipientParams);
            }
         }

         if (!String.IsNullOrWhiteSpace(Subject)) consentParameters.consent_request.subject = Subject;
         if (!String.IsNullOrWhiteSpace(Body)) consentParameters.consent_request.instructions = Body;
         if (!String.IsNullOrWhiteSpace(SenderName)) consentParameters.consent_request.sender_full_name = SenderName;

         consentParameters.consent_request.secure = SecureTransfer;
         consentParameters.consent_request.show_internal_file_number = ShowInternalFileNumber;

         if (FutureSendDate != DateTime.MinValue) consentParameters.consent_request.future_send_date = FutureSendDate;

         if (Collaborators != null && Collaborators.Count > 0)
         {
            consentParameters.consent_request.collaborator_user_ids = new List<string>(Collaborators.Select(x => x.id));
         }

         if (SendingLanguage == SendingLanguage.En)
         {
            consentParameters.consent_request.enable_french_only = false;
            consentParameters.consent_request.enable_english_only = true;
         }
         else if (SendingLanguage == SendingLanguage.Fr)
         {
            consentParameters.consent_request.enable_french_only = true;
            consentParameters.consent_request.enable_english_only = false;
         }
         else // None
         {
            consentParameters.consent_request.enable_french_only = false;
            consentParameters.consent_request.enable_english_only = false;
         }

         return consentParameters;
      }

      /// <summary>
      /// Same flow as serve, sending a consent request and falling back to the localized consent
      /// error.
      /// </summary>
      private ProcessingResult consent()
      {
         ProcessingResult result = new ProcessingResult();

         try
         {
            if (!uploadAttachments())
            {
               result.Errors = strings.ErrorCantUploadAttachments;
               return result;
            }

            ConsentRequestsResult consentResult = WebServiceClient.Consent(getConsentParams());

            if(consentResult == null)
            {
               String wsError = WebServiceClient.GetLastError();

               if (!string.IsNullOrEmpty(wsError))
               {
                  result.Errors = wsError;
               }
               else
               {
                  result.Errors = strings.ErrorCantConsent;
               }

               return result;
            }

            if (!consentResult.Valid())
            {
               result.Errors = consentResult.GetErrors();
               if (String.IsNullOrEmpty(result.Errors)) result.Errors = strings.ErrorCantConsent;
               return result;
            }

            setResultID(consentResult.ID);

            result.Successful = true;
            return result;
         }
         catch (ThreadAbortException) { }
         catch (Exception ex)
         {
            AddinManager.Log.AddException("MailItemWrapper.consent", ex);
         }

         return result;
      }

      #endregion

      #region file

      /// <summary>
      /// A filing sends either the uploaded document IDs or a pickup address, never both.
      /// Individual recipients carry neither a PIN nor a description. Unlike the other builders, it
      /// checks Recipients for null, and it sends no language, send date or collaborators.
      /// </summary>
      private FilingsParams getFilingsParams()
      {
         FilingsParams filingParams = new FilingsParams();

         filingParams.filing.court_file_number = CourtFileNumber;
         filingParams.filing.internal_file_number = InternalCaseNumber;
         filingParams.filing.case_name = CaseName;

         filingParams.filing.pickup_documents = PickupDocument;

         // When documents are picked up, the IDs from the upload that file() always runs first are
         // not included.
         if (!PickupDocument)
         {
            if (Attachments != null)
            {
               foreach (AttachmentWrapper attachment in Attachments)
               {
                  if (!String.IsNullOrEmpty(attachment.DocumentID))
                     filingParams.filing.document_ids.Add(attachment.DocumentID);
               }
            }
         }
         else
         {
            filingParams.filing.pickup_city = PickupCity;
            filingParams.filing.pickup_postal_code = PickupPostalCode;
            filingParams.filing.pickup_street_address = PickupAddress;
         }

         // A list ID takes precedence; recipients are listed one by one only when no list ID is
         // set.
         if (!String.IsNullOrEmpty(RecipientsListID))
         {
            filingParams.filing.recipient_list_id = RecipientsListID;
         }
         else if (Recipients != null)
         {
            foreach (RecipientWrapper recipientWrapper in Recipients)
            {
               filingParams.filing.recipients.Add(new RecipientParams(recipientWrapper.Address, recipientWrapper.Name));
            }
         }

         filingParams.filing.courthouse_id = CourthouseID;
         filingParams.filing.filing_method_id = FilingMethodID;

         if (!String.IsNullOrWhiteSpace(Subject)) filingParams.filing.subject = Subject;
         if (!String.IsNullOrWhiteSpace(Body)) filingParams.filing.instructions = Body;
         if (!String.IsNullOrWhiteSpace(SenderName)) filingParams.filing.sender_full_name = SenderName;

         filingParams.filing.secure = SecureTransfer;

         return filingParams;
      }

      /// <summary>
      /// Attachments are uploaded even when PickupDocument is set; only the request builder decides
      /// whether their IDs are sent.
      /// </summary>
      private ProcessingResult file()
      {
         ProcessingResult result = new ProcessingResult();

         try
         {
            if (!uploadAttachments())
            {
               result.Errors = strings.ErrorCantUploadAttachments;
               return result;
            }

            FilingsResult filingResult = WebServiceClient.File(getFilingsParams());

            if (filingResult == null)
            {
               String wsError = WebServiceClient.GetLastError();

               if (!string.IsNullOrEmpty(wsError))
               {
                  result.Errors = wsError;
               }
               else
               {
                  result.Errors = strings.ErrorCantFile;
               }

               return result;
            }

            if (!filingResult.Valid())
            {
               result.Errors = filingResult.GetErrors();
               if (String.IsNullOrEmpty(result.Errors)) result.Errors = strings.ErrorCantFile;
               return result;
            }

            setResultID(filingResult.ID);

            result.Successful = true;
            return result;
         }
         catch (ThreadAbortException) { }
         catch (Exception ex)
         {
            AddinManager.Log.AddException("MailItemWrapper.file", ex);            
         }

         return result;
      }

      #endregion
   }
}

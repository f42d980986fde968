/*
 * Backs an Outlook pane, built on Add-in Express's ADXOlForm, that edits case, filing, sharing and
 * delivery details for the mail item currently shown, and stores them on that item as string user
 * properties. When the pane is shown, onAfterFormShow calls UpdateInfo, which sets Status, reads
 * the item's properties into the controls through loadDataFields, and then lets updateControls
 * choose which panels are visible for that status. OnProcessWrite writes the controls back through
 * saveDataFields, and Check validates them before the item is processed. The selfChange flag is
 * raised while code fills controls, so that change handlers don't mark the item modified. Any
 * layout change goes through setHeightAsync, which posts a message that later runs setHeight.
 */
using AddinExpress.MSO;
using AddinExpress.OL;
using DallaZa.Properties;
using DallaZa.WebService;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Explorer = Microsoft.Office.Interop.Outlook.Explorer;
using Inspector = Microsoft.Office.Interop.Outlook.Inspector;
using Recipients = Microsoft.Office.Interop.Outlook.Recipients;

namespace DallaZa
{
    /// <summary>
    /// One instance serves one Outlook explorer or inspector pane. Its fields cache the state of
    /// whichever item was last loaded, and updatedForEntryID decides when that cache is refreshed
    /// from a different item.
    /// </summary>
    public class EvtenixForm : ADXOlForm
    {
        /// <summary>
        /// EntryID of the item whose properties are now in the controls. UpdateInfo compares
        /// against it so that repeated show events for the same item don't overwrite what the user
        /// has typed. Null or empty means nothing is loaded yet.
        /// </summary>
        private string updatedForEntryID = null;
        /// <summary>
        /// The form's own list of files to process, kept apart from the item's Outlook attachments.
        /// It is saved as JSON in a user property, and null and empty both mean no files.
        /// RemoveAttachment takes positions in this list, and AttachmentWrapper.Index values come
        /// from getNewIndex.
        /// </summary>
        private List<AttachmentWrapper> attachments = null;
        /// <summary>
        /// Raised while code, not the user, sets controls. onEditorTextChanged and
        /// onClearMetadataChecked return early while it is true, so loading an item or filling a
        /// combo does not call MakeChanged on the item.
        /// </summary>
        private bool selfChange = false;
        private bool _dragOver = false;
        /// <summary>
        /// Workflow status of the loaded item. UpdateInfo sets it before anything else because
        /// InternalCaseNumber, loadDataFields, updateControls, Check and checkAttachments all
        /// branch on it.
        /// </summary>
        public MailItemStatus Status = MailItemStatus.None;

        /// <summary>
        /// Saved recipient list that the current recipients were loaded from. saveDataFields keeps
        /// its id on the item only while the item's recipients still match it.
        /// </summary>
        public RecipientListResult recipientsList = null;
        /// <summary>
        /// Single PIN that covers every recipient without a PIN of their own when secure transfer
        /// is on. checkRecipients and editRecipients treat a non-empty value here as enough.
        /// </summary>
        private string pin = null;
        /// <summary>
        /// PINs keyed by recipient address, as editRecipients fills them. Null when nothing has
        /// been loaded or the saved JSON could not be read.
        /// </summary>
        private Dictionary<string, string> recipientPins = null;
        public List<CollaboratorResult> collaborators = null;

        /// <summary>
        /// Subscription to the current item's events. onAfterFormShow replaces it for actionable
        /// statuses and onAfterFormHide removes it, so at most one connection exists per form.
        /// </summary>
        private OutlookItemEventsClass itemEvents = null;

        /// <summary>
        /// Setter returns early when the value is unchanged. onDragOver, onDragDrop and onDragLeave
        /// are the writers.
        /// </summary>
        private bool dragOver
        {
            get { return _dragOver; }
            set
            {
                if (_dragOver == value)
                    return;
                _dragOver = value;
            }
        }

        public RecipientListResult RecipientsList { get => recipientsList; set => recipientsList = value; }
        public string PIN { get => pin; set => pin = value; }
        public Dictionary<string, string> RecipientPINs { get => recipientPins; set => recipientPins = value; }

        /// <summary>
        /// The setter maps null, which GetUserProperty returns for a missing property, to an empty
        /// string. A reload therefore clears text left over from the previous item.
        /// </summary>
        public string CourtFileNumber
        {
            get { return this.tbCourtFileNumber.Text; }
            set { this.tbCourtFileNumber.Text = value == null ? string.Empty : value; }
        }

        public string CaseName
        {
            get { return this.tbCaseName.Text; }
            set { this.tbCaseName.Text = value == null ? string.Empty : value; }
        }

        /// <summary>
        /// Two text boxes hold this value. Share, Sharing and Shared use the one on the sharing
        /// panel, and every other status uses tbInternalNumber. Example: with Status = Shared,
        /// loadDataFields writes the saved number into tbInternalNumberSharing, and saveDataFields
        /// reads it back from there. Status must therefore be set before loading or saving.
        /// </summary>
        public string InternalCaseNumber
        {
            get
            {
                if (Status == MailItemStatus.Share || Status == MailItemStatus.Sharing || Status == MailItemStatus.Shared)
                    return this.tbInternalNumberSharing.Text;
                return this.tbInternalNumber.Text;
            }
            set
            {
                if (Status == MailItemStatus.Share || Status == MailItemStatus.Sharing || Status == MailItemStatus.Shared)
                    this.tbInternalNumberSharing.Text = value == null ? string.Empty : value;
                else
                    this.tbInternalNumber.Text = value == null ? string.Empty : value;
            }
        }

        /// <summary>
        /// The getter returns null when nothing is selected. The setter selects an existing item
        /// that IndexOf finds equal to value, or else appends value and selects it. The value must
        /// not be null, because ComboBox item collections reject null items.
        /// </summary>
        public CourthouseResult Courthouse
        {
            get
            {
                if (this.cbCourthouse.SelectedItem == null)
                    return null;
                return this.cbCourthouse.SelectedItem as CourthouseResult;
            }
            set
            {
                int index = this.cbCourthouse.Items.IndexOf(value);
                if (index >= 0)
                {
                    this.cbCourthouse.SelectedIndex = index;
                }
                else
                {
                    index = this.cbCourthouse.Items.Add(value);
                    // Appending and selecting fires SelectedIndexChanged, which is wired to
                    // onEditorTextChanged. Raising selfChange here keeps the item from being
                    // marked modified for a value the code inserted.
                    this.selfChange = true;
                    this.cbCourthouse.SelectedIndex = index;
                    this.selfChange = false;
                }
            }
        }

        /// <summary>
        /// Mirrors Courthouse for the filing-method combo, including the append-and-select path
        /// guarded by selfChange.
        /// </summary>
        public FilingMethodResult FilingMethod
        {
            get
            {
                if (this.cbFilingMethod.SelectedItem == null)
                    return null;
                return this.cbFilingMethod.SelectedItem as FilingMethodResult;
            }
            set
            {
                int index = this.cbFilingMethod.Items.IndexOf(value);
                if (index >= 0)
                {
                    this.cbFilingMethod.SelectedIndex = index;
                }
                else
                {
                    index = this.cbFilingMethod.Items.Add(value);
                    this.selfChange = true;
                    this.cbFilingMethod.SelectedIndex = index;
                    this.selfChange = false;
                }
            }
        }

        /// <summary>
        /// enablePickupPanel is called directly because setting Checked to its current value raises
        /// no CheckedChanged event, and the pickup panel would otherwise keep a stale enabled
        /// state.
        /// </summary>
        public bool PickupDocument
        {
            get { return this.checkBoxPickup.Checked; }
            set
            {
                this.checkBoxPickup.Checked = value;
                this.enablePickupPanel();
            }
        }

        public string PickupAddress
        {
            get { return this.tbPickupAddress.Text; }
            set { this.tbPickupAddress.Text = value; }
        }

        public string PickupCity
        {
            get { return this.tbCity.Text; }
            set { this.tbCity.Text = value; }
        }

        public string PickupPostalCode
        {
            get { return this.tbPostalCode.Text; }
            set { this.tbPostalCode.Text = value; }
        }

        public string SenderName
        {
            get { return this.tbSender.Text; }
            set { this.tbSender.Text = value; }
        }

        public string Body
        {
            get { return this.tbBody.Text; }
            set { this.tbBody.Text = value; }
        }

        public bool SecureTransfer
        {
            get { return this.checkBoxSecure.Checked; }
            set { this.checkBoxSecure.Checked = value; }
        }

        public bool ShowInternalFileNumber
        {
            get { return this.checkBoxShowInternal.Checked; }
            set { this.checkBoxShowInternal.Checked = value; }
        }

        public string ClientNumber
        {
            get { return this.tbClientNumber.Text; }
            set { this.tbClientNumber.Text = value; }
        }

        public string LawyerNumber
        {
            get { return this.tbLawyerNumber.Text; }
            set { this.tbLawyerNumber.Text = value; }
        }

        public bool EnableReplies
        {
            get { return this.checkBoxEnableReplies.Checked; }
            set { this.checkBoxEnableReplies.Checked = value; }
        }

        /// <summary>
        /// tbExpiration ranges from 0 to 30. A value outside that range makes NumericUpDown throw,
        /// and the catch leaves the previous value in place. Example: setting 45 keeps whatever was
        /// shown before.
        /// </summary>
        public int DocumentsExpiration
        {
            get { return Convert.ToInt32(tbExpiration.Value); }
            set { try { tbExpiration.Value = value; } catch (Exception) { } }
        }

        /// <summary>
        /// Setting the list also rebuilds the collaborators label, so callers need no separate
        /// refresh.
        /// </summary>
        public List<CollaboratorResult> Collaborators
        {
            get { return this.collaborators; }
            set { this.collaborators = value; this.updateCollaboratorsPanel(); }
        }

        /// <summary>
        /// When the checkbox is ticked, the getter joins the date part of the date picker with the
        /// time of day of the time picker. Example: date picker on some day and time picker at
        /// 14:00 give that day at 14:00. When the box is clear, the getter returns
        /// DateTime.MinValue, which saveDataFields and Check read as no date. The setter replaces
        /// MinValue with now plus one day and leaves the checkbox alone.
        /// </summary>
        public DateTime FutureSendDate
        {
            get
            {
                if (checkBoxFutureSendDate.Checked)
                    return datePickerFutureSendDate.Value.Date + datePickerFutureSendTime.Value.TimeOfDay;
                return DateTime.MinValue;
            }
            set
            {
                if (value == DateTime.MinValue)
                    value = DateTime.Now.AddDays(1);
                datePickerFutureSendDate.Value = value.Date;
                datePickerFutureSendTime.Value = value.Date + value.TimeOfDay;
            }
        }

        /// <summary>
        /// Reads En or Fr from their radio buttons, and anything else, including no button checked,
        /// counts as None. The setter clears all three buttons first so that exactly one ends up
        /// checked.
        /// </summary>
        public SendingLanguage SendingLanguage
        {
            get
            {
                if (radioLanguageEn.Checked)
                    return SendingLanguage.En;
                else if (radioLanguageFr.Checked)
                    return SendingLanguage.Fr;
                else
                    return SendingLanguage.None;
            }
            set
            {
                radioLanguageEn.Checked = false;
                radioLanguageFr.Checked = false;
                radioLanguageNone.Checked = false;

                if (value == SendingLanguage.En)
                    radioLanguageEn.Checked = true;
                else if (value == SendingLanguage.Fr)
                    radioLanguageFr.Checked = true;
                else
                    radioLanguageNone.Checked = true;
            }
        }

        /// <summary>
        /// InitializeComponent must run before any control is touched. fireSizeChanged stays false
        /// until the end, so size changes during setup don't post resize messages. Drag-and-drop is
        /// wired recursively over every control that exists at this point.
        /// </summary>
        public EvtenixForm()
        {
            fireSizeChanged = true;
            fireSizeChanged = false;
            InitializeComponent();

            this.Icon = AddinSettings.LogoIcon;
            // The case panel's ForeColor is red only for the Stg edition; in all other editions it
            // is transparent.
            this.panelCaseInformation.ForeColor = AddinSettings.AddinEdition == AddinEditions.Stg ? Color.Red : Color.Transparent;

            this.attachmentsControl.ParentForm = this;
            this.attachments = null;
            this.ApplyLanguage();
            this.connectDragDropEvents(this);
            panelMain.DragLeave += this.onDragLeave;
            fireSizeChanged = true;
            datePickerFutureSendTime.CustomFormat = getTimePickerFormat();
        }

        /// <summary>
        /// Gate for OnSizeChanged. It is false during construction and while setHeight runs, so the
        /// height that setHeight assigns does not post another resize and loop.
        /// </summary>
        private bool fireSizeChanged = false;

        /// <summary>
        /// Replaces every 'm' and 's' in the culture's short time pattern with a literal 0, so the
        /// picker shows whole hours. Example: "HH:mm" becomes "HH:00" and "h:mm tt" becomes "h:00
        /// tt". This matches the designer default "HH:00".
        /// </summary>
        private string getTimePickerFormat()
        {
            return CultureInfo.CurrentCulture.DateTimeFormat.ShortTimePattern.Replace("m", "0").Replace("s", "0");
        }

        /// <summary>
        /// Recurses through child controls so that a file dropped anywhere on the pane reaches
        /// onDragDrop. Only controls present when this runs are wired.
        /// </summary>
        private void connectDragDropEvents(Control control)
        {
            control.AllowDrop = true;
            control.DragOver += this.onDragOver;
            control.DragDrop += this.onDragDrop;
            foreach (Control c in control.Controls)
                connectDragDropEvents(c);
        }

        /// <summary>
        /// Rebuilds the attachment list from the item's Outlook attachments through
        /// GetAllAttachments. With transferFlag set, each new entry takes the ClearMetadata flag of
        /// the old entry that IndexOf finds equal to it, so the user's metadata choices survive the
        /// rebuild. The COM item is released in finally on every path.
        /// </summary>
        private void updateAttachmentsList(bool transferFlag)
        {
            object comObject = null;
            try
            {
                comObject = GetItem();
                if (comObject == null)
                    return;
                List<AttachmentWrapper> oldAttachments = null;
                if (transferFlag)
                    oldAttachments = attachments;
                attachments = OutlookUtils.GetAllAttachments(comObject, false);
                if (transferFlag)
                {
                    foreach (var item in attachments)
                    {
                        int index = oldAttachments.IndexOf(item);
                        if (index >= 0 && index < oldAttachments.Count)
                            item.ClearMetadata = oldAttachments[index].ClearMetadata;
                    }
                }
                changeAttachmentsLinkState();
            }
            catch (Exception ex)
            {
                AddinManager.Log.AddException("EvtenixForm.updateAttachmentsList", ex);
            }
            finally
            {
                if (comObject != null)
                    Marshal.ReleaseComObject(comObject);
                comObject = null;
            }
        }

        /// <summary>
        /// Joins full_name values with ", " into the localized format. Example: collaborators A and
        /// B give the format applied to "A, B". A null or empty list clears the label.
        /// </summary>
        private void updateCollaboratorsPanel()
        {
            if (Collaborators == null || Collaborators.Count == 0)
            {
                labelCollaborators.Text = string.Empty;
                return;
            }
            labelCollaborators.Text = string.Format(strings.LabelCollaboratorsFormat,
                string.Join(", ", Collaborators.Select(x => x.full_name).ToArray()));
        }

        /// <summary>
        /// Sets all captions from the localized resources. When the service is not full, the case
        /// labels are then overwritten with file-number wording. Caption widths affect layout, so
        /// the link state and height are recomputed at the end.
        /// </summary>
        public void ApplyLanguage()
        {
            this.labelCaseName.Text = AddinSettings.SwitchToNameOfParties ? strings.LabelNameOfParties : strings.LabelCaseName;
            this.labelInternalNumber.Text = strings.LabelInternalCaseNumber;
            this.labelInternalNumberSharing.Text = strings.LabelInternalCaseNumber;
            this.labelCaseNumber.Text = strings.LabelCourtFileNumber;
            this.checkBoxClearMetadata.Text = strings.CheckClearMetadata;
            this.linkSelectAttachments.Text = strings.LinkAttachmentsAll;
            this.labelTitle.Text = strings.ButtonShare;
            this.bSaveAddinLog.Text = strings.ButtonSaveLog;
            this.labelEditRecipients.Text = strings.LabelEditRecipients;
            this.labelSelectRecipients.Text = strings.LabelSelectRecipients;
            this.buttonEditRecipients.Text = strings.ButtonEditRecipients;
            this.buttonLoadRecipients.Text = strings.ButtonLoadRecipients;
            this.buttonCollaborators.Text = strings.ButtonSelectCollaborators;
            this.labelCollaborators.Text = string.Empty;
            this.labelAttached.Text = strings.LabelAttached;
            this.labelStatus.Text = strings.StatusShare;
            this.seeLessButton.Text = strings.SeeLess;
            this.labelPostalCode.Text = strings.LabelPostalCode;
            this.labelCity.Text = strings.LabelCity;
            this.labelPickupAddress.Text = strings.LabelPickupAddress;
            this.checkBoxPickup.Text = strings.CheckBoxPickup;
            this.labelCourthouse.Text = strings.LabelCourthouse;
            this.labelFilingMethod.Text = strings.LabelFilingMethod;
            this.labelSender.Text = strings.LabelSender;
            this.buttonFile.Text = MSOUtils.GetLabel("SendDefault", "Send");
            Image img = MSOUtils.GetImage("SendDefault", 32);
            this.buttonFile.Image = img;
            this.buttonFile.HighlightedImage = img;
            this.checkBoxSecure.Text = strings.CheckBoxSecureTransfer;
            this.checkBoxShowInternal.Text = strings.CheckBoxShowInternal;
            this.labelClientNumber.Text = strings.LabelClientNumber;
            this.labelLawyerNumber.Text = strings.LabelLawyerNumber;
            this.checkBoxEnableReplies.Text = strings.CheckBoxAllowReply;
            this.labelDocumentsExpiration.Text = strings.LabelDocumentsExpiration;
            this.checkBoxFutureSendDate.Text = strings.CheckBoxFutureSendDate;
            this.labelSendingLanguage.Text = strings.LabelSendingLanguage;
            this.radioLanguageFr.Text = strings.RadioLanguageFr;
            this.radioLanguageEn.Text = strings.RadioLanguageEn;
            this.radioLanguageNone.Text = strings.RadioLanguageNone;
            this.labelTags.Text = strings.LabelTags;
            this.buttonTagRecipient.Text = strings.ButtonTagRecipient;
            this.buttonTagRecipientEmail.Text = strings.ButtonTagRecipientEmail;
            this.buttonTagSender.Text = strings.ButtonTagSender;
            this.buttonTagOrganization.Text = strings.ButtonTagOrganization;

            if (!AddinSettings.FullService)
            {
                this.labelCaseName.Text = strings.LabelFileName;
                this.labelInternalNumber.Text = strings.LabelInternalFileNumber;
                this.labelInternalNumberSharing.Text = strings.LabelInternalFileNumber;
            }

            changeAttachmentsLinkState();
            setHeightAsync();
        }

        /// <summary>
        /// The returned COM object belongs to the caller, and every caller in this form releases it
        /// in a finally block. Exceptions are logged and turn into null, so callers only need to
        /// test for null.
        /// </summary>
        public object GetItem()
        {
            try
            {
                return OutlookUtils.GetCurrentItem(this.ExplorerObj as Explorer, this.InspectorObj as Inspector);
            }
            catch (Exception ex)
            {
                AddinManager.Log.AddException("EvtenixForm.GetMailItem", ex);
            }
            return null;
        }

        /// <summary>
        /// Maps each tag button to the placeholder text it inserts. Any other sender gives null,
        /// which insertTag ignores.
        /// </summary>
        private string getTagBySender(object sender)
        {
            if (sender == this.buttonTagRecipient)
                return "%{recipient_name}";
            if (sender == this.buttonTagRecipientEmail)
                return "%{recipient_address}";
            if (sender == this.buttonTagSender)
                return "%{sender_name}";
            if (sender == this.buttonTagOrganization)
                return "%{organization_name}";
            return null;
        }

        /// <summary>
        /// Gets a Word editor through late binding: the inspector's WordEditor when the pane is in
        /// an inspector, otherwise the explorer's inline-response editor. It inserts the tag at
        /// that editor through OutlookUtils.InsertText. There is no catch here, so errors propagate
        /// to the click handler. The finally block still releases the editor.
        /// </summary>
        private void insertTag(string tagString)
        {
            if (string.IsNullOrEmpty(tagString))
                return;
            object wordEditor = null;
            try
            {
                AddinManager.Log.AddMessage($"sf -- InspectorObj {this.InspectorObj != null}");
                if (this.InspectorObj != null)
                {
                    wordEditor = this.InspectorObj.GetType().InvokeMember(
                        "WordEditor", BindingFlags.GetProperty, null, this.InspectorObj, null);
                }
                else if (this.ExplorerObj != null)
                {
                    wordEditor = this.ExplorerObj.GetType().InvokeMember(
                        "ActiveInlineResponseWordEditor", BindingFlags.GetProperty, null, this.ExplorerObj, null);
                }
                if (wordEditor == null)
                    return;

                OutlookUtils.InsertText(wordEditor, tagString);
            }
            finally
            {
                if (wordEditor != null)
                    Marshal.ReleaseComObject(wordEditor);
                wordEditor = null;
            }
        }

        /// <summary>
        /// Writes every control value to the item as string user properties, the reverse of
        /// loadDataFields. Booleans are stored as "true" or "false", and the collections are stored
        /// as JSON, or as an empty string when empty. Errors are logged and the item is released in
        /// finally.
        /// </summary>
        private void saveDataFields()
        {
            object comObject = null;
            try
            {
                comObject = this.GetItem();
                if (comObject == null)
                    return;
                // A remembered recipient list stays linked only while it still matches the item's
                // recipients exactly: the same count, and every list entry found among the current
                // recipients. Example: a three-person list against four recipients on the item is
                // dropped, and its id property is deleted.
                if (this.RecipientsList != null)
                {
                    List<RecipientWrapper> wrappers = OutlookUtils.GetAllRecipients(comObject);
                    if (this.RecipientsList.recipients_count != wrappers.Count)
                        this.RecipientsList = null;

                    else
                    {
                        foreach (RecipientResult result in this.RecipientsList.recipients)
                        {
                            RecipientWrapper wrapper = new RecipientWrapper(result.full_name, result.email, RecipientPINs);
                            if (!wrappers.Contains(wrapper))
                            {
                                this.RecipientsList = null;
                                break;
                            }
                        }
                    }

                    if (this.RecipientsList != null)
                        OutlookUtils.AddUserProperty(comObject, "Evtenix-recipients-list-id", this.RecipientsList.id);
                    else
                        OutlookUtils.DeleteUserProperty(comObject, "Evtenix-recipients-list-id");
                }
                OutlookUtils.AddUserProperty(comObject, "Evtenix-court-number", this.CourtFileNumber);
                OutlookUtils.AddUserProperty(comObject, "Evtenix-case-name", this.CaseName);
                OutlookUtils.AddUserProperty(comObject, "Evtenix-internal-number", this.InternalCaseNumber);
                OutlookUtils.AddUserProperty(comObject, "Evtenix-sender-full-name", this.SenderName);
                // Courthouse and filing method are written only when selected. With no selection,
                // the values stored earlier on the item stay as they are.
                if (this.Courthouse != null)
                {
                    OutlookUtils.AddUserProperty(comObject, "Evtenix-courthouse-id", this.Courthouse.id);
                    OutlookUtils.AddUserProperty(comObject, "Evtenix-courthouse-name", this.Courthouse.name);
                }
                if (this.FilingMethod != null)
                {
                    OutlookUtils.AddUserProperty(comObject, "Evtenix-filingmethod-id", this.FilingMethod.id);
                    OutlookUtils.AddUserProperty(comObject, "Evtenix-filingmethod-name", this.FilingMethod.name);
                }
                OutlookUtils.AddUserProperty(comObject, "Evtenix-pickup-document", this.PickupDocument ? "true" : "false");
                OutlookUtils.AddUserProperty(comObject, "Evtenix-pickupaddress-name", this.PickupAddress);
                OutlookUtils.AddUserProperty(comObject, "Evtenix-pickupcity-name", this.PickupCity);
                OutlookUtils.AddUserProperty(comObject, "Evtenix-pickuppostalcode-name", this.PickupPostalCode);
                OutlookUtils.AddUserProperty(comObject, "Evtenix-secure-transfer", this.SecureTransfer ? "true" : "false");
                // An empty PIN writes nothing, so a PIN stored earlier on the item stays as it is.
                if (!string.IsNullOrEmpty(PIN))
                    OutlookUtils.AddUserProperty(comObject, "Evtenix-secure-pin", PIN);
                OutlookUtils.AddUserProperty(comObject, "Evtenix-show-internal-file-number", this.ShowInternalFileNumber ? "true" : "false");
                OutlookUtils.AddUserProperty(comObject, "Evtenix-client-number", this.ClientNumber);
                OutlookUtils.AddUserProperty(comObject, "Evtenix-lawyer-number", this.LawyerNumber);
                OutlookUtils.AddUserProperty(comObject, "Evtenix-enable-replies", this.EnableReplies ? "true" : "false");
                // MinValue means no future date, so the property is removed rather than written as
                // a sentinel.
                if (FutureSendDate != DateTime.MinValue)
                    OutlookUtils.AddUserProperty(comObject, "Evtenix-future-send-date", Utils.DateToString(FutureSendDate));
                else
                    OutlookUtils.DeleteUserProperty(comObject, "Evtenix-future-send-date");
                OutlookUtils.AddUserProperty(comObject, "Evtenix-documents-expiration", this.DocumentsExpiration.ToString());
                // The language is stored as its integer enum value, which loadDataFields casts
                // back.
                OutlookUtils.AddUserProperty(comObject, "Evtenix-sending-language", Convert.ToInt32(this.SendingLanguage).ToString());

                string serializedPins = string.Empty;
                if (this.RecipientPINs != null && this.RecipientPINs.Count > 0)
                    serializedPins = JsonConvert.SerializeObject(this.RecipientPINs, Formatting.None);
                OutlookUtils.AddUserProperty(comObject, "Evtenix-pins", serializedPins);

                string serializedAttachments = string.Empty;
                if (this.attachments != null && attachments.Count > 0)
                    serializedAttachments = JsonConvert.SerializeObject(this.attachments, Formatting.None);
                OutlookUtils.AddUserProperty(comObject, "Evtenix-attachments", serializedAttachments);

                string serializedCollaborators = string.Empty;
                if (this.collaborators != null && collaborators.Count > 0)
                    serializedCollaborators = JsonConvert.SerializeObject(this.collaborators, Formatting.None);
                OutlookUtils.AddUserProperty(comObject, "Evtenix-collaborators", serializedCollaborators);

                // Only File status shows the body editor, so only then is the item's Body
                // overwritten with its text.
                if (this.Status == MailItemStatus.File)
                    comObject.GetType().InvokeMember("Body", BindingFlags.SetProperty, null, comObject, new object[] { Body });
            }
            catch (Exception ex)
            {
                AddinManager.Log.AddException("EvtenixForm.saveDataFields", ex);
            }
            finally
            {
                if (comObject != null)
                    Marshal.ReleaseComObject(comObject);
                comObject = null;
            }
        }

        /// <summary>
        /// Reads the item's user properties into the controls. selfChange stays raised throughout,
        /// so the change handlers stay quiet while values are filled in. A missing property comes
        /// back as null and clears text fields, and booleans are true only for the exact string
        /// "true". It must run after Status is set, because InternalCaseNumber and the Body read
        /// depend on it.
        /// </summary>
        private void loadDataFields(object item)
        {
            this.selfChange = true;

            string recipientId = OutlookUtils.GetUserProperty(item, "Evtenix-recipients-list-id");
            if (recipientId != null && !string.IsNullOrEmpty(recipientId))
                this.RecipientsList = new RecipientListResult(recipientId);
            this.CourtFileNumber = OutlookUtils.GetUserProperty(item, "Evtenix-court-number");
            this.CaseName = OutlookUtils.GetUserProperty(item, "Evtenix-case-name");
            this.InternalCaseNumber = OutlookUtils.GetUserProperty(item, "Evtenix-internal-number");
            this.SenderName = OutlookUtils.GetUserProperty(item, "Evtenix-sender-full-name");
            string courthouseId = OutlookUtils.GetUserProperty(item, "Evtenix-courthouse-id");
            string courthouseName = OutlookUtils.GetUserProperty(item, "Evtenix-courthouse-name");
            // Both the id and the name must be present. The rebuilt object then either matches an
            // existing combo entry or is appended by the property setter.
            if (courthouseId != null && courthouseName != null)
                this.Courthouse = new CourthouseResult(courthouseId, courthouseName);
            string filingMethodId = OutlookUtils.GetUserProperty(item, "Evtenix-filingmethod-id");
            string filingMethodName = OutlookUtils.GetUserProperty(item, "Evtenix-filingmethod-name");
            if (filingMethodId != null && filingMethodName != null)
                this.FilingMethod = new FilingMethodResult(filingMethodId, filingMethodName);
            string pickupDocument = OutlookUtils.GetUserProperty(item, "Evtenix-pickup-document");
            this.PickupDocument = pickupDocument != null && pickupDocument == "true";
            this.PickupAddress = OutlookUtils.GetUserProperty(item, "Evtenix-pickupaddress-name");
            this.PickupCity = OutlookUtils.GetUserProperty(item, "Evtenix-pickupcity-name");
            this.PickupPostalCode = OutlookUtils.GetUserProperty(item, "Evtenix-pickuppostalcode-name");
            string secureTransfer = OutlookUtils.GetUserProperty(item, "Evtenix-secure-transfer");
            this.SecureTransfer = secureTransfer != null && secureTransfer == "true";
            PIN = OutlookUtils.GetUserProperty(item, "Evtenix-secure-pin");
            string showInternalNumber = OutlookUtils.GetUserProperty(item, "Evtenix-show-internal-file-number");
            this.ShowInternalFileNumber = showInternalNumber != null && showInternalNumber == "true";
            this.ClientNumber = OutlookUtils.GetUserProperty(item, "Evtenix-client-number");
            this.LawyerNumber = OutlookUtils.GetUserProperty(item, "Evtenix-lawyer-number");
            string enableReplies = OutlookUtils.GetUserProperty(item, "Evtenix-enable-replies");
            this.EnableReplies = enableReplies != null && enableReplies == "true";
            // A saved date ticks the checkbox and restores that date. Otherwise the pickers
            // default to today at the current hour plus two, with minutes dropped. Example: at
            // 15:40 the default is 17:00 today, and at 23:10 Date.AddHours(25) gives 01:00
            // tomorrow.
            string savedFutureSendDate = OutlookUtils.GetUserProperty(item, "Evtenix-future-send-date");
            if (savedFutureSendDate != null && !string.IsNullOrEmpty(savedFutureSendDate))
            {
                checkBoxFutureSendDate.Checked = true;
                FutureSendDate = Utils.StringToDate(savedFutureSendDate);
            }
            else
            {
                checkBoxFutureSendDate.Checked = false;
                FutureSendDate = DateTime.Now.Date.AddHours(DateTime.Now.Hour + 2);
            }
            string docExpiration = OutlookUtils.GetUserProperty(item, "Evtenix-documents-expiration");
            // A missing value becomes 0. Text that is not a number throws in Convert.ToInt32, and
            // the catch keeps the value already shown.
            try { DocumentsExpiration = docExpiration == null ? 0 : Convert.ToInt32(docExpiration); }
            catch (Exception) { }
            string sendingLanguage = OutlookUtils.GetUserProperty(item, "Evtenix-sending-language");
            if (sendingLanguage != null && !string.IsNullOrEmpty(sendingLanguage))
                this.SendingLanguage = (SendingLanguage)Convert.ToInt32(sendingLanguage);
            else
                this.SendingLanguage = SendingLanguage.None;

            // Reset to null first so that a missing property, which makes DeserializeObject throw,
            // or unreadable JSON cannot leave the previous item's PINs in place.
            this.RecipientPINs = null;
            string serializedPins = OutlookUtils.GetUserProperty(item, "Evtenix-pins");
            try { this.RecipientPINs = JsonConvert.DeserializeObject<Dictionary<string, string>>(serializedPins); }
            catch (Exception) { }

            // Cleared first for the same reason. Each assignment also refreshes the collaborators
            // label.
            this.Collaborators = null;
            string serializedCollaborators = OutlookUtils.GetUserProperty(item, "Evtenix-collaborators");
            try { this.Collaborators = JsonConvert.DeserializeObject<List<CollaboratorResult>>(serializedCollaborators); }
            catch (Exception) { }

            this.attachments = null;
            string serializedAttachments = OutlookUtils.GetUserProperty(item, "Evtenix-attachments");
            // JSON is tried first. If that fails, the text is read as names separated by ", ",
            // each becoming an entry whose name and path are both that name, with index 0 and both
            // flags false. Example: "a.pdf, b.docx" gives two such entries.
            if (serializedAttachments != null && !string.IsNullOrEmpty(serializedAttachments))
            {
                try { attachments = JsonConvert.DeserializeObject<List<AttachmentWrapper>>(serializedAttachments); }
                catch (Exception) { }
                if (attachments == null)
                {
                    try
                    {
                        string[] names = serializedAttachments.Split(new string[] { ", " }, StringSplitOptions.RemoveEmptyEntries);
                        attachments = new List<AttachmentWrapper>();
                        foreach (var name in names)
                            attachments.Add(new AttachmentWrapper(name, name, 0, false, false));
                    }
                    catch (Exception) { }
                }
            }
            this.changeAttachmentsLinkState();

            // Only File status shows the body editor, so only then is the item's Body read into it
            // through late binding.
            if (this.Status == MailItemStatus.File)
                this.Body = item.GetType().InvokeMember("Body", BindingFlags.GetProperty, null, item, new object[0]).ToString();

            this.selfChange = false;
        }

        /// <summary>
        /// Saves the controls to the item, then asks AddinManager to refresh for the current
        /// selection.
        /// </summary>
        public void OnProcessWrite()
        {
            this.saveDataFields();
            AddinManager.UpdateSelection();
        }

        /// <summary>
        /// With no attachments, File status passes only when pickup is ticked; in every other
        /// status a warning is shown and false is returned. Any non-empty list passes.
        /// </summary>
        private bool checkAttachments(object item)
        {
            if (this.attachments == null || this.attachments.Count == 0)
            {
                if (Status == MailItemStatus.File)
                {
                    if (this.checkBoxPickup.Checked)
                        return true;
                    Messages.ShowWarning(strings.WarningNoAttachmentsFilling);
                    return false;
                }
                Messages.ShowWarning(strings.WarningNoAttachments);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Returns 0 when recipients are fine, 1 when there are none (its warning is already
        /// shown), 2 when some recipient lacks a name or the name equals the address, and 3 when
        /// secure transfer is on and some recipient has no PIN while the shared PIN is also empty.
        /// The name test wins over the PIN test. Example: a recipient whose name is their address
        /// gives 2. Exceptions are logged and yield 0.
        /// </summary>
        private int checkRecipients(object item)
        {
            Recipients recipients = null;
            try
            {
                recipients = item.GetType().InvokeMember("Recipients", BindingFlags.GetProperty, null, item, new object[0]) as Recipients;
                if (recipients.Count == 0)
                {
                    Messages.ShowWarning(strings.WarningNoRecipients);
                    return 1;
                }
                List<RecipientWrapper> wrappers = OutlookUtils.GetAllRecipients(recipients, this.RecipientPINs);
                bool nameIsEmpty = false;
                bool pinIsEmpty = false;
                if (wrappers != null)
                {
                    foreach (RecipientWrapper wrapper in wrappers)
                    {
                        if (string.IsNullOrEmpty(wrapper.Name) || wrapper.Name == wrapper.Address)
                            nameIsEmpty = true;
                        if (string.IsNullOrEmpty(wrapper.PIN))
                            pinIsEmpty = true;
                    }
                }
                if (nameIsEmpty)
                    return 2;
                if (SecureTransfer)
                {
                    if (pinIsEmpty && string.IsNullOrEmpty(this.PIN))
                        return 3;
                }
            }
            catch (Exception ex)
            {
                AddinManager.Log.AddException("EvtenixForm.Check ex", ex);
            }
            finally
            {
                if (recipients != null)
                    Marshal.ReleaseComObject(recipients);
                recipients = null;
            }
            return 0;
        }

        /// <summary>
        /// Runs the checks for the current status before processing and shows a warning for the
        /// first failure. It returns false when no item can be read.
        /// </summary>
        public bool Check()
        {
            object comObject = null;
            try
            {
                comObject = this.GetItem();
                if (comObject == null)
                    return false;
                // These are the statuses that send to recipients. They need a future date later
                // than now, when one is set, and valid recipients.
                if (this.Status == MailItemStatus.Serve || this.Status == MailItemStatus.Share
                    || this.Status == MailItemStatus.LargeShare || this.Status == MailItemStatus.Consent)
                {
                    if (FutureSendDate != DateTime.MinValue && FutureSendDate <= DateTime.Now)
                    {
                        Messages.ShowWarning(strings.WarningSelectFutureDate);
                        return false;
                    }
                    // Codes 2 and 3 open the recipients dialog, with the PIN field focused for 3,
                    // and validation continues only if editRecipients returns true.
                    int recipientCheck = checkRecipients(comObject);
                    if (recipientCheck == 1)
                        return false;
                    else if (recipientCheck == 2)
                    {
                        Messages.ShowWarning(strings.WarningFillAllNames);
                        if (!this.editRecipients())
                            return false;
                    }
                    else if (recipientCheck == 3)
                    {
                        Messages.ShowWarning(strings.WarningFillPIN);
                        if (!this.editRecipients(true))
                            return false;
                    }
                }
                // Among the sending statuses, only Share requires attachments at this point.
                if (this.Status == MailItemStatus.Share && !this.checkAttachments(comObject))
                    return false;
                if (this.Status == MailItemStatus.File)
                {
                    // The id "-1" is the placeholder that tryLoadFilingInformation shows while
                    // loading. Either that or an empty id means no real courthouse or filing
                    // method has been chosen.
                    if (this.Courthouse == null || string.IsNullOrEmpty(this.Courthouse.id) || this.Courthouse.id == "-1")
                    {
                        Messages.ShowWarning(strings.WarningFillCourthouse);
                        return false;
                    }
                    if (this.FilingMethod == null || string.IsNullOrEmpty(this.FilingMethod.id) || this.FilingMethod.id == "-1")
                    {
                        Messages.ShowWarning(strings.WarningFillFilingMethod);
                        return false;
                    }
                    if (checkBoxPickup.Checked)
                    {
                        // Pickup fields count as missing when empty or whitespace only. They are
                        // checked only when pickup is ticked.
                        if (string.IsNullOrWhiteSpace(tbPickupAddress.Text))
                        {
                            Messages.ShowWarning(strings.WarningFillPickupAddress);
                            return false;
                        }
                        if (string.IsNullOrWhiteSpace(tbCity.Text))
                        {
                            Messages.ShowWarning(strings.WarningFillCity);
                            return false;
                        }
                        if (string.IsNullOrWhiteSpace(tbPostalCode.Text))
                        {
                            Messages.ShowWarning(strings.WarningFillPostalCode);
                            return false;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                AddinManager.Log.AddException("EvtenixForm.Check", ex);
            }
            finally
            {
                if (comObject != null)
                    Marshal.ReleaseComObject(comObject);
                comObject = null;
            }
            return true;
        }

        public void UpdateInfo(MailItemStatus status)
        {
            this.UpdateInfo(null, status);
        }

        /// <summary>
        /// Status is stored even when the reload below is skipped. When no item is passed, the
        /// current one is fetched and released here; an item the caller passes stays the caller's
        /// to release. Because of the EntryID check, an item whose EntryID is empty reloads on
        /// every call.
        /// </summary>
        public void UpdateInfo(object item, MailItemStatus status)
        {
            this.Status = status;
            bool releaseComObject = false;
            try
            {
                if (item == null)
                {
                    item = OutlookUtils.GetCurrentItem(this.ExplorerObj as Explorer, this.InspectorObj as Inspector);
                    releaseComObject = true;
                }
                if (item == null)
                    return;
                string entryId = item.GetType().InvokeMember("EntryID", BindingFlags.GetProperty, null, item, null).ToString();
                if (!string.IsNullOrEmpty(this.updatedForEntryID) && entryId == this.updatedForEntryID)
                    return;
                this.updatedForEntryID = entryId;
                // The order matters. The status label comes first, then loadDataFields fills the
                // fields and the attachment list, and then updateControls uses that list to fill
                // the attachments control.
                updateStatusLabel(status);
                this.loadDataFields(item);
                this.updateControls(status);
            }
            catch (Exception ex)
            {
                AddinManager.Log.AddException("EvtenixForm.UpdateInfo", ex);
            }
            finally
            {
                if (item != null && releaseComObject)
                    Marshal.ReleaseComObject(item);
                item = null;
            }
        }

        public void UpdateControls()
        {
            this.updateControls(this.Status);
        }

        /// <summary>
        /// Takes the lowest bottom edge among visible direct children of panelMain. It caps that at
        /// the host window's height minus DPIUtils.GetSize(400) and adds 2. Example: a bottom of
        /// 700, an inspector 900 high and GetSize(400) returning 400 give a cap of 500 and a result
        /// of 502. With no host window, or if reading its height throws, there is no cap.
        /// </summary>
        private int getHeight()
        {
            int panelBottom = 0;
            foreach (Control control in panelMain.Controls)
            {
                if (control.Visible && control.Top + control.Height > panelBottom)
                    panelBottom = control.Top + control.Height;
            }
            int maxHeight = panelBottom;
            if (InspectorObj != null)
            {
                try { maxHeight = (InspectorObj as Inspector).Height - DPIUtils.GetSize(400); }
                catch (Exception) { }
            }
            else if (ExplorerObj != null)
            {
                try { maxHeight = (ExplorerObj as Explorer).Height - DPIUtils.GetSize(400); }
                catch (Exception) { }
            }
            if (panelBottom > maxHeight)
                panelBottom = maxHeight;
            return panelBottom + 2;
        }

        /// <summary>
        /// Posts a message to the form instead of resizing now. onPostMessageReceived then runs
        /// setHeight from the message loop, after the current event has finished.
        /// </summary>
        private void setHeightAsync()
        {
            this.ADXPostMessage(IntPtr.Zero, IntPtr.Zero);
        }

        /// <summary>
        /// Resizes the pane to getHeight and lays out the input column. fireSizeChanged is lowered
        /// while this runs, so the new height does not post another setHeight, and finally restores
        /// it.
        /// </summary>
        private void setHeight()
        {
            try
            {
                this.SuspendLayout();
                this.updateAttachmentsFileControls();
                fireSizeChanged = false;

                int h = getHeight();
                if (this.Height != h)
                    this.Height = getHeight();

                // A long localized label can reach under the court-file box. In that case every
                // input box moves to 5 pixels right of that label and stretches to the panel width
                // minus the status picture width. Example: a label right edge of 240 against a box
                // at 235 moves the boxes to 245.
                if (tbCourtFileNumber.Left <= labelCaseNumber.Right)
                {
                    tbCourtFileNumber.Location = new Point(labelCaseNumber.Right + 5, tbCourtFileNumber.Location.Y);
                    tbCourtFileNumber.Size = new Size(panelCaseInformation.Width - tbCourtFileNumber.Left - pictureBoxStatus.Width, tbCourtFileNumber.Height);
                    tbInternalNumber.Location = new Point(tbCourtFileNumber.Location.X, tbInternalNumber.Location.Y);
                    tbInternalNumber.Size = new Size(tbCourtFileNumber.Width, tbCourtFileNumber.Height);
                    tbCaseName.Location = new Point(tbCourtFileNumber.Location.X, tbCaseName.Location.Y);
                    tbCaseName.Size = new Size(tbCourtFileNumber.Width, tbCourtFileNumber.Height);
                    cbCourthouse.Location = new Point(tbCourtFileNumber.Location.X, cbCourthouse.Location.Y);
                    cbCourthouse.Size = new Size(tbCourtFileNumber.Width, tbCourtFileNumber.Height);
                    cbFilingMethod.Location = new Point(tbCourtFileNumber.Location.X, cbFilingMethod.Location.Y);
                    cbFilingMethod.Size = new Size(tbCourtFileNumber.Width, tbCourtFileNumber.Height);
                    tbPickupAddress.Location = new Point(tbCourtFileNumber.Location.X, tbPickupAddress.Location.Y);
                    tbPickupAddress.Size = new Size(tbCourtFileNumber.Width, tbCourtFileNumber.Height);
                    tbSender.Location = new Point(tbCourtFileNumber.Location.X, tbSender.Location.Y);
                    tbInternalNumberSharing.Location = new Point(tbCourtFileNumber.Location.X, tbInternalNumberSharing.Location.Y);
                    tbInternalNumberSharing.Size = new Size(tbCourtFileNumber.Width, tbCourtFileNumber.Height);
                    tbSender.Size = new Size(tbCourtFileNumber.Width, tbCourtFileNumber.Height);
                    tbCity.Location = new Point(tbCourtFileNumber.Location.X, tbCity.Location.Y);
                    tbCity.Size = new Size(labelPostalCode.Left - tbCity.Left - 5, tbCity.Height);
                    tbPostalCode.Size = new Size(panelPickupInformation.Width - tbPostalCode.Left - pictureBoxStatus.Width, tbPostalCode.Height);
                }

                // The three recipient and collaborator buttons take the width of the load button's
                // caption plus 24 pixels, and the hint labels follow 5 pixels to their right.
                buttonLoadRecipients.Width = Utils.GetStringWidth(buttonLoadRecipients, buttonLoadRecipients.Text) + 24;
                buttonEditRecipients.Width = buttonLoadRecipients.Width;
                buttonCollaborators.Width = buttonLoadRecipients.Width;
                labelSelectRecipients.Left = buttonLoadRecipients.Right + 5;
                labelEditRecipients.Left = labelSelectRecipients.Left;

                // The drag hint sits 40 pixels right of the edit hint. It is centred vertically
                // between the recipients panel top and the secure panel bottom, less 20 pixels,
                // and its width runs to the form edge minus the left padding and 103.
                panelDragInfo.Location = new Point(panelRecipients.Left + labelEditRecipients.Right + 40,
                    panelRecipients.Top + (panelSecure.Bottom - panelRecipients.Top) / 2 - panelDragInfo.Height / 2 - 20);
                panelDragInfo.Size = new Size(this.Width - panelDragInfo.Left - panelMain.Padding.Left - 103, panelDragInfo.Height);
            }
            finally
            {
                this.ResumeLayout();
                fireSizeChanged = true;
            }
        }

        /// <summary>
        /// The clear-metadata panel ends at the checkbox when no file names are listed, and
        /// otherwise 5 pixels below the list. The attachments control starts at the input column
        /// and takes the height it reports for the available width. The "Attached:" label is hidden
        /// when that height is 0.
        /// </summary>
        private void updateAttachmentsFileControls()
        {
            panelClearMetadata.Height = string.IsNullOrEmpty(labelAttachmentsList.Text.Trim()) ? checkBoxClearMetadata.Bottom : labelAttachmentsList.Bottom + 5;
            int contentWidth = this.Width - tbCourtFileNumber.Left - 5;
            this.attachmentsControl.Location = new Point(tbCourtFileNumber.Left, 0);
            this.attachmentsControl.Size = new Size(contentWidth, this.attachmentsControl.GetHeight(contentWidth));
            panelAttachmentsFile.Height = this.attachmentsControl.GetHeight(contentWidth);
            this.labelAttached.Visible = panelAttachmentsFile.Height != 0;
            this.labelAttached.Location = new Point(labelCaseNumber.Left, this.labelAttached.Top);
        }

        private void updateStatusLabel(MailItemStatus status)
        {
            this.pictureBoxStatus.Image = Utils.GetBigStatusImage(status);
            this.labelStatus.BackColor = Utils.GetStatusColor(status);
            this.labelStatus.Text = Utils.GetStatusDescription(status);
        }

        /// <summary>
        /// Both pickers are editable only while the future-date box is ticked.
        /// </summary>
        void updateFutureDateControls()
        {
            this.datePickerFutureSendDate.Enabled = checkBoxFutureSendDate.Checked;
            this.datePickerFutureSendTime.Enabled = checkBoxFutureSendDate.Checked;
        }

        /// <summary>
        /// Updates the ribbon and the caption, then sets panel enablement and visibility for the
        /// status. Every panel first gets a default visibility, and the switch then overrides it
        /// per status group. The attachments control is refilled from the list last. Layout is
        /// suspended throughout and resumed in finally.
        /// </summary>
        private void updateControls(MailItemStatus status)
        {
            this.SuspendLayout();
            try
            {
                if (this.ExplorerObj != null)
                    AddinManager.UpdateRibbonInline(status);
                else
                    AddinManager.UpdateRibbonInspector(status);
                this.labelTitle.Text = Utils.GetRibbonButtonCaption(status);

                bool buttonsEnabled = true;
                // Only the five actionable statuses leave the panels editable. In-progress and
                // finished statuses such as Serving or Filed show the saved data read-only.
                if (status == MailItemStatus.File || status == MailItemStatus.Share || status == MailItemStatus.Serve ||
                    status == MailItemStatus.LargeShare || status == MailItemStatus.Consent)
                    buttonsEnabled = true;
                else
                    buttonsEnabled = false;
                this.panelSecure.Enabled = buttonsEnabled;
                this.panelShowInternal.Enabled = buttonsEnabled;
                this.panelRecipients.Enabled = buttonsEnabled;
                this.panelClearMetadata.Enabled = buttonsEnabled;
                this.panelCaseInformation.Enabled = buttonsEnabled;
                this.panelCaseInformationSharing.Enabled = buttonsEnabled;
                this.panelFileInformation.Enabled = buttonsEnabled;
                this.panelSender.Enabled = buttonsEnabled;
                this.buttonFile.Enabled = buttonsEnabled;
                this.panelBody.Enabled = buttonsEnabled;
                this.panelAttachmentsFile.Enabled = buttonsEnabled;
                this.panelDragInfo.Enabled = buttonsEnabled;
                this.panelCollaborators.Enabled = buttonsEnabled;
                this.panelSelectCollaborators.Enabled = buttonsEnabled;
                this.panelClientNumber.Enabled = buttonsEnabled;
                this.panelLawyerNumber.Enabled = buttonsEnabled;
                this.panelEnableReplies.Enabled = buttonsEnabled;
                this.panelFutureSendDate.Enabled = buttonsEnabled;
                this.panelSendingLanguage.Enabled = buttonsEnabled;

                this.panelSecure.Visible = true;
                this.panelShowInternal.Visible = false;
                this.panelRecipients.Visible = false;
                this.panelClearMetadata.Visible = true;
                this.panelCaseInformation.Visible = true;
                this.panelCaseInformationSharing.Visible = false;
                this.panelFileInformation.Visible = false;
                this.panelSender.Visible = true;
                this.buttonFile.Visible = false;
                this.panelBody.Visible = false;
                this.panelAttachmentsFile.Visible = true;
                this.panelDragInfo.Visible = false;
                this.panelSelectCollaborators.Visible = false;
                this.panelClientNumber.Visible = false;
                this.panelLawyerNumber.Visible = false;
                this.panelEnableReplies.Visible = false;
                this.panelDocumentsExpiration.Visible = false;
                this.panelFutureSendDate.Visible = true;
                this.panelSendingLanguage.Visible = true;
                // Tag buttons appear only when editing is allowed.
                this.panelTags.Visible = buttonsEnabled;

                switch (status)
                {
                    // The optional panels follow the service flags on WebServiceClient.
                    // Recipients, collaborators and the drag hint appear only for Consent itself,
                    // not for its later states.
                    case MailItemStatus.Consent:
                    case MailItemStatus.ConsentInProgress:
                    case MailItemStatus.ConsentDone:
                        this.panelShowInternal.Visible = WebServiceClient.ShowInternalFileNumberInReport;
                        this.panelClientNumber.Visible = WebServiceClient.UseClientNumber;
                        this.panelLawyerNumber.Visible = WebServiceClient.UseLawyerNumber;
                        this.panelEnableReplies.Visible = WebServiceClient.EnableReplyTo;
                        if (status == MailItemStatus.Consent)
                        {
                            this.panelSelectCollaborators.Visible = true;
                            this.panelRecipients.Visible = true;
                            this.panelDragInfo.Visible = true;
                            this.panelDragInfo.BringToFront();
                        }
                        // When the service is not full, the court-file row is hidden. The internal
                        // number takes its place, the case name moves up under it, and the panel
                        // shrinks to fit.
                        if (!AddinSettings.FullService)
                        {
                            labelCaseNumber.Visible = false;
                            tbCourtFileNumber.Visible = false;
                            labelCaseName.Text = strings.LabelFileName;
                            labelInternalNumber.Text = strings.LabelInternalFileNumber;
                            labelInternalNumber.Location = labelCaseNumber.Location;
                            labelInternalNumberSharing.Text = strings.LabelInternalFileNumber;
                            tbInternalNumber.Location = tbCourtFileNumber.Location;
                            tbCaseName.Location = new Point(tbCaseName.Location.X, tbInternalNumber.Bottom + DPIUtils.GetSize(4));
                            labelCaseName.Location = new Point(labelCaseName.Location.X, tbCaseName.Top + DPIUtils.GetSize(3));
                            panelCaseInformation.Height = tbCaseName.Bottom + DPIUtils.GetSize(4);
                        }
                        break;
                    // The same layout rules as the consent group, keyed on Serve.
                    case MailItemStatus.Serve:
                    case MailItemStatus.Serving:
                    case MailItemStatus.Served:
                        this.panelShowInternal.Visible = WebServiceClient.ShowInternalFileNumberInReport;
                        this.panelClientNumber.Visible = WebServiceClient.UseClientNumber;
                        this.panelLawyerNumber.Visible = WebServiceClient.UseLawyerNumber;
                        this.panelEnableReplies.Visible = WebServiceClient.EnableReplyTo;
                        if (status == MailItemStatus.Serve)
                        {
                            this.panelSelectCollaborators.Visible = true;
                            this.panelRecipients.Visible = true;
                            this.panelDragInfo.Visible = true;
                            this.panelDragInfo.BringToFront();
                        }
                        if (!AddinSettings.FullService)
                        {
                            labelCaseNumber.Visible = false;
                            tbCourtFileNumber.Visible = false;
                            labelCaseName.Text = strings.LabelFileName;
                            labelInternalNumber.Text = strings.LabelInternalFileNumber;
                            labelInternalNumber.Location = labelCaseNumber.Location;
                            labelInternalNumberSharing.Text = strings.LabelInternalFileNumber;
                            tbInternalNumber.Location = tbCourtFileNumber.Location;
                            tbCaseName.Location = new Point(tbCaseName.Location.X, tbInternalNumber.Bottom + DPIUtils.GetSize(4));
                            labelCaseName.Location = new Point(labelCaseName.Location.X, tbCaseName.Top + DPIUtils.GetSize(3));
                            panelCaseInformation.Height = tbCaseName.Bottom + DPIUtils.GetSize(4);
                        }
                        break;
                    case MailItemStatus.File:
                    case MailItemStatus.Filling:
                    case MailItemStatus.Filed:
                        // The body editor and Send button appear only in the RTF mail inspector
                        // layout, and only while the status is File.
                        if (status == MailItemStatus.File)
                        {
                            this.panelBody.Visible = this.Item.InspectorLayout == ADXOlInspectorLayout.ADX_OlInspectorRTFMail;
                            this.buttonFile.Visible = this.Item.InspectorLayout == ADXOlInspectorLayout.ADX_OlInspectorRTFMail;
                        }
                        this.panelClearMetadata.Visible = false;
                        this.panelFileInformation.Visible = true;
                        this.panelSecure.Visible = false;
                        break;
                    case MailItemStatus.Share:
                    case MailItemStatus.Sharing:
                    case MailItemStatus.Shared:
                    case MailItemStatus.LargeShare:
                    case MailItemStatus.LargeSharing:
                    case MailItemStatus.LargeShared:
                        // Recipients and the drag hint are shown only while the share can still be
                        // sent.
                        if (status == MailItemStatus.Share || status == MailItemStatus.LargeShare)
                        {
                            this.panelRecipients.Visible = true;
                            this.panelDragInfo.Visible = true;
                            this.panelDragInfo.BringToFront();
                        }
                        // Sharing statuses use the one-field sharing panel instead of the full
                        // case panel, so InternalCaseNumber reads that panel's box.
                        this.panelCaseInformation.Visible = false;
                        this.panelCaseInformationSharing.Visible = true;
                        this.panelEnableReplies.Visible = WebServiceClient.EnableReplyTo;
                        this.panelDocumentsExpiration.Visible = true;
                        break;
                }

                // Cleared first so that entries from a previously loaded item don't remain in the
                // control.
                this.attachmentsControl.ClearAll();
                if (this.attachments != null && this.attachments.Count > 0)
                    this.attachmentsControl.AddRange(this.attachments);
                this.changeAttachmentsLinkState();
                this.updateFutureDateControls();
                this.setHeightAsync();
            }
            finally
            {
                this.ResumeLayout();
            }
        }

        private void enablePickupPanel()
        {
            this.panelPickupInformation.Enabled = this.PickupDocument;
        }

        /// <summary>
        /// Shows the saved-lists dialog. On OK, the item's recipients are replaced by the chosen
        /// list and the list is remembered, so saveDataFields can store its id while the recipients
        /// still match. The dialog is disposed by using, and both COM objects are released in
        /// finally.
        /// </summary>
        private void loadRecipients()
        {
            using ListsForm listsForm = new ListsForm();
            if (listsForm.ShowDialog() != DialogResult.OK)
                return;
            object comObject = null;
            Recipients recipients = null;
            try
            {
                comObject = this.GetItem();
                if (comObject == null)
                    return;
                recipients = comObject.GetType().InvokeMember(
                    "Recipients", BindingFlags.GetProperty, null, comObject, new object[0]) as Recipients;
                if (recipients == null)
                    return;
                OutlookUtils.RemoveAllRecipients(recipients);
                foreach (RecipientResult recipient in listsForm.SelectedList.recipients)
                    OutlookUtils.AddRecipient(recipients, recipient.email, recipient.full_name);
                this.RecipientsList = listsForm.SelectedList;
            }
            catch (Exception ex)
            {
                AddinManager.Log.AddException("EvtenixForm.loadRecipients", ex);
            }
            finally
            {
                if (comObject != null)
                    Marshal.ReleaseComObject(comObject);
                comObject = null;
                if (recipients != null)
                    Marshal.ReleaseComObject(recipients);
                recipients = null;
            }
        }

        bool editRecipients()
        {
            return editRecipients(false);
        }

        /// <summary>
        /// Opens the recipients dialog on the item's recipients and PINs, then rebuilds the
        /// recipients and the PIN map from what the dialog returns. The PINs are written to the
        /// item straight away. Returns false when no item can be read, when there are no
        /// recipients, when the dialog is cancelled, or when secure transfer still has a recipient
        /// without a PIN and no shared PIN. Check relies on that result to decide whether to
        /// continue.
        /// </summary>
        bool editRecipients(bool focusPIN)
        {
            object comObject = null;
            Recipients recipients = null;
            try
            {
                comObject = GetItem();
                if (comObject == null)
                    return false;
                recipients = comObject.GetType().InvokeMember(
                    "Recipients", BindingFlags.GetProperty, null, comObject, new object[0]) as Recipients;
                if (recipients.Count == 0)
                {
                    Messages.ShowWarning(strings.WarningNoRecipients);
                    return false;
                }
                using RecipientsForm form = new RecipientsForm();
                form.PIN = PIN;
                form.Recipients = OutlookUtils.GetAllRecipients(recipients, RecipientPINs);
                form.FocusPIN = focusPIN;
                form.PINEnabled = this.SecureTransfer;
                if (form.ShowDialog() != DialogResult.OK)
                    return false;
                OutlookUtils.RemoveAllRecipients(recipients);
                // A fresh map means PINs for addresses removed in the dialog don't survive.
                RecipientPINs = new Dictionary<string, string>();
                foreach (RecipientWrapper recipient in form.Recipients)
                {
                    OutlookUtils.AddRecipient(recipients, recipient.Address, recipient.Name);
                    if (!string.IsNullOrEmpty(recipient.PIN))
                        RecipientPINs[recipient.Address] = recipient.PIN; // one PIN an address: the same address twice is no error
                }
                PIN = form.PIN;
                if (!string.IsNullOrEmpty(PIN))
                    OutlookUtils.AddUserProperty(comObject, "Evtenix-secure-pin", PIN);
                string serializedPins = string.Empty;
                if (RecipientPINs != null && RecipientPINs.Count > 0)
                    serializedPins = JsonConvert.SerializeObject(this.RecipientPINs, Formatting.None);
                OutlookUtils.AddUserProperty(comObject, "Evtenix-pins", serializedPins);
                // Repeats checkRecipients' code-3 rule on the edited list, so Check doesn't
                // proceed with a PIN still missing.
                bool pinIsEmpty = false;
                foreach (RecipientWrapper item in form.Recipients)
                {
                    if (string.IsNullOrEmpty(item.PIN))
                    {
                        pinIsEmpty = true;
                        break;
                    }
                }
                if (SecureTransfer)
                {
                    if (pinIsEmpty && string.IsNullOrEmpty(this.PIN))
                    {
                        Messages.ShowWarning(strings.WarningFillPIN);
                        return false;
                    }
                }
            }
            catch (Exception ex)
            {
                AddinManager.Log.AddException("EvtenixForm.loadRecipients", ex);
            }
            finally
            {
                if (comObject != null)
                    Marshal.ReleaseComObject(comObject);
                comObject = null;
                if (recipients != null)
                    Marshal.ReleaseComObject(recipients);
                recipients = null;
            }
            return true;
        }

        /// <summary>
        /// The dialog starts from the current selection, and the selection is replaced only on OK.
        /// </summary>
        void addCollaborators()
        {
            using CollaboratorsForm form = new CollaboratorsForm();
            form.SelectedCollaborators = this.Collaborators;
            if (form.ShowDialog() != DialogResult.OK)
                return;
            this.Collaborators = form.SelectedCollaborators;
        }

        /// <summary>
        /// Returns one more than the largest Index in the list, or 0 for a null or empty list.
        /// Example: indexes 0, 3 and 1 give 4.
        /// </summary>
        int getNewIndex()
        {
            int newIndex = 0;
            if (this.attachments == null)
                return newIndex;
            foreach (AttachmentWrapper attachment in this.attachments)
            {
                if (attachment.Index >= newIndex)
                    newIndex = attachment.Index + 1;
            }
            return newIndex;
        }

        /// <summary>
        /// Splits the paths into groups in which no file name repeats, and hands each group to
        /// addAttachments in order. Example: dir1/x.pdf, dir2/x.pdf and dir2/y.pdf give one group
        /// with the first x.pdf, then one with the second x.pdf and y.pdf.
        /// </summary>
        public void AddAttachments(string[] files)
        {
            if (files == null)
                return;
            try
            {
                Dictionary<string, string> filesByName = new Dictionary<string, string>();
                foreach (var path in files)
                {
                    string name = Path.GetFileName(path);
                    if (filesByName.ContainsKey(name)) // a second file of that name goes in the next group
                    {
                        addAttachments(filesByName);
                        filesByName = new Dictionary<string, string>();
                    }
                    filesByName.Add(name, path);
                }
                addAttachments(filesByName);
            }
            catch (Exception ex)
            {
                AddinManager.Log.AddException("EvtenixForm.AddAttachments", ex);
            }
        }

        /// <summary>
        /// If any file in the group has a blocked extension, the whole group is rejected with a
        /// single warning. The extension is compared lowercased without its dot, so ".EXE" is
        /// looked up as "exe". When in an inspector, that window owns the warning.
        /// </summary>
        private void addAttachments(Dictionary<string, string> files)
        {
            if (files == null)
                return;
            object comObject = null;
            foreach (string key in files.Keys)
            {
                string extension = Path.GetExtension(key);
                if (!string.IsNullOrEmpty(extension) && AddinSettings.BlockingAttachments.Contains(extension.Replace(".", "").ToLower()))
                {
                    if (InspectorObj != null)
                        Messages.ShowWarning(Utils.CurrentModule.GetOutlookWindowHandle(InspectorObj), strings.WarningBlockingAttachments);
                    else
                        Messages.ShowWarning(strings.WarningBlockingAttachments);
                    return;
                }
            }
            try
            {
                comObject = GetItem();
                if (comObject == null)
                    return;
                // Each path that still exists gets a new index and the current clear-metadata
                // setting, and is added to both the list and the control. Missing files and errors
                // in a single file are skipped. The item is then marked changed so the new list
                // can be saved.
                foreach (string key in files.Keys)
                {
                    try
                    {
                        string filePath = files[key];
                        if (File.Exists(filePath))
                        {
                            if (attachments == null)
                                attachments = new List<AttachmentWrapper>();
                            int index = getNewIndex();
                            AttachmentWrapper newAttachment = new AttachmentWrapper(key, filePath, index, false, checkBoxClearMetadata.Checked);
                            attachments.Add(newAttachment);
                            attachmentsControl.Add(newAttachment);
                        }
                    }
                    catch (Exception) { }
                }
                OutlookUtils.MakeChanged(comObject);
            }
            catch (Exception) { }
            finally
            {
                if (comObject != null)
                    Marshal.ReleaseComObject(comObject);
                comObject = null;
            }
            changeAttachmentsLinkState();
            setHeightAsync();
        }

        /// <summary>
        /// The index is a position in the attachments list. Out-of-range values return without
        /// doing anything. The item is marked changed after the entry is removed.
        /// </summary>
        public void RemoveAttachment(int index)
        {
            object comObject = null;
            try
            {
                if (index < 0) return;
                if (index >= attachments.Count) return;
                attachments.RemoveAt(index);
                changeAttachmentsLinkState();
                setHeightAsync();
                comObject = GetItem();
                if (comObject == null)
                    return;
                OutlookUtils.MakeChanged(comObject);
            }
            catch (Exception) { }
            finally
            {
                if (comObject != null)
                    Marshal.ReleaseComObject(comObject);
                comObject = null;
            }
        }

        public void OnAttachmentRemove(object item, object attachment)
        {
        }

        /// <summary>
        /// Returns false without doing anything when the item has no status; otherwise it adds the
        /// file to the form's list and returns true. It always releases the item argument, so the
        /// caller must not use it afterwards.
        /// </summary>
        public bool OnBeforeAttachmentAdd(object item, object attachment)
        {
            if (this.Status == MailItemStatus.None)
                return false;
            try
            {
                if (attachment == null)
                    return false;
                string attachmentPath = (attachment as Microsoft.Office.Interop.Outlook.Attachment).PathName;
                string attachmentName = (attachment as Microsoft.Office.Interop.Outlook.Attachment).FileName;
                // An attachment without a file path is read from the temporary path Outlook
                // provides. It is copied into Utils.TempFolderPath under a new GUID name that
                // keeps the extension, or uses ".doc" when there is none.
                if (string.IsNullOrEmpty(attachmentPath))
                {
                    attachmentPath = attachment.GetType().InvokeMember("GetTemporaryFilePath", BindingFlags.InvokeMethod, null, attachment, new object[0]) as string;
                    if (!string.IsNullOrEmpty(attachmentPath))
                    {
                        string ext = Path.GetExtension(attachmentPath);
                        if (string.IsNullOrEmpty(ext))
                            ext = ".doc";
                        string newFileName = Guid.NewGuid().ToString() + ext;
                        string newFilePath = Path.Combine(Utils.TempFolderPath, newFileName);
                        File.Copy(attachmentPath, newFilePath);
                        attachmentPath = newFilePath;
                    }
                }
                addAttachments(new Dictionary<string, string> { { attachmentName, attachmentPath } });
            }
            catch (Exception ex)
            {
                AddinManager.Log.AddException("EvtenixForm.OnBeforeAttachmentAdd", ex);
            }
            finally
            {
                if (item != null)
                    Marshal.ReleaseComObject(item);
                item = null;
            }
            return true;
        }

        /// <summary>
        /// Warns when there are no files. Otherwise the attachments dialog edits the list, which is
        /// replaced with the dialog's list on OK.
        /// </summary>
        private void selectAttachments()
        {
            try
            {
                if (attachments == null || attachments.Count == 0)
                {
                    Messages.ShowWarning(strings.WarningNoAttachments);
                    return;
                }
                using AttachmentsForm form = new AttachmentsForm(attachments);
                if (form.ShowDialog() != DialogResult.OK)
                    return;
                this.attachments = form.Attachments;
                this.changeAttachmentsLinkState();
            }
            catch (Exception ex)
            {
                AddinManager.Log.AddException("EvtenixForm.selectAttachments", ex);
            }
        }

        /// <summary>
        /// Does nothing while the clear-metadata panel is hidden. The link reads "all" when every
        /// file is flagged, and "selected" with the flagged names listed when only some are. When
        /// none are flagged, it unticks the checkbox and goes back to "all". Example: a.pdf and
        /// b.pdf flagged out of three give "selected" with "a.pdf, b.pdf". Unticking re-enters
        /// through onClearMetadataChecked only once, because the second pass finds the box already
        /// clear.
        /// </summary>
        private void changeAttachmentsLinkState()
        {
            if (panelClearMetadata.Visible == false)
                return;
            labelAttachmentsList.Text = string.Empty;
            List<string> selectedNames = new List<string>();
            try
            {
                string linkText = strings.LinkAttachmentsAll;
                if (this.attachments != null && this.attachments.Count > 0)
                {
                    bool allClearMetadata = true;
                    bool noneClearMetadata = true;
                    foreach (AttachmentWrapper attachment in this.attachments)
                    {
                        if (!attachment.ClearMetadata)
                            allClearMetadata = false;
                        else
                        {
                            selectedNames.Add(attachment.FileName);
                            noneClearMetadata = false;
                        }
                    }
                    if (!allClearMetadata)
                    {
                        linkText = strings.LinkAttachmentsSelected;
                        labelAttachmentsList.Text = string.Join(", ", selectedNames.ToArray());
                    }
                    if (noneClearMetadata)
                    {
                        this.checkBoxClearMetadata.Checked = false;
                        linkText = strings.LinkAttachmentsAll;
                    }
                }
                this.linkSelectAttachments.Text = linkText;
                setHeightAsync();
            }
            catch (Exception ex)
            {
                AddinManager.Log.AddException("EvtenixForm.selectAttachments", ex);
            }
        }

        /// <summary>
        /// Selections remembered across the asynchronous reload of both combos, so the user's
        /// earlier choice is restored when the server lists arrive.
        /// </summary>
        private CourthouseResult savedCourthouse = null;
        private FilingMethodResult savedFilingMethod = null;

        /// <summary>
        /// Runs only for File status. It remembers the current selections and fills both combos
        /// with a "-1" loading placeholder. It then starts the chained requests: courthouses first,
        /// and filing methods from that handler.
        /// </summary>
        public void tryLoadFilingInformation()
        {
            if (this.Status != MailItemStatus.File)
                return;
            this.savedCourthouse = this.Courthouse;
            this.savedFilingMethod = this.FilingMethod;
            this.cbCourthouse.Items.Clear();
            this.Courthouse = new CourthouseResult("-1", "loading...");
            this.cbFilingMethod.Items.Clear();
            this.FilingMethod = new FilingMethodResult("-1", "loading...");
            WebServiceClient.OnGetCourthousesComplete += this.onGetCourthousesComplete;
            WebServiceClient.GetCourthousesAsync();
        }

        /// <summary>
        /// Invoke moves completions from other threads to the UI thread. The handler unsubscribes
        /// first, so it handles one response per request. A failed or unexpected result leaves the
        /// placeholder in place and never requests filing methods. The saved courthouse is
        /// reselected when IndexOf finds it; otherwise Math.Max turns -1 into the first entry.
        /// </summary>
        private void onGetCourthousesComplete(object sender, CompleteEventArgs e)
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new Action<object, CompleteEventArgs>(this.onGetCourthousesComplete), sender, e);
            }
            else
            {
                WebServiceClient.OnGetCourthousesComplete -= this.onGetCourthousesComplete;
                if (!e.Succeeded)
                    return;
                if (!(e.Result is CourthousesResult))
                    return;
                this.cbCourthouse.Items.Clear();
                foreach (CourthouseResult courthouse in (e.Result as CourthousesResult).courthouses)
                    this.cbCourthouse.Items.Add(courthouse);
                if (this.cbCourthouse.Items.Count > 0)
                {
                    this.selfChange = true;
                    this.cbCourthouse.SelectedIndex = Math.Max(0, this.cbCourthouse.Items.IndexOf(this.savedCourthouse));
                    this.selfChange = false;
                }
                WebServiceClient.OnGetFilingMethodsComplete += this.onGetFilingMethodsComplete;
                WebServiceClient.GetFilingMethodsAsync();
            }
        }

        /// <summary>
        /// Second link of the chain, filling the filing-method combo with the same unsubscribe,
        /// placeholder and reselect rules.
        /// </summary>
        private void onGetFilingMethodsComplete(object sender, CompleteEventArgs e)
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new Action<object, CompleteEventArgs>(this.onGetFilingMethodsComplete), sender, e);
            }
            else
            {
                WebServiceClient.OnGetFilingMethodsComplete -= this.onGetFilingMethodsComplete;
                if (!e.Succeeded)
                    return;
                if (!(e.Result is FilingMethodsResult))
                    return;
                this.cbFilingMethod.Items.Clear();
                foreach (FilingMethodResult filingMethod in (e.Result as FilingMethodsResult).filing_methods)
                    this.cbFilingMethod.Items.Add(filingMethod);
                if (this.cbFilingMethod.Items.Count > 0)
                {
                    this.selfChange = true;
                    this.cbFilingMethod.SelectedIndex = Math.Max(0, this.cbFilingMethod.Items.IndexOf(this.savedFilingMethod));
                    this.selfChange = false;
                }
            }
        }

        /// <summary>
        /// Posts a deferred height update only after construction, outside setHeight, and while the
        /// pane is visible.
        /// </summary>
        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            if (!fireSizeChanged)
                return;
            if (this.panelMain == null)
                return;
            if (!this.Visible)
                return;
            this.setHeightAsync();
        }

        /// <summary>
        /// For an item without a status, the ribbon is updated. In an explorer the pane is also
        /// hidden.
        /// </summary>
        private void onBeforeFormShow()
        {
            if (this.InspectorObj != null)
            {
                MailItemStatus status = OutlookUtils.GetCurrentItemStatus(null, this.InspectorObj as Inspector);
                if (status == MailItemStatus.None)
                    AddinManager.UpdateRibbonInspector(status);
            }
            else if (this.ExplorerObj != null)
            {
                MailItemStatus status = OutlookUtils.GetCurrentItemStatus(this.ExplorerObj as Explorer, null);
                if (status == MailItemStatus.None)
                {
                    AddinManager.UpdateRibbonInline(status);
                    this.Visible = false;
                }
            }
        }

        /// <summary>
        /// Mail and RTF mail inspector layouts read the current item from the inspector, and other
        /// layouts read it from the explorer. Either way the form loads the item, focuses the first
        /// visible case field and starts the filing lists. For actionable statuses, the item-event
        /// subscription is rebuilt on the current item after the old one is removed.
        /// </summary>
        private void onAfterFormShow()
        {
            MailItemStatus currentItemStatus = MailItemStatus.None;
            if (this.Item.InspectorLayout == ADXOlInspectorLayout.ADX_OlInspectorMail ||
                this.Item.InspectorLayout == ADXOlInspectorLayout.ADX_OlInspectorRTFMail)
            {
                if (this.InspectorObj == null)
                    return;
                currentItemStatus = OutlookUtils.GetCurrentItemStatus(null, this.InspectorObj as Inspector);
                this.UpdateInfo(currentItemStatus);
                if (this.panelCaseInformation.Visible)
                    this.tbCourtFileNumber.Focus();
                else if (this.panelCaseInformationSharing.Visible)
                    this.tbInternalNumberSharing.Focus();
                this.tryLoadFilingInformation();
            }
            else
            {
                if (this.ExplorerObj == null)
                    return;
                currentItemStatus = OutlookUtils.GetCurrentItemStatus(this.ExplorerObj as Explorer, null);
                this.UpdateInfo(currentItemStatus);
                if (this.panelCaseInformation.Visible)
                    this.tbCourtFileNumber.Focus();
                else if (this.panelCaseInformationSharing.Visible)
                    this.tbInternalNumberSharing.Focus();
                this.tryLoadFilingInformation();
            }
            if (currentItemStatus == MailItemStatus.File || currentItemStatus == MailItemStatus.Serve ||
                currentItemStatus == MailItemStatus.Share || currentItemStatus == MailItemStatus.LargeShare ||
                currentItemStatus == MailItemStatus.Consent)
            {
                if (itemEvents != null)
                {
                    itemEvents.RemoveConnection();
                    itemEvents = null;
                }
                itemEvents = new OutlookItemEventsClass(Utils.CurrentModule);
                itemEvents.Form = this;
                if (this.InspectorObj != null)
                    itemEvents.ConnectTo(OutlookUtils.GetCurrentItem(null, this.InspectorObj as Inspector), true);
                else itemEvents.ConnectTo(OutlookUtils.GetCurrentItem(this.ExplorerObj as Explorer, null), true);
            }
        }

        /// <summary>
        /// Drops the item-event subscription so that a hidden pane no longer receives events from
        /// its item.
        /// </summary>
        private void onAfterFormHide(object sender, ADXOlForm.ADXAfterFormHideEventArgs e)
        {
            if (this.itemEvents == null)
                return;
            this.itemEvents.RemoveConnection();
            this.itemEvents = null;
        }

        /// <summary>
        /// Receiving end of setHeightAsync.
        /// </summary>
        private void onPostMessageReceived(object sender, ADXPostMessageReceivedEventArgs e)
        {
            this.setHeight();
        }

        private void onPanelMainSizeChanged(object sender, EventArgs e)
        {
        }

        private void onLoadRecipientsClicked(object sender, EventArgs e)
        {
            this.loadRecipients();
        }

        private void onEditRecipientsClicked(object sender, EventArgs e)
        {
            editRecipients();
        }

        /// <summary>
        /// Applies the checkbox to every file and enables the selection link only while it is
        /// ticked. Marking the item changed is skipped while selfChange is raised.
        /// </summary>
        private void onClearMetadataChecked(object sender, EventArgs e)
        {
            this.linkSelectAttachments.Text = strings.LinkAttachmentsAll;
            this.linkSelectAttachments.Enabled = this.checkBoxClearMetadata.Checked;
            if (this.attachments != null)
            {
                foreach (AttachmentWrapper attachment in this.attachments)
                    attachment.ClearMetadata = this.checkBoxClearMetadata.Checked;
            }
            this.changeAttachmentsLinkState();
            if (this.selfChange)
                return;
            object comObject = null;
            try
            {
                comObject = this.GetItem();
                if (comObject == null)
                    return;
                OutlookUtils.MakeChanged(comObject);
            }
            catch (Exception)
            {
            }
            finally
            {
                if (comObject != null)
                    Marshal.ReleaseComObject(comObject);
                comObject = null;
            }
        }

        private void onAttachmentsClicked(object sender, EventArgs e)
        {
            this.selectAttachments();
        }

        private void onPickupCheckedChanged(object sender, EventArgs e)
        {
            this.enablePickupPanel();
        }

        private void onSaveLogClicked(object sender, EventArgs e)
        {
            AddinManager.Log.ShowLastFile();
        }

        /// <summary>
        /// Processes the current item through AddinManager.
        /// </summary>
        private void onFileClicked(object sender, EventArgs e)
        {
            AddinManager.ProcessCurrentItem();
        }

        private void onAttachmentsFileSizeChanged(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Only file drops are accepted, as Copy; any other data shows the no-drop cursor.
        /// </summary>
        private void onDragOver(object sender, DragEventArgs e)
        {
            string[] files = e.Data.GetData(DataFormats.FileDrop, false) as string[];
            if (files == null)
            {
                e.Effect = DragDropEffects.None;
                dragOver = false;
            }
            else
            {
                e.Effect = DragDropEffects.Copy;
                dragOver = true;
            }
        }

        /// <summary>
        /// Errors from adding the dropped files are swallowed so that a failed drop doesn't escape
        /// the drag-and-drop event.
        /// </summary>
        private void onDragDrop(object sender, DragEventArgs e)
        {
            this.dragOver = false;
            string[] files = e.Data.GetData(DataFormats.FileDrop, false) as string[];
            if (files == null)
                return;
            try { this.AddAttachments(files); } catch (Exception) { }
        }

        private void onDragLeave(object sender, EventArgs e)
        {
            this.dragOver = false;
        }

        /// <summary>
        /// Shared handler for the text boxes and for both combos' SelectedIndexChanged. It marks
        /// the item changed unless the change came from code.
        /// </summary>
        private void onEditorTextChanged(object sender, EventArgs e)
        {
            if (this.selfChange)
                return;
            object comObject = null;
            try
            {
                comObject = this.GetItem();
                if (comObject == null)
                    return;
                OutlookUtils.MakeChanged(comObject);
            }
            catch (Exception)
            {
            }
            finally
            {
                if (comObject != null)
                    Marshal.ReleaseComObject(comObject);
                comObject = null;
            }
        }

        private void onSelectCollaboratorsClick(object sender, EventArgs e)
        {
            this.addCollaborators();
        }

        private void onCheckBoxFutureSendDate_CheckedChanged(object sender, EventArgs e)
        {
            this.updateFutureDateControls();
        }

        /// <summary>
        /// Shared handler for the four tag buttons; the sender picks the placeholder.
        /// </summary>
        private void onButtonTag_Click(object sender, EventArgs e)
        {
            this.insertTag(getTagBySender(sender));
        }

        /// <summary>
        /// Toggles the lower panel between the full 598 by 800 pane and a compact 598 by 300 one,
        /// and swaps the button caption.
        /// </summary>
        private void seeLessButton_Click(object sender, EventArgs e)
        {
            panelBottom.Visible = !panelBottom.Visible;
            seeLessButton.Text = panelBottom.Visible ? strings.SeeLess : strings.SeeMore;
            this.Size = panelBottom.Visible ? new Size(598, 800) : new Size(598, 300);
            panelMain.Refresh();
            this.Refresh();
        }

        /// <summary>
        /// Wired to the sharing, client and lawyer number boxes and to tbSender itself. It keeps
        /// each one the same size as tbSender, and is a no-op when the sizes already match.
        /// </summary>
        private void tbInternalNumberSharing_SizeChanged(object sender, EventArgs e)
        {
            if ((sender as TextBox).Size != tbSender.Size)
                (sender as TextBox).Size = tbSender.Size;
        }

        private void EvtenixForm_SizeChanged(object sender, EventArgs e)
        {
            panelMain.Refresh();
            this.Refresh();
        }

        /// <summary>
        /// Disposes the designer component container, which includes the context menu.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
                components.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer-built layout. Panels docked Top stack so that the one added last appears
        /// highest, which is why panelSender and panelRecipients are added last. Secure transfer,
        /// show internal number and allow replies start ticked, the pickup checkbox starts ticked
        /// but hidden, and tbExpiration allows 0 to 30.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(EvtenixForm));
            this.tbCaseName = new TextBox();
            this.labelCaseName = new Label();
            this.tbInternalNumber = new TextBox();
            this.labelInternalNumber = new Label();
            this.tbCourtFileNumber = new TextBox();
            this.labelCaseNumber = new Label();
            this.checkBoxClearMetadata = new CheckBox();
            this.linkSelectAttachments = new LinkLabel();
            this.labelTitle = new Label();
            this.pictureBoxStatus = new PictureBox();
            this.contextMenuStrip = new ContextMenuStrip(this.components);
            this.bSaveAddinLog = new ToolStripMenuItem();
            this.panelCaseInformation = new Panel();
            this.seeLessButton = new CustomButton();
            this.labelStatus = new CustomLabel();
            this.panelRecipients = new Panel();
            this.labelEditRecipients = new Label();
            this.labelSelectRecipients = new Label();
            this.buttonEditRecipients = new CustomButton();
            this.buttonLoadRecipients = new CustomButton();
            this.panelClearMetadata = new Panel();
            this.labelAttachmentsList = new Label();
            this.panelFileInformation = new Panel();
            this.panelPickupInformation = new Panel();
            this.labelPostalCode = new Label();
            this.tbPostalCode = new TextBox();
            this.tbCity = new TextBox();
            this.labelCity = new Label();
            this.tbPickupAddress = new TextBox();
            this.labelPickupAddress = new Label();
            this.checkBoxPickup = new CheckBox();
            this.cbFilingMethod = new ComboBox();
            this.cbCourthouse = new ComboBox();
            this.labelCourthouse = new Label();
            this.labelFilingMethod = new Label();
            this.panelSender = new Panel();
            this.tbSender = new TextBox();
            this.labelSender = new Label();
            this.buttonFile = new CustomButton();
            this.tbBody = new TextBox();
            this.panelAttachmentsFile = new Panel();
            this.attachmentsControl = new AttachmentsControl();
            this.labelAttached = new Label();
            this.panelSecure = new Panel();
            this.checkBoxSecure = new CheckBox();
            this.panelMain = new CustomPanel();
            this.panelBottom = new Panel();
            this.panelDragInfo = new CustomPanel();
            this.panelTags = new Panel();
            this.buttonTagOrganization = new CustomButton();
            this.buttonTagSender = new CustomButton();
            this.buttonTagRecipientEmail = new CustomButton();
            this.buttonTagRecipient = new CustomButton();
            this.labelTags = new Label();
            this.panelDocumentsExpiration = new Panel();
            this.tbExpiration = new NumericUpDown();
            this.labelDocumentsExpiration = new Label();
            this.panelEnableReplies = new Panel();
            this.checkBoxEnableReplies = new CheckBox();
            this.panelShowInternal = new Panel();
            this.checkBoxShowInternal = new CheckBox();
            this.panelFutureSendDate = new Panel();
            this.datePickerFutureSendTime = new DateTimePicker();
            this.datePickerFutureSendDate = new DateTimePicker();
            this.checkBoxFutureSendDate = new CheckBox();
            this.panelSendingLanguage = new Panel();
            this.radioLanguageNone = new RadioButton();
            this.labelSendingLanguage = new Label();
            this.radioLanguageEn = new RadioButton();
            this.radioLanguageFr = new RadioButton();
            this.panelCollaborators = new Panel();
            this.labelCollaborators = new Label();
            this.panelSelectCollaborators = new Panel();
            this.buttonCollaborators = new CustomButton();
            this.panelBody = new Panel();
            this.panelLawyerNumber = new Panel();
            this.tbLawyerNumber = new TextBox();
            this.labelLawyerNumber = new Label();
            this.panelClientNumber = new Panel();
            this.tbClientNumber = new TextBox();
            this.labelClientNumber = new Label();
            this.panelCaseInformationSharing = new Panel();
            this.tbInternalNumberSharing = new TextBox();
            this.labelInternalNumberSharing = new Label();
            ((ISupportInitialize)(this.pictureBoxStatus)).BeginInit();
            this.contextMenuStrip.SuspendLayout();
            this.panelCaseInformation.SuspendLayout();
            this.panelRecipients.SuspendLayout();
            this.panelClearMetadata.SuspendLayout();
            this.panelFileInformation.SuspendLayout();
            this.panelPickupInformation.SuspendLayout();
            this.panelSender.SuspendLayout();
            this.panelAttachmentsFile.SuspendLayout();
            this.panelSecure.SuspendLayout();
            this.panelMain.SuspendLayout();
            this.panelBottom.SuspendLayout();
            this.panelTags.SuspendLayout();
            this.panelDocumentsExpiration.SuspendLayout();
            ((ISupportInitialize)(this.tbExpiration)).BeginInit();
            this.panelEnableReplies.SuspendLayout();
            this.panelShowInternal.SuspendLayout();
            this.panelFutureSendDate.SuspendLayout();
            this.panelSendingLanguage.SuspendLayout();
            this.panelCollaborators.SuspendLayout();
            this.panelSelectCollaborators.SuspendLayout();
            this.panelBody.SuspendLayout();
            this.panelLawyerNumber.SuspendLayout();
            this.panelClientNumber.SuspendLayout();
            this.panelCaseInformationSharing.SuspendLayout();
            this.SuspendLayout();
            // 
            // tbCaseName
            // 
            this.tbCaseName.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right)));
            this.tbCaseName.Location = new Point(235, 55);
            this.tbCaseName.MaxLength = 250;
            this.tbCaseName.Name = "tbCaseName";
            this.tbCaseName.Size = new Size(201, 22);
            this.tbCaseName.TabIndex = 2;
            this.tbCaseName.TextChanged += new EventHandler(this.onEditorTextChanged);
            // 
            // labelCaseName
            // 
            this.labelCaseName.AutoSize = true;
            this.labelCaseName.Font = new Font("Segoe UI", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(204)));
            this.labelCaseName.ForeColor = Color.FromArgb(102, 102, 102);
            this.labelCaseName.Location = new Point(118, 58);
            this.labelCaseName.Name = "labelCaseName";
            this.labelCaseName.Size = new Size(63, 13);
            this.labelCaseName.TabIndex = 4;
            this.labelCaseName.Text = "Case Name";
            // 
            // tbInternalNumber
            // 
            this.tbInternalNumber.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right)));
            this.tbInternalNumber.Location = new Point(235, 29);
            this.tbInternalNumber.MaxLength = 250;
            this.tbInternalNumber.Name = "tbInternalNumber";
            this.tbInternalNumber.Size = new Size(201, 22);
            this.tbInternalNumber.TabIndex = 1;
            this.tbInternalNumber.TextChanged += new EventHandler(this.onEditorTextChanged);
            // 
            // labelInternalNumber
            // 
            this.labelInternalNumber.AutoSize = true;
            this.labelInternalNumber.ForeColor = Color.FromArgb(102, 102, 102);
            this.labelInternalNumber.Location = new Point(118, 32);
            this.labelInternalNumber.Name = "labelInternalNumber";
            this.labelInternalNumber.Size = new Size(84, 13);
            this.labelInternalNumber.TabIndex = 3;
            this.labelInternalNumber.Text = "Internal Case #";
            // 
            // tbCourtFileNumber
            // 
            this.tbCourtFileNumber.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right)));
            this.tbCourtFileNumber.Location = new Point(235, 3);
            this.tbCourtFileNumber.MaxLength = 250;
            this.tbCourtFileNumber.Name = "tbCourtFileNumber";
            this.tbCourtFileNumber.Size = new Size(201, 22);
            this.tbCourtFileNumber.TabIndex = 0;
            this.tbCourtFileNumber.TextChanged += new EventHandler(this.onEditorTextChanged);
            // 
            // labelCaseNumber
            // 
            this.labelCaseNumber.AutoSize = true;
            this.labelCaseNumber.ForeColor = Color.FromArgb(102, 102, 102);
            this.labelCaseNumber.Location = new Point(118, 6);
            this.labelCaseNumber.Name = "labelCaseNumber";
            this.labelCaseNumber.Size = new Size(67, 13);
            this.labelCaseNumber.TabIndex = 0;
            this.labelCaseNumber.Text = "Court File #";
            // 
            // checkBoxClearMetadata
            // 
            this.checkBoxClearMetadata.AutoSize = true;
            this.checkBoxClearMetadata.ForeColor = Color.FromArgb(102, 102, 102);
            this.checkBoxClearMetadata.Location = new Point(119, 9);
            this.checkBoxClearMetadata.Name = "checkBoxClearMetadata";
            this.checkBoxClearMetadata.Size = new Size(121, 17);
            this.checkBoxClearMetadata.TabIndex = 0;
            this.checkBoxClearMetadata.Text = "Clear metadata for";
            this.checkBoxClearMetadata.UseVisualStyleBackColor = true;
            this.checkBoxClearMetadata.CheckedChanged += new EventHandler(this.onClearMetadataChecked);
            // 
            // linkSelectAttachments
            // 
            this.linkSelectAttachments.AutoSize = true;
            this.linkSelectAttachments.Location = new Point(233, 10);
            this.linkSelectAttachments.Name = "linkSelectAttachments";
            this.linkSelectAttachments.Size = new Size(85, 13);
            this.linkSelectAttachments.TabIndex = 1;
            this.linkSelectAttachments.TabStop = true;
            this.linkSelectAttachments.Text = "all attachments";
            this.linkSelectAttachments.VisitedLinkColor = Color.Blue;
            this.linkSelectAttachments.Click += new EventHandler(this.onAttachmentsClicked);
            // 
            // labelTitle
            // 
            this.labelTitle.BackColor = Color.Transparent;
            this.labelTitle.Font = new Font("Segoe UI", 11.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(204)));
            this.labelTitle.ForeColor = Color.FromArgb(102, 102, 102);
            this.labelTitle.Location = new Point(10, 84);
            this.labelTitle.Name = "labelTitle";
            this.labelTitle.Size = new Size(103, 41);
            this.labelTitle.TabIndex = 10;
            this.labelTitle.Text = "Share";
            this.labelTitle.TextAlign = ContentAlignment.TopCenter;
            // 
            // pictureBoxStatus
            // 
            this.pictureBoxStatus.ContextMenuStrip = this.contextMenuStrip;
            this.pictureBoxStatus.Image = Resources.share_64x64;
            this.pictureBoxStatus.Location = new Point(6, 20);
            this.pictureBoxStatus.Name = "pictureBoxStatus";
            this.pictureBoxStatus.Size = new Size(108, 64);
            this.pictureBoxStatus.SizeMode = PictureBoxSizeMode.CenterImage;
            this.pictureBoxStatus.TabIndex = 11;
            this.pictureBoxStatus.TabStop = false;
            // 
            // contextMenuStrip
            // 
            this.contextMenuStrip.Items.AddRange(new ToolStripItem[] {
            this.bSaveAddinLog});
            this.contextMenuStrip.Name = "contextMenuStrip";
            this.contextMenuStrip.Size = new Size(166, 26);
            // 
            // bSaveAddinLog
            // 
            this.bSaveAddinLog.Name = "bSaveAddinLog";
            this.bSaveAddinLog.Size = new Size(165, 22);
            this.bSaveAddinLog.Text = "Save add-in log...";
            this.bSaveAddinLog.Click += new EventHandler(this.onSaveLogClicked);
            // 
            // panelCaseInformation
            // 
            this.panelCaseInformation.BackColor = Color.Transparent;
            this.panelCaseInformation.Controls.Add(this.tbCaseName);
            this.panelCaseInformation.Controls.Add(this.tbCourtFileNumber);
            this.panelCaseInformation.Controls.Add(this.labelCaseName);
            this.panelCaseInformation.Controls.Add(this.labelCaseNumber);
            this.panelCaseInformation.Controls.Add(this.tbInternalNumber);
            this.panelCaseInformation.Controls.Add(this.labelInternalNumber);
            this.panelCaseInformation.Dock = DockStyle.Top;
            this.panelCaseInformation.Location = new Point(6, 154);
            this.panelCaseInformation.Name = "panelCaseInformation";
            this.panelCaseInformation.Size = new Size(569, 81);
            this.panelCaseInformation.TabIndex = 0;
            // 
            // seeLessButton
            // 
            this.seeLessButton.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
            this.seeLessButton.HighlightedImage = null;
            this.seeLessButton.Image = null;
            this.seeLessButton.Location = new Point(488, 48);
            this.seeLessButton.Name = "seeLessButton";
            this.seeLessButton.Size = new Size(88, 22);
            this.seeLessButton.TabIndex = 5;
            this.seeLessButton.Text = "customButton1";
            this.seeLessButton.UseVisualStyleBackColor = true;
            this.seeLessButton.Click += new EventHandler(this.seeLessButton_Click);
            // 
            // labelStatus
            // 
            this.labelStatus.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
            this.labelStatus.BackColor = Color.Silver;
            this.labelStatus.Font = new Font("Segoe UI", 8.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(204)));
            this.labelStatus.ForeColor = Color.White;
            this.labelStatus.Location = new Point(488, 16);
            this.labelStatus.Name = "labelStatus";
            this.labelStatus.Size = new Size(88, 26);
            this.labelStatus.TabIndex = 1;
            this.labelStatus.Text = "DRAFT";
            this.labelStatus.TextAlign = ContentAlignment.MiddleCenter;
            // 
            // panelRecipients
            // 
            this.panelRecipients.BackColor = Color.Transparent;
            this.panelRecipients.Controls.Add(this.labelEditRecipients);
            this.panelRecipients.Controls.Add(this.labelSelectRecipients);
            this.panelRecipients.Controls.Add(this.buttonEditRecipients);
            this.panelRecipients.Controls.Add(this.buttonLoadRecipients);
            this.panelRecipients.Dock = DockStyle.Top;
            this.panelRecipients.Location = new Point(0, 0);
            this.panelRecipients.Name = "panelRecipients";
            this.panelRecipients.Size = new Size(569, 63);
            this.panelRecipients.TabIndex = 5;
            // 
            // labelEditRecipients
            // 
            this.labelEditRecipients.AutoSize = true;
            this.labelEditRecipients.ForeColor = Color.FromArgb(102, 102, 102);
            this.labelEditRecipients.Location = new Point(256, 41);
            this.labelEditRecipients.Name = "labelEditRecipients";
            this.labelEditRecipients.Size = new Size(203, 13);
            this.labelEditRecipients.TabIndex = 3;
            this.labelEditRecipients.Text = "(Edit / add recipient's names & save List)";
            // 
            // labelSelectRecipients
            // 
            this.labelSelectRecipients.AutoSize = true;
            this.labelSelectRecipients.ForeColor = Color.FromArgb(102, 102, 102);
            this.labelSelectRecipients.Location = new Point(256, 10);
            this.labelSelectRecipients.Name = "labelSelectRecipients";
            this.labelSelectRecipients.Size = new Size(210, 13);
            this.labelSelectRecipients.TabIndex = 2;
            this.labelSelectRecipients.Text = "(Select from pre-defined recipients lists)";
            // 
            // buttonEditRecipients
            // 
            this.buttonEditRecipients.ForeColor = Color.FromArgb(68, 68, 68);
            this.buttonEditRecipients.HighlightedImage = null;
            this.buttonEditRecipients.Image = null;
            this.buttonEditRecipients.Location = new Point(119, 34);
            this.buttonEditRecipients.Name = "buttonEditRecipients";
            this.buttonEditRecipients.Size = new Size(128, 26);
            this.buttonEditRecipients.TabIndex = 1;
            this.buttonEditRecipients.Text = "Edit recipients...";
            this.buttonEditRecipients.UseVisualStyleBackColor = true;
            this.buttonEditRecipients.Click += new EventHandler(this.onEditRecipientsClicked);
            // 
            // buttonLoadRecipients
            // 
            this.buttonLoadRecipients.ForeColor = Color.FromArgb(68, 68, 68);
            this.buttonLoadRecipients.HighlightedImage = null;
            this.buttonLoadRecipients.Image = null;
            this.buttonLoadRecipients.Location = new Point(119, 3);
            this.buttonLoadRecipients.Name = "buttonLoadRecipients";
            this.buttonLoadRecipients.Size = new Size(128, 26);
            this.buttonLoadRecipients.TabIndex = 0;
            this.buttonLoadRecipients.Text = "Load recipients...";
            this.buttonLoadRecipients.UseVisualStyleBackColor = true;
            this.buttonLoadRecipients.Click += new EventHandler(this.onLoadRecipientsClicked);
            // 
            // panelClearMetadata
            // 
            this.panelClearMetadata.Controls.Add(this.labelAttachmentsList);
            this.panelClearMetadata.Controls.Add(this.linkSelectAttachments);
            this.panelClearMetadata.Controls.Add(this.checkBoxClearMetadata);
            this.panelClearMetadata.Dock = DockStyle.Top;
            this.panelClearMetadata.Location = new Point(0, 269);
            this.panelClearMetadata.Name = "panelClearMetadata";
            this.panelClearMetadata.Size = new Size(569, 48);
            this.panelClearMetadata.TabIndex = 8;
            // 
            // labelAttachmentsList
            // 
            this.labelAttachmentsList.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right)));
            this.labelAttachmentsList.ForeColor = Color.FromArgb(102, 102, 102);
            this.labelAttachmentsList.Location = new Point(118, 29);
            this.labelAttachmentsList.Name = "labelAttachmentsList";
            this.labelAttachmentsList.Size = new Size(447, 15);
            this.labelAttachmentsList.TabIndex = 2;
            this.labelAttachmentsList.Text = "Document_title.pdf, Document_title.pdf, Document_title.pdf";
            // 
            // panelFileInformation
            // 
            this.panelFileInformation.Controls.Add(this.panelPickupInformation);
            this.panelFileInformation.Controls.Add(this.checkBoxPickup);
            this.panelFileInformation.Controls.Add(this.cbFilingMethod);
            this.panelFileInformation.Controls.Add(this.cbCourthouse);
            this.panelFileInformation.Controls.Add(this.labelCourthouse);
            this.panelFileInformation.Controls.Add(this.labelFilingMethod);
            this.panelFileInformation.Dock = DockStyle.Top;
            this.panelFileInformation.Location = new Point(6, 45);
            this.panelFileInformation.Name = "panelFileInformation";
            this.panelFileInformation.Size = new Size(569, 109);
            this.panelFileInformation.TabIndex = 3;
            // 
            // panelPickupInformation
            // 
            this.panelPickupInformation.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right)));
            this.panelPickupInformation.Controls.Add(this.labelPostalCode);
            this.panelPickupInformation.Controls.Add(this.tbPostalCode);
            this.panelPickupInformation.Controls.Add(this.tbCity);
            this.panelPickupInformation.Controls.Add(this.labelCity);
            this.panelPickupInformation.Controls.Add(this.tbPickupAddress);
            this.panelPickupInformation.Controls.Add(this.labelPickupAddress);
            this.panelPickupInformation.Enabled = false;
            this.panelPickupInformation.Location = new Point(1, 54);
            this.panelPickupInformation.Name = "panelPickupInformation";
            this.panelPickupInformation.Size = new Size(569, 55);
            this.panelPickupInformation.TabIndex = 16;
            // 
            // labelPostalCode
            // 
            this.labelPostalCode.AutoSize = true;
            this.labelPostalCode.ForeColor = Color.FromArgb(102, 102, 102);
            this.labelPostalCode.Location = new Point(330, 31);
            this.labelPostalCode.Name = "labelPostalCode";
            this.labelPostalCode.Size = new Size(68, 13);
            this.labelPostalCode.TabIndex = 6;
            this.labelPostalCode.Text = "Postal Code";
            // 
            // tbPostalCode
            // 
            this.tbPostalCode.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right)));
            this.tbPostalCode.Location = new Point(404, 28);
            this.tbPostalCode.MaxLength = 40;
            this.tbPostalCode.Name = "tbPostalCode";
            this.tbPostalCode.Size = new Size(61, 22);
            this.tbPostalCode.TabIndex = 5;
            this.tbPostalCode.TextChanged += new EventHandler(this.onEditorTextChanged);
            // 
            // tbCity
            // 
            this.tbCity.Location = new Point(235, 28);
            this.tbCity.MaxLength = 100;
            this.tbCity.Name = "tbCity";
            this.tbCity.Size = new Size(103, 22);
            this.tbCity.TabIndex = 4;
            this.tbCity.TextChanged += new EventHandler(this.onEditorTextChanged);
            // 
            // labelCity
            // 
            this.labelCity.AutoSize = true;
            this.labelCity.ForeColor = Color.FromArgb(102, 102, 102);
            this.labelCity.Location = new Point(118, 31);
            this.labelCity.Name = "labelCity";
            this.labelCity.Size = new Size(26, 13);
            this.labelCity.TabIndex = 3;
            this.labelCity.Text = "City";
            // 
            // tbPickupAddress
            // 
            this.tbPickupAddress.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right)));
            this.tbPickupAddress.Location = new Point(235, 2);
            this.tbPickupAddress.MaxLength = 250;
            this.tbPickupAddress.Name = "tbPickupAddress";
            this.tbPickupAddress.Size = new Size(201, 22);
            this.tbPickupAddress.TabIndex = 3;
            this.tbPickupAddress.TextChanged += new EventHandler(this.onEditorTextChanged);
            // 
            // labelPickupAddress
            // 
            this.labelPickupAddress.AutoSize = true;
            this.labelPickupAddress.ForeColor = Color.FromArgb(102, 102, 102);
            this.labelPickupAddress.Location = new Point(118, 5);
            this.labelPickupAddress.Name = "labelPickupAddress";
            this.labelPickupAddress.Size = new Size(85, 13);
            this.labelPickupAddress.TabIndex = 1;
            this.labelPickupAddress.Text = "Pickup Address";
            // 
            // checkBoxPickup
            // 
            this.checkBoxPickup.Checked = true;
            this.checkBoxPickup.CheckState = CheckState.Checked;
            this.checkBoxPickup.ForeColor = Color.FromArgb(102, 102, 102);
            this.checkBoxPickup.Location = new Point(1, 60);
            this.checkBoxPickup.Name = "checkBoxPickup";
            this.checkBoxPickup.Size = new Size(352, 31);
            this.checkBoxPickup.TabIndex = 2;
            this.checkBoxPickup.Text = "Check if you want to take care of the printing and have the process server pick up the documents at your place of business";
            this.checkBoxPickup.UseVisualStyleBackColor = true;
            this.checkBoxPickup.Visible = false;
            this.checkBoxPickup.CheckedChanged += new EventHandler(this.onPickupCheckedChanged);
            // 
            // cbFilingMethod
            // 
            this.cbFilingMethod.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right)));
            this.cbFilingMethod.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cbFilingMethod.FormattingEnabled = true;
            this.cbFilingMethod.Location = new Point(235, 28);
            this.cbFilingMethod.Name = "cbFilingMethod";
            this.cbFilingMethod.Size = new Size(201, 21);
            this.cbFilingMethod.TabIndex = 1;
            this.cbFilingMethod.SelectedIndexChanged += new EventHandler(this.onEditorTextChanged);
            // 
            // cbCourthouse
            // 
            this.cbCourthouse.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right)));
            this.cbCourthouse.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cbCourthouse.FormattingEnabled = true;
            this.cbCourthouse.Location = new Point(235, 2);
            this.cbCourthouse.Name = "cbCourthouse";
            this.cbCourthouse.Size = new Size(201, 21);
            this.cbCourthouse.TabIndex = 0;
            this.cbCourthouse.SelectedIndexChanged += new EventHandler(this.onEditorTextChanged);
            // 
            // labelCourthouse
            // 
            this.labelCourthouse.AutoSize = true;
            this.labelCourthouse.ForeColor = Color.FromArgb(102, 102, 102);
            this.labelCourthouse.Location = new Point(118, 5);
            this.labelCourthouse.Name = "labelCourthouse";
            this.labelCourthouse.Size = new Size(68, 13);
            this.labelCourthouse.TabIndex = 0;
            this.labelCourthouse.Text = "Courthouse";
            // 
            // labelFilingMethod
            // 
            this.labelFilingMethod.AutoSize = true;
            this.labelFilingMethod.ForeColor = Color.FromArgb(102, 102, 102);
            this.labelFilingMethod.Location = new Point(118, 31);
            this.labelFilingMethod.Name = "labelFilingMethod";
            this.labelFilingMethod.Size = new Size(80, 13);
            this.labelFilingMethod.TabIndex = 3;
            this.labelFilingMethod.Text = "Filing Method";
            // 
            // panelSender
            // 
            this.panelSender.BackColor = Color.Transparent;
            this.panelSender.Controls.Add(this.tbSender);
            this.panelSender.Controls.Add(this.labelSender);
            this.panelSender.Dock = DockStyle.Top;
            this.panelSender.Location = new Point(6, 16);
            this.panelSender.Name = "panelSender";
            this.panelSender.Size = new Size(569, 29);
            this.panelSender.TabIndex = 4;
            // 
            // tbSender
            // 
            this.tbSender.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right)));
            this.tbSender.Location = new Point(235, 2);
            this.tbSender.MaxLength = 250;
            this.tbSender.Name = "tbSender";
            this.tbSender.Size = new Size(201, 22);
            this.tbSender.TabIndex = 0;
            this.tbSender.SizeChanged += new EventHandler(this.tbInternalNumberSharing_SizeChanged);
            this.tbSender.TextChanged += new EventHandler(this.onEditorTextChanged);
            // 
            // labelSender
            // 
            this.labelSender.AutoSize = true;
            this.labelSender.ForeColor = Color.FromArgb(102, 102, 102);
            this.labelSender.Location = new Point(118, 4);
            this.labelSender.Name = "labelSender";
            this.labelSender.Size = new Size(75, 13);
            this.labelSender.TabIndex = 0;
            this.labelSender.Text = "Sender Name";
            // 
            // buttonFile
            // 
            this.buttonFile.HighlightedImage = Resources.file_32x32;
            this.buttonFile.Image = Resources.file_32x32;
            this.buttonFile.Location = new Point(35, 139);
            this.buttonFile.Name = "buttonFile";
            this.buttonFile.Size = new Size(49, 75);
            this.buttonFile.TabIndex = 12;
            this.buttonFile.Text = "Send";
            this.buttonFile.UseVisualStyleBackColor = true;
            this.buttonFile.Visible = false;
            this.buttonFile.Click += new EventHandler(this.onFileClicked);
            // 
            // tbBody
            // 
            this.tbBody.AllowDrop = true;
            this.tbBody.Dock = DockStyle.Fill;
            this.tbBody.Font = new Font("Segoe UI", 9.75F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(204)));
            this.tbBody.Location = new Point(0, 6);
            this.tbBody.Multiline = true;
            this.tbBody.Name = "tbBody";
            this.tbBody.Size = new Size(569, 490);
            this.tbBody.TabIndex = 13;
            this.tbBody.TextChanged += new EventHandler(this.onEditorTextChanged);
            // 
            // panelAttachmentsFile
            // 
            this.panelAttachmentsFile.BackColor = Color.Transparent;
            this.panelAttachmentsFile.Controls.Add(this.attachmentsControl);
            this.panelAttachmentsFile.Controls.Add(this.labelAttached);
            this.panelAttachmentsFile.Dock = DockStyle.Top;
            this.panelAttachmentsFile.Location = new Point(0, 317);
            this.panelAttachmentsFile.Name = "panelAttachmentsFile";
            this.panelAttachmentsFile.Padding = new Padding(0, 0, 5, 0);
            this.panelAttachmentsFile.Size = new Size(569, 50);
            this.panelAttachmentsFile.TabIndex = 12;
            // 
            // attachmentsControl
            // 
            this.attachmentsControl.Location = new Point(180, 0);
            this.attachmentsControl.Name = "attachmentsControl";
            this.attachmentsControl.Size = new Size(383, 18);
            this.attachmentsControl.TabIndex = 4;
            // 
            // labelAttached
            // 
            this.labelAttached.AutoSize = true;
            this.labelAttached.ForeColor = Color.FromArgb(102, 102, 102);
            this.labelAttached.Location = new Point(118, 15);
            this.labelAttached.Name = "labelAttached";
            this.labelAttached.Size = new Size(56, 13);
            this.labelAttached.TabIndex = 3;
            this.labelAttached.Text = "Attached:";
            // 
            // panelSecure
            // 
            this.panelSecure.Controls.Add(this.checkBoxSecure);
            this.panelSecure.Dock = DockStyle.Top;
            this.panelSecure.Location = new Point(0, 166);
            this.panelSecure.Name = "panelSecure";
            this.panelSecure.Size = new Size(569, 25);
            this.panelSecure.TabIndex = 9;
            // 
            // checkBoxSecure
            // 
            this.checkBoxSecure.AutoSize = true;
            this.checkBoxSecure.Checked = true;
            this.checkBoxSecure.CheckState = CheckState.Checked;
            this.checkBoxSecure.ForeColor = Color.FromArgb(102, 102, 102);
            this.checkBoxSecure.Location = new Point(119, 3);
            this.checkBoxSecure.Name = "checkBoxSecure";
            this.checkBoxSecure.Size = new Size(104, 17);
            this.checkBoxSecure.TabIndex = 0;
            this.checkBoxSecure.Text = "Secure Transfer";
            this.checkBoxSecure.UseVisualStyleBackColor = true;
            // 
            // panelMain
            // 
            this.panelMain.AutoScroll = true;
            this.panelMain.AutoSize = true;
            this.panelMain.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.panelMain.BackColor = Color.White;
            this.panelMain.Controls.Add(this.pictureBoxStatus);
            this.panelMain.Controls.Add(this.seeLessButton);
            this.panelMain.Controls.Add(this.labelStatus);
            this.panelMain.Controls.Add(this.labelTitle);
            this.panelMain.Controls.Add(this.panelBottom);
            this.panelMain.Controls.Add(this.buttonFile);
            this.panelMain.Controls.Add(this.panelBody);
            this.panelMain.Controls.Add(this.panelLawyerNumber);
            this.panelMain.Controls.Add(this.panelClientNumber);
            this.panelMain.Controls.Add(this.panelCaseInformationSharing);
            this.panelMain.Controls.Add(this.panelCaseInformation);
            this.panelMain.Controls.Add(this.panelFileInformation);
            this.panelMain.Controls.Add(this.panelSender);
            this.panelMain.Dock = DockStyle.Fill;
            this.panelMain.ForeColor = Color.FromArgb(102, 102, 102);
            this.panelMain.IsDragOver = false;
            this.panelMain.Location = new Point(0, 0);
            this.panelMain.Name = "panelMain";
            this.panelMain.Padding = new Padding(6, 16, 6, 6);
            this.panelMain.Size = new Size(598, 800);
            this.panelMain.TabIndex = 16;
            // 
            // panelBottom
            // 
            this.panelBottom.AutoSize = true;
            this.panelBottom.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.panelBottom.BackColor = Color.Transparent;
            this.panelBottom.Controls.Add(this.panelDragInfo);
            this.panelBottom.Controls.Add(this.panelTags);
            this.panelBottom.Controls.Add(this.panelAttachmentsFile);
            this.panelBottom.Controls.Add(this.panelClearMetadata);
            this.panelBottom.Controls.Add(this.panelDocumentsExpiration);
            this.panelBottom.Controls.Add(this.panelEnableReplies);
            this.panelBottom.Controls.Add(this.panelShowInternal);
            this.panelBottom.Controls.Add(this.panelSecure);
            this.panelBottom.Controls.Add(this.panelFutureSendDate);
            this.panelBottom.Controls.Add(this.panelSendingLanguage);
            this.panelBottom.Controls.Add(this.panelCollaborators);
            this.panelBottom.Controls.Add(this.panelSelectCollaborators);
            this.panelBottom.Controls.Add(this.panelRecipients);
            this.panelBottom.Dock = DockStyle.Top;
            this.panelBottom.Location = new Point(6, 313);
            this.panelBottom.Name = "panelBottom";
            this.panelBottom.Size = new Size(569, 502);
            this.panelBottom.TabIndex = 0;
            // 
            // panelDragInfo
            // 
            this.panelDragInfo.IsDragOver = true;
            this.panelDragInfo.Location = new Point(323, 438);
            this.panelDragInfo.Name = "panelDragInfo";
            this.panelDragInfo.Padding = new Padding(2);
            this.panelDragInfo.Size = new Size(246, 61);
            this.panelDragInfo.TabIndex = 14;
            // 
            // panelTags
            // 
            this.panelTags.Controls.Add(this.buttonTagOrganization);
            this.panelTags.Controls.Add(this.buttonTagSender);
            this.panelTags.Controls.Add(this.buttonTagRecipientEmail);
            this.panelTags.Controls.Add(this.buttonTagRecipient);
            this.panelTags.Controls.Add(this.labelTags);
            this.panelTags.Dock = DockStyle.Top;
            this.panelTags.Location = new Point(0, 367);
            this.panelTags.Name = "panelTags";
            this.panelTags.Size = new Size(569, 54);
            this.panelTags.TabIndex = 17;
            // 
            // buttonTagOrganization
            // 
            this.buttonTagOrganization.ForeColor = Color.FromArgb(68, 68, 68);
            this.buttonTagOrganization.HighlightedImage = null;
            this.buttonTagOrganization.Image = null;
            this.buttonTagOrganization.Location = new Point(428, 25);
            this.buttonTagOrganization.Name = "buttonTagOrganization";
            this.buttonTagOrganization.Size = new Size(110, 26);
            this.buttonTagOrganization.TabIndex = 5;
            this.buttonTagOrganization.Text = "Organization";
            this.buttonTagOrganization.UseVisualStyleBackColor = true;
            this.buttonTagOrganization.Click += new EventHandler(this.onButtonTag_Click);
            // 
            // buttonTagSender
            // 
            this.buttonTagSender.ForeColor = Color.FromArgb(68, 68, 68);
            this.buttonTagSender.HighlightedImage = null;
            this.buttonTagSender.Image = null;
            this.buttonTagSender.Location = new Point(335, 25);
            this.buttonTagSender.Name = "buttonTagSender";
            this.buttonTagSender.Size = new Size(90, 26);
            this.buttonTagSender.TabIndex = 4;
            this.buttonTagSender.Text = "Sender";
            this.buttonTagSender.UseVisualStyleBackColor = true;
            this.buttonTagSender.Click += new EventHandler(this.onButtonTag_Click);
            // 
            // buttonTagRecipientEmail
            // 
            this.buttonTagRecipientEmail.ForeColor = Color.FromArgb(68, 68, 68);
            this.buttonTagRecipientEmail.HighlightedImage = null;
            this.buttonTagRecipientEmail.Image = null;
            this.buttonTagRecipientEmail.Location = new Point(212, 25);
            this.buttonTagRecipientEmail.Name = "buttonTagRecipientEmail";
            this.buttonTagRecipientEmail.Size = new Size(120, 26);
            this.buttonTagRecipientEmail.TabIndex = 3;
            this.buttonTagRecipientEmail.Text = "Recipient email";
            this.buttonTagRecipientEmail.UseVisualStyleBackColor = true;
            this.buttonTagRecipientEmail.Click += new EventHandler(this.onButtonTag_Click);
            // 
            // buttonTagRecipient
            // 
            this.buttonTagRecipient.ForeColor = Color.FromArgb(68, 68, 68);
            this.buttonTagRecipient.HighlightedImage = null;
            this.buttonTagRecipient.Image = null;
            this.buttonTagRecipient.Location = new Point(119, 25);
            this.buttonTagRecipient.Name = "buttonTagRecipient";
            this.buttonTagRecipient.Size = new Size(90, 26);
            this.buttonTagRecipient.TabIndex = 2;
            this.buttonTagRecipient.Text = "Recipient";
            this.buttonTagRecipient.UseVisualStyleBackColor = true;
            this.buttonTagRecipient.Click += new EventHandler(this.onButtonTag_Click);
            // 
            // labelTags
            // 
            this.labelTags.AutoSize = true;
            this.labelTags.ForeColor = Color.FromArgb(102, 102, 102);
            this.labelTags.Location = new Point(118, 5);
            this.labelTags.Name = "labelTags";
            this.labelTags.Size = new Size(284, 13);
            this.labelTags.TabIndex = 1;
            this.labelTags.Text = "Click on the tags below to add them to your message:";
            // 
            // panelDocumentsExpiration
            // 
            this.panelDocumentsExpiration.Controls.Add(this.tbExpiration);
            this.panelDocumentsExpiration.Controls.Add(this.labelDocumentsExpiration);
            this.panelDocumentsExpiration.Dock = DockStyle.Top;
            this.panelDocumentsExpiration.Location = new Point(0, 240);
            this.panelDocumentsExpiration.Name = "panelDocumentsExpiration";
            this.panelDocumentsExpiration.Size = new Size(569, 29);
            this.panelDocumentsExpiration.TabIndex = 15;
            // 
            // tbExpiration
            // 
            this.tbExpiration.Location = new Point(245, 2);
            this.tbExpiration.Maximum = new decimal(new int[] {
            30,
            0,
            0,
            0});
            this.tbExpiration.Name = "tbExpiration";
            this.tbExpiration.Size = new Size(43, 22);
            this.tbExpiration.TabIndex = 1;
            this.tbExpiration.TextAlign = HorizontalAlignment.Right;
            // 
            // labelDocumentsExpiration
            // 
            this.labelDocumentsExpiration.AutoSize = true;
            this.labelDocumentsExpiration.ForeColor = Color.FromArgb(102, 102, 102);
            this.labelDocumentsExpiration.Location = new Point(118, 4);
            this.labelDocumentsExpiration.Name = "labelDocumentsExpiration";
            this.labelDocumentsExpiration.Size = new Size(123, 13);
            this.labelDocumentsExpiration.TabIndex = 0;
            this.labelDocumentsExpiration.Text = "Documents expiriation";
            // 
            // panelEnableReplies
            // 
            this.panelEnableReplies.Controls.Add(this.checkBoxEnableReplies);
            this.panelEnableReplies.Dock = DockStyle.Top;
            this.panelEnableReplies.Location = new Point(0, 216);
            this.panelEnableReplies.Name = "panelEnableReplies";
            this.panelEnableReplies.Size = new Size(569, 24);
            this.panelEnableReplies.TabIndex = 11;
            // 
            // checkBoxEnableReplies
            // 
            this.checkBoxEnableReplies.AutoSize = true;
            this.checkBoxEnableReplies.Checked = true;
            this.checkBoxEnableReplies.CheckState = CheckState.Checked;
            this.checkBoxEnableReplies.ForeColor = Color.FromArgb(102, 102, 102);
            this.checkBoxEnableReplies.Location = new Point(119, 3);
            this.checkBoxEnableReplies.Name = "checkBoxEnableReplies";
            this.checkBoxEnableReplies.Size = new Size(150, 17);
            this.checkBoxEnableReplies.TabIndex = 0;
            this.checkBoxEnableReplies.Text = "Allow recipients to reply";
            this.checkBoxEnableReplies.UseVisualStyleBackColor = true;
            // 
            // panelShowInternal
            // 
            this.panelShowInternal.Controls.Add(this.checkBoxShowInternal);
            this.panelShowInternal.Dock = DockStyle.Top;
            this.panelShowInternal.Location = new Point(0, 191);
            this.panelShowInternal.Name = "panelShowInternal";
            this.panelShowInternal.Size = new Size(569, 25);
            this.panelShowInternal.TabIndex = 10;
            // 
            // checkBoxShowInternal
            // 
            this.checkBoxShowInternal.AutoSize = true;
            this.checkBoxShowInternal.Checked = true;
            this.checkBoxShowInternal.CheckState = CheckState.Checked;
            this.checkBoxShowInternal.ForeColor = Color.FromArgb(102, 102, 102);
            this.checkBoxShowInternal.Location = new Point(119, 3);
            this.checkBoxShowInternal.Name = "checkBoxShowInternal";
            this.checkBoxShowInternal.Size = new Size(196, 17);
            this.checkBoxShowInternal.TabIndex = 0;
            this.checkBoxShowInternal.Text = "Add internal file number to email";
            this.checkBoxShowInternal.UseVisualStyleBackColor = true;
            // 
            // panelFutureSendDate
            // 
            this.panelFutureSendDate.Controls.Add(this.datePickerFutureSendTime);
            this.panelFutureSendDate.Controls.Add(this.datePickerFutureSendDate);
            this.panelFutureSendDate.Controls.Add(this.checkBoxFutureSendDate);
            this.panelFutureSendDate.Dock = DockStyle.Top;
            this.panelFutureSendDate.Location = new Point(0, 142);
            this.panelFutureSendDate.Name = "panelFutureSendDate";
            this.panelFutureSendDate.Size = new Size(569, 24);
            this.panelFutureSendDate.TabIndex = 12;
            // 
            // datePickerFutureSendTime
            // 
            this.datePickerFutureSendTime.CustomFormat = "HH:00";
            this.datePickerFutureSendTime.Format = DateTimePickerFormat.Custom;
            this.datePickerFutureSendTime.Location = new Point(349, 1);
            this.datePickerFutureSendTime.Name = "datePickerFutureSendTime";
            this.datePickerFutureSendTime.ShowUpDown = true;
            this.datePickerFutureSendTime.Size = new Size(100, 22);
            this.datePickerFutureSendTime.TabIndex = 2;
            this.datePickerFutureSendTime.Value = new DateTime(2018, 5, 19, 13, 0, 0, 0);
            // 
            // datePickerFutureSendDate
            // 
            this.datePickerFutureSendDate.Format = DateTimePickerFormat.Short;
            this.datePickerFutureSendDate.Location = new Point(245, 1);
            this.datePickerFutureSendDate.Name = "datePickerFutureSendDate";
            this.datePickerFutureSendDate.Size = new Size(100, 22);
            this.datePickerFutureSendDate.TabIndex = 1;
            // 
            // checkBoxFutureSendDate
            // 
            this.checkBoxFutureSendDate.AutoSize = true;
            this.checkBoxFutureSendDate.ForeColor = Color.FromArgb(102, 102, 102);
            this.checkBoxFutureSendDate.Location = new Point(119, 3);
            this.checkBoxFutureSendDate.Name = "checkBoxFutureSendDate";
            this.checkBoxFutureSendDate.Size = new Size(117, 17);
            this.checkBoxFutureSendDate.TabIndex = 0;
            this.checkBoxFutureSendDate.Text = "Future send date:";
            this.checkBoxFutureSendDate.UseVisualStyleBackColor = true;
            this.checkBoxFutureSendDate.CheckedChanged += new EventHandler(this.onCheckBoxFutureSendDate_CheckedChanged);
            // 
            // panelSendingLanguage
            // 
            this.panelSendingLanguage.Controls.Add(this.radioLanguageNone);
            this.panelSendingLanguage.Controls.Add(this.labelSendingLanguage);
            this.panelSendingLanguage.Controls.Add(this.radioLanguageEn);
            this.panelSendingLanguage.Controls.Add(this.radioLanguageFr);
            this.panelSendingLanguage.Dock = DockStyle.Top;
            this.panelSendingLanguage.Location = new Point(0, 118);
            this.panelSendingLanguage.Name = "panelSendingLanguage";
            this.panelSendingLanguage.Size = new Size(569, 24);
            this.panelSendingLanguage.TabIndex = 16;
            // 
            // radioLanguageNone
            // 
            this.radioLanguageNone.AutoSize = true;
            this.radioLanguageNone.ForeColor = Color.FromArgb(102, 102, 102);
            this.radioLanguageNone.Location = new Point(245, 3);
            this.radioLanguageNone.Name = "radioLanguageNone";
            this.radioLanguageNone.Size = new Size(102, 17);
            this.radioLanguageNone.TabIndex = 3;
            this.radioLanguageNone.Text = "French/English";
            this.radioLanguageNone.UseVisualStyleBackColor = true;
            // 
            // labelSendingLanguage
            // 
            this.labelSendingLanguage.AutoSize = true;
            this.labelSendingLanguage.ForeColor = Color.FromArgb(102, 102, 102);
            this.labelSendingLanguage.Location = new Point(118, 4);
            this.labelSendingLanguage.Name = "labelSendingLanguage";
            this.labelSendingLanguage.Size = new Size(49, 13);
            this.labelSendingLanguage.TabIndex = 0;
            this.labelSendingLanguage.Text = "Send in:";
            // 
            // radioLanguageEn
            // 
            this.radioLanguageEn.AutoSize = true;
            this.radioLanguageEn.ForeColor = Color.FromArgb(102, 102, 102);
            this.radioLanguageEn.Location = new Point(428, 3);
            this.radioLanguageEn.Name = "radioLanguageEn";
            this.radioLanguageEn.Size = new Size(63, 17);
            this.radioLanguageEn.TabIndex = 2;
            this.radioLanguageEn.Text = "English";
            this.radioLanguageEn.UseVisualStyleBackColor = true;
            // 
            // radioLanguageFr
            // 
            this.radioLanguageFr.AutoSize = true;
            this.radioLanguageFr.ForeColor = Color.FromArgb(102, 102, 102);
            this.radioLanguageFr.Location = new Point(357, 3);
            this.radioLanguageFr.Name = "radioLanguageFr";
            this.radioLanguageFr.Size = new Size(60, 17);
            this.radioLanguageFr.TabIndex = 1;
            this.radioLanguageFr.Text = "French";
            this.radioLanguageFr.UseVisualStyleBackColor = true;
            // 
            // panelCollaborators
            // 
            this.panelCollaborators.Controls.Add(this.labelCollaborators);
            this.panelCollaborators.Dock = DockStyle.Top;
            this.panelCollaborators.Location = new Point(0, 94);
            this.panelCollaborators.Name = "panelCollaborators";
            this.panelCollaborators.Size = new Size(569, 24);
            this.panelCollaborators.TabIndex = 7;
            // 
            // labelCollaborators
            // 
            this.labelCollaborators.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right)));
            this.labelCollaborators.ForeColor = Color.FromArgb(102, 102, 102);
            this.labelCollaborators.Location = new Point(124, 5);
            this.labelCollaborators.Name = "labelCollaborators";
            this.labelCollaborators.Size = new Size(435, 15);
            this.labelCollaborators.TabIndex = 3;
            this.labelCollaborators.Text = "Collaborators: ";
            // 
            // panelSelectCollaborators
            // 
            this.panelSelectCollaborators.Controls.Add(this.buttonCollaborators);
            this.panelSelectCollaborators.Dock = DockStyle.Top;
            this.panelSelectCollaborators.Location = new Point(0, 63);
            this.panelSelectCollaborators.Name = "panelSelectCollaborators";
            this.panelSelectCollaborators.Size = new Size(569, 31);
            this.panelSelectCollaborators.TabIndex = 6;
            // 
            // buttonCollaborators
            // 
            this.buttonCollaborators.ForeColor = Color.FromArgb(68, 68, 68);
            this.buttonCollaborators.HighlightedImage = null;
            this.buttonCollaborators.Image = null;
            this.buttonCollaborators.Location = new Point(119, 3);
            this.buttonCollaborators.Name = "buttonCollaborators";
            this.buttonCollaborators.Size = new Size(128, 26);
            this.buttonCollaborators.TabIndex = 0;
            this.buttonCollaborators.Text = "Select collaborators...";
            this.buttonCollaborators.UseVisualStyleBackColor = true;
            this.buttonCollaborators.Click += new EventHandler(this.onSelectCollaboratorsClick);
            // 
            // panelBody
            // 
            this.panelBody.AutoSize = true;
            this.panelBody.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.panelBody.Controls.Add(this.tbBody);
            this.panelBody.Dock = DockStyle.Fill;
            this.panelBody.Location = new Point(6, 313);
            this.panelBody.Name = "panelBody";
            this.panelBody.Padding = new Padding(0, 6, 0, 0);
            this.panelBody.Size = new Size(569, 496);
            this.panelBody.TabIndex = 13;
            this.panelBody.Visible = false;
            // 
            // panelLawyerNumber
            // 
            this.panelLawyerNumber.Controls.Add(this.tbLawyerNumber);
            this.panelLawyerNumber.Controls.Add(this.labelLawyerNumber);
            this.panelLawyerNumber.Dock = DockStyle.Top;
            this.panelLawyerNumber.Location = new Point(6, 288);
            this.panelLawyerNumber.Name = "panelLawyerNumber";
            this.panelLawyerNumber.Size = new Size(569, 25);
            this.panelLawyerNumber.TabIndex = 2;
            // 
            // tbLawyerNumber
            // 
            this.tbLawyerNumber.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right)));
            this.tbLawyerNumber.Location = new Point(235, 1);
            this.tbLawyerNumber.MaxLength = 250;
            this.tbLawyerNumber.Name = "tbLawyerNumber";
            this.tbLawyerNumber.Size = new Size(201, 22);
            this.tbLawyerNumber.TabIndex = 0;
            this.tbLawyerNumber.SizeChanged += new EventHandler(this.tbInternalNumberSharing_SizeChanged);
            // 
            // labelLawyerNumber
            // 
            this.labelLawyerNumber.AutoSize = true;
            this.labelLawyerNumber.ForeColor = Color.FromArgb(102, 102, 102);
            this.labelLawyerNumber.Location = new Point(118, 3);
            this.labelLawyerNumber.Name = "labelLawyerNumber";
            this.labelLawyerNumber.Size = new Size(86, 13);
            this.labelLawyerNumber.TabIndex = 0;
            this.labelLawyerNumber.Text = "Lawyer Number";
            // 
            // panelClientNumber
            // 
            this.panelClientNumber.Controls.Add(this.tbClientNumber);
            this.panelClientNumber.Controls.Add(this.labelClientNumber);
            this.panelClientNumber.Dock = DockStyle.Top;
            this.panelClientNumber.Location = new Point(6, 263);
            this.panelClientNumber.Name = "panelClientNumber";
            this.panelClientNumber.Size = new Size(569, 25);
            this.panelClientNumber.TabIndex = 1;
            // 
            // tbClientNumber
            // 
            this.tbClientNumber.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right)));
            this.tbClientNumber.Location = new Point(235, 0);
            this.tbClientNumber.MaxLength = 250;
            this.tbClientNumber.Name = "tbClientNumber";
            this.tbClientNumber.Size = new Size(201, 22);
            this.tbClientNumber.TabIndex = 0;
            this.tbClientNumber.SizeChanged += new EventHandler(this.tbInternalNumberSharing_SizeChanged);
            // 
            // labelClientNumber
            // 
            this.labelClientNumber.AutoSize = true;
            this.labelClientNumber.ForeColor = Color.FromArgb(102, 102, 102);
            this.labelClientNumber.Location = new Point(118, 3);
            this.labelClientNumber.Name = "labelClientNumber";
            this.labelClientNumber.Size = new Size(81, 13);
            this.labelClientNumber.TabIndex = 0;
            this.labelClientNumber.Text = "Client Number";
            // 
            // panelCaseInformationSharing
            // 
            this.panelCaseInformationSharing.BackColor = Color.Transparent;
            this.panelCaseInformationSharing.Controls.Add(this.tbInternalNumberSharing);
            this.panelCaseInformationSharing.Controls.Add(this.labelInternalNumberSharing);
            this.panelCaseInformationSharing.Dock = DockStyle.Top;
            this.panelCaseInformationSharing.Location = new Point(6, 235);
            this.panelCaseInformationSharing.Name = "panelCaseInformationSharing";
            this.panelCaseInformationSharing.Size = new Size(569, 28);
            this.panelCaseInformationSharing.TabIndex = 5;
            // 
            // tbInternalNumberSharing
            // 
            this.tbInternalNumberSharing.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right)));
            this.tbInternalNumberSharing.Location = new Point(235, 3);
            this.tbInternalNumberSharing.MaxLength = 250;
            this.tbInternalNumberSharing.MinimumSize = new Size(201, 22);
            this.tbInternalNumberSharing.Name = "tbInternalNumberSharing";
            this.tbInternalNumberSharing.Size = new Size(201, 22);
            this.tbInternalNumberSharing.TabIndex = 1;
            this.tbInternalNumberSharing.SizeChanged += new EventHandler(this.tbInternalNumberSharing_SizeChanged);
            // 
            // labelInternalNumberSharing
            // 
            this.labelInternalNumberSharing.AutoSize = true;
            this.labelInternalNumberSharing.ForeColor = Color.FromArgb(102, 102, 102);
            this.labelInternalNumberSharing.Location = new Point(118, 6);
            this.labelInternalNumberSharing.Name = "labelInternalNumberSharing";
            this.labelInternalNumberSharing.Size = new Size(74, 13);
            this.labelInternalNumberSharing.TabIndex = 3;
            this.labelInternalNumberSharing.Text = "Internal Case";
            // 
            // EvtenixForm
            // 
            this.AutoScaleDimensions = new SizeF(96F, 96F);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.BackColor = Color.CornflowerBlue;
            this.ClientSize = new Size(598, 800);
            this.Controls.Add(this.panelMain);
            this.Font = new Font("Segoe UI", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(204)));
            this.Icon = ((Icon)(resources.GetObject("$this.Icon")));
            this.Location = new Point(0, 0);
            this.Name = "EvtenixForm";
            this.Text = "EvtenixForm";
            this.ADXPostMessageReceived += new ADXPostMessageReceivedEventHandler(this.onPostMessageReceived);
            this.ADXBeforeFormShow += new ADXOlForm.BeforeFormShow_EventHandler(this.onBeforeFormShow);
            this.ADXAfterFormShow += new ADXOlForm.AfterFormShow_EventHandler(this.onAfterFormShow);
            this.ADXAfterFormHide += new ADXOlForm.ADXAfterFormHideEventHandler(this.onAfterFormHide);
            this.SizeChanged += new EventHandler(this.EvtenixForm_SizeChanged);
            ((ISupportInitialize)(this.pictureBoxStatus)).EndInit();
            this.contextMenuStrip.ResumeLayout(false);
            this.panelCaseInformation.ResumeLayout(false);
            this.panelCaseInformation.PerformLayout();
            this.panelRecipients.ResumeLayout(false);
            this.panelRecipients.PerformLayout();
            this.panelClearMetadata.ResumeLayout(false);
            this.panelClearMetadata.PerformLayout();
            this.panelFileInformation.ResumeLayout(false);
            this.panelFileInformation.PerformLayout();
            this.panelPickupInformation.ResumeLayout(false);
            this.panelPickupInformation.PerformLayout();
            this.panelSender.ResumeLayout(false);
            this.panelSender.PerformLayout();
            this.panelAttachmentsFile.ResumeLayout(false);
            this.panelAttachmentsFile.PerformLayout();
            this.panelSecure.ResumeLayout(false);
            this.panelSecure.PerformLayout();
            this.panelMain.ResumeLayout(false);
            this.panelMain.PerformLayout();
            this.panelBottom.ResumeLayout(false);
            this.panelTags.ResumeLayout(false);
            this.panelTags.PerformLayout();
            this.panelDocumentsExpiration.ResumeLayout(false);
            this.panelDocumentsExpiration.PerformLayout();
            ((ISupportInitialize)(this.tbExpiration)).EndInit();
            this.panelEnableReplies.ResumeLayout(false);
            this.panelEnableReplies.PerformLayout();
            this.panelShowInternal.ResumeLayout(false);
            this.panelShowInternal.PerformLayout();
            this.panelFutureSendDate.ResumeLayout(false);
            this.panelFutureSendDate.PerformLayout();
            this.panelSendingLanguage.ResumeLayout(false);
            this.panelSendingLanguage.PerformLayout();
            this.panelCollaborators.ResumeLayout(false);
            this.panelSelectCollaborators.ResumeLayout(false);
            this.panelBody.ResumeLayout(false);
            this.panelBody.PerformLayout();
            this.panelLawyerNumber.ResumeLayout(false);
            this.panelLawyerNumber.PerformLayout();
            this.panelClientNumber.ResumeLayout(false);
            this.panelClientNumber.PerformLayout();
            this.panelCaseInformationSharing.ResumeLayout(false);
            this.panelCaseInformationSharing.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        /// <summary>
        /// Container for designer components, disposed in Dispose.
        /// </summary>
        private IContainer components = null;
        private Label labelCaseNumber;
        private TextBox tbCourtFileNumber;
        private TextBox tbInternalNumber;
        private Label labelInternalNumber;
        private TextBox tbCaseName;
        private Label labelCaseName;
        private CustomButton buttonLoadRecipients;
        private CustomButton buttonEditRecipients;
        private CheckBox checkBoxClearMetadata;
        private LinkLabel linkSelectAttachments;
        private Label labelTitle;
        private PictureBox pictureBoxStatus;
        private Panel panelCaseInformation;
        private Panel panelRecipients;
        private Label labelSelectRecipients;
        private Label labelEditRecipients;
        private Panel panelClearMetadata;
        private Label labelAttachmentsList;
        private CustomLabel labelStatus;
        private Panel panelFileInformation;
        private Label labelCourthouse;
        private Label labelFilingMethod;
        private ComboBox cbCourthouse;
        private ComboBox cbFilingMethod;
        private CheckBox checkBoxPickup;
        private Panel panelPickupInformation;
        private TextBox tbPickupAddress;
        private Label labelPickupAddress;
        private TextBox tbCity;
        private Label labelCity;
        private Label labelPostalCode;
        private TextBox tbPostalCode;
        private ContextMenuStrip contextMenuStrip;
        private ToolStripMenuItem bSaveAddinLog;
        private Panel panelSender;
        private TextBox tbSender;
        private Label labelSender;
        private CustomButton buttonFile;
        private TextBox tbBody;
        private Panel panelAttachmentsFile;
        private Label labelAttached;
        private AttachmentsControl attachmentsControl;
        private Panel panelSecure;
        private CheckBox checkBoxSecure;
        private CustomPanel panelMain;
        private Panel panelBody;
        private CustomPanel panelDragInfo;
        private Panel panelShowInternal;
        private CheckBox checkBoxShowInternal;
        private Panel panelSelectCollaborators;
        private CustomButton buttonCollaborators;
        private Panel panelCollaborators;
        private Label labelCollaborators;
        private Panel panelClientNumber;
        private TextBox tbClientNumber;
        private Label labelClientNumber;
        private Panel panelLawyerNumber;
        private TextBox tbLawyerNumber;
        private Label labelLawyerNumber;
        private Panel panelEnableReplies;
        private CheckBox checkBoxEnableReplies;
        private Panel panelDocumentsExpiration;
        /// <summary>
        /// Range 0 to 30 is set in InitializeComponent, and out-of-range assignments are swallowed
        /// by DocumentsExpiration.
        /// </summary>
        private NumericUpDown tbExpiration;
        private Label labelDocumentsExpiration;
        private Panel panelFutureSendDate;
        private CheckBox checkBoxFutureSendDate;
        private DateTimePicker datePickerFutureSendDate;
        /// <summary>
        /// Shows hours only, with the culture format from getTimePickerFormat. FutureSendDate takes
        /// only its time of day.
        /// </summary>
        private DateTimePicker datePickerFutureSendTime;
        private Panel panelTags;
        private Label labelTags;
        private CustomButton buttonTagSender;
        private CustomButton buttonTagRecipientEmail;
        private CustomButton buttonTagRecipient;
        private CustomButton buttonTagOrganization;
        private Panel panelBottom;
        private Panel panelCaseInformationSharing;
        /// <summary>
        /// Used instead of tbInternalNumber for Share, Sharing and Shared; see InternalCaseNumber.
        /// </summary>
        private TextBox tbInternalNumberSharing;
        private Label labelInternalNumberSharing;
        private Panel panelSendingLanguage;
        private RadioButton radioLanguageNone;
        private Label labelSendingLanguage;
        private RadioButton radioLanguageEn;
        private RadioButton radioLanguageFr;
        private CustomButton seeLessButton;
    }
}

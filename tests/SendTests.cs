/*
 * Runs the add-in end to end through a test host. Each test creates an item of one status, fills
 * its inspector and form on the UI thread, sends it, and then checks the message shown, the
 * request recorded in Service.State, the uploaded blobs and the read-only record left in Outlook.
 * Helpers build a Word package carrying a comment, a tracked insertion and author metadata, read
 * blobs back from the local storage emulator, and create items through the ribbon or through
 * AddinManager.NewItem. SendRefusalTests covers sends that the form or the service refuses. The
 * tests take counts from Service.State before sending and compare them after, so each one expects
 * to be the only poster while it runs.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Wordprocessing;
using Microsoft.WindowsAzure.Storage;
using Microsoft.WindowsAzure.Storage.Auth;
using Newtonsoft.Json.Linq;
using Office.StandIn;
using Xunit;
using Control = System.Windows.Forms.Control;
using CheckBox = System.Windows.Forms.CheckBox;
using Button = System.Windows.Forms.Button;

namespace DallaZa.Tests
{
    public class SendTests
    {
        // a comment and a tracked insertion of three runs; with its docProps/app.xml (the company) or without it, as some tools write it
        static string docxWithMetadata(string name = "brief.docx", bool company = true)
        {
            // Files.Write only supplies the path here: WordprocessingDocument.Create writes a new
            // package over the empty file.
            string path = Files.Write(name, "");
            using (var doc = WordprocessingDocument.Create(path, DocumentFormat.OpenXml.WordprocessingDocumentType.Document))
            {
                var main = doc.AddMainDocumentPart();
                main.Document = new Document(new Body(new Paragraph(
                    new CommentRangeStart { Id = "1" }, new Run(new Text("Confidential brief")), new CommentRangeEnd { Id = "1" },
                    new Run(new CommentReference { Id = "1" }),
                    new InsertedRun(new Run(new Text(" one")), new Run(new Text(" two")), new Run(new Text(" three"))) { Id = "2", Author = "Me" })));
                main.AddNewPart<WordprocessingCommentsPart>().Comments = new Comments(new Comment(new Paragraph(new Run(new Text("internal remark")))) { Id = "1", Author = "Me" });
                if (company) doc.AddExtendedFilePropertiesPart().Properties = new DocumentFormat.OpenXml.ExtendedProperties.Properties(new DocumentFormat.OpenXml.ExtendedProperties.Company("Cabinet Secret"));
                doc.PackageProperties.Creator = "Jean Auteur";
            }
            // The package is saved and closed when the using block disposes it, so the returned
            // path points to a complete file.
            return path;
        }

        static byte[] blob(string name)
        {
            string endpoint = "http://127.0.0.1:" + (Environment.GetEnvironmentVariable("BLOB_PORT") ?? "10100") + "/devstoreaccount1";
            // The development-storage credentials are paired with the blob endpoint only. The
            // queue, table and file endpoints stay null because only a blob client is created.
            var account = new CloudStorageAccount(CloudStorageAccount.DevelopmentStorageAccount.Credentials, new Uri(endpoint), null, null, null);
            var reference = account.CreateCloudBlobClient().GetContainerReference("documents").GetBlockBlobReference(name);
            using (var stream = new MemoryStream()) { reference.DownloadToStream(stream); return stream.ToArray(); }
        }

        /// <summary>
        /// Resource strings are read through Ui.Run, like every other access to the add-in in these
        /// tests, so the expected text comes from the same side as the text the add-in shows.
        /// </summary>
        internal static string Text(Func<string> key) => Ui.Run(key);
        /// <summary>
        /// Every successful send must show this message; tests compare it with what Ui.CloseMessage
        /// returns.
        /// </summary>
        internal static string Success => Text(() => strings.MessageSuccess);

        /// <summary>
        /// Only four statuses have their own name. Every other status, LargeShare included, maps to
        /// "rbLargeShare".
        /// </summary>
        static string button(MailItemStatus status) => status == MailItemStatus.Share ? "rbNewShare" : status == MailItemStatus.Serve ? "rbNewServe"
            : status == MailItemStatus.Consent ? "rbNewConsent" : status == MailItemStatus.File ? "rbNewFile" : "rbLargeShare";

        // New with Evtenix > the status's button, or NewItem for the statuses the ribbon hides (File, Large share)
        internal static OutlookItem Create(Host host, MailItemStatus status)
        {
            // The count is taken before the click so that the wait below can tell the new item
            // apart. It takes the last item once the count has grown.
            int before = host.EvtenixItems.Count;
            if (Ui.Run(() => host.Button(button(status)).Available)) host.Click(button(status));
            else Ui.Run(() => AddinManager.NewItem(status));
            return Ui.WaitFor(() => host.EvtenixItems.Count > before ? host.EvtenixItems.Last() : null);
        }

        // a new item opened; for File, once its courthouse and filing-method lists are loaded from the service
        internal static (InspectorWindow window, EvtenixForm form) Open(Host host, MailItemStatus status)
        {
            var (window, form) = host.Opened(Create(host, status));
            // The File form is usable only once the filing-method list has loaded; the service
            // returns two methods. The "no courthouse" refusal test skips this helper because its
            // service call is forced to fail.
            if (status == MailItemStatus.File) Ui.WaitUntil(() => form.Control<ComboBox>("cbFilingMethod").Items.Count == 2);
            return (window, form);
        }

        // the read-only record the item became, by the service's result id
        internal static OutlookItem Record(Host host, JToken result) =>
            Ui.WaitFor(() => host.EvtenixItems.FirstOrDefault(i => OutlookUtils.GetUserProperty(i, "Evtenix-result-id") == (string)result["id"]));

        /// <summary>
        /// The shift multiplies by 1048576, so 200 gives 209715200 bytes. SetLength grows the file
        /// without writing data. The argument must stay below 2048 to keep the shift inside int.
        /// </summary>
        static string largeFile(int megabytes)
        {
            string path = Files.Write("large.bin", "");
            using (var stream = File.OpenWrite(path)) stream.SetLength(megabytes << 20);
            return path;
        }

        static string queueFolder => Path.Combine(Utils.DefaultFolderPath, "Queue");

        static readonly string[] panels = { "Recipients", "CaseInformation", "CaseInformationSharing", "DocumentsExpiration",
            "FileInformation", "Secure", "SelectCollaborators", "ClientNumber", "Body", "ClearMetadata" };

        [Theory]
        [InlineData(MailItemStatus.Share, "Recipients CaseInformationSharing DocumentsExpiration Secure ClearMetadata")]
        [InlineData(MailItemStatus.LargeShare, "Recipients CaseInformationSharing DocumentsExpiration Secure ClearMetadata")]
        [InlineData(MailItemStatus.Serve, "Recipients CaseInformation Secure SelectCollaborators ClientNumber ClearMetadata")]
        [InlineData(MailItemStatus.Consent, "Recipients CaseInformation Secure SelectCollaborators ClientNumber ClearMetadata")]
        [InlineData(MailItemStatus.File, "CaseInformation FileInformation Body")]
        public void NewItem_IsFiledInTheEvtenixFolder_AndOpensWithThePanelsOfItsStatus(MailItemStatus status, string visible)
        {
            using (var host = new Host())
            {
                // The ribbon offers a button for every status except File and LargeShare.
                Assert.Equal(status != MailItemStatus.File && status != MailItemStatus.LargeShare, Ui.Run(() => host.Button(button(status)).Available));
                OutlookItem item = Create(host, status);
                Assert.Equal(status == MailItemStatus.File ? "IPM.Note.Evtenix.File" : "IPM.Note.Evtenix.Item", item.MessageClass);
                // The status is stored as its integer value written as a string.
                Assert.Equal(((int)status).ToString(), OutlookUtils.GetUserProperty(item, "Evtenix-status"));
                Assert.Equal(Text(() => Utils.GetStatusSubject(status)), item.Subject);
                Assert.Equal(0x103, item.Accessor.GetProperty("http://schemas.microsoft.com/mapi/proptag/0x10800003"));

                var (window, form) = host.Opened(item); // opened by the add-in, once: its mark is gone
                // Where keeps the order of panels, so the result compares as an array with the
                // split InlineData string.
                Assert.Equal(visible.Split(' '), Ui.Run(() => panels.Where(p => form.Control<Control>("panel" + p).Visible).ToArray()));
                // A missing property and an empty one both pass, because null is turned into "".
                Assert.Empty(OutlookUtils.GetUserProperty(item, "Evtenix-need-to-display") ?? "");
                Ui.Run(() => { window.Close(); item.Move(host.App.Namespace.Drafts); item.Move(host.EvtenixFolder); });
                Assert.Empty(Ui.Run(() => host.App.Inspectors.ToList()));
            }
        }

        [Fact]
        public void Share_UploadsClearedDocuments_PostsTheSharing_AndKeepsARecord()
        {
            using (var host = new Host())
            {
                int sharings = Service.State["sharings"].Count();
                var (window, form) = host.NewItem("rbNewShare");
                // memo.docx has no extended-properties part, so clearing is checked on packages
                // both with and without it.
                string docx = docxWithMetadata(), memo = docxWithMetadata("memo.docx", company: false), txt = Files.Write("notes.txt", "hello");
                Ui.Run(() =>
                {
                    window.ToBox.Text = "Alice Martin<alice@example.com>; bob@example.com";
                    form.InternalCaseNumber = "INT-42";
                    form.DocumentsExpiration = 7;
                    form.EnableReplies = true;
                    window.Attach(docx);
                    window.Attach(memo);
                });
                host.Click("rbAttach", window); // from disk: its working copy is the add-in's own
                FormTests.ChooseFile(txt);
                // Three links are expected: the two attached from the window and the one chosen
                // from disk.
                Ui.WaitUntil(() => Ui.Run(() => form.Control<AttachmentsControl>("attachmentsControl").Controls.OfType<LinkLabel>().Count()) == 3);
                Ui.Run(() => form.Control<CheckBox>("checkBoxClearMetadata").Checked = true);
                // Send is posted rather than run, because it opens modal messages and dialogs that
                // the test must close while Send is still waiting.
                Ui.Post(() => window.Send());

                Assert.Equal(Text(() => strings.WarningFillAllNames), Ui.CloseMessage());
                var recipients = Ui.Window<RecipientsForm>();
                Ui.Run(() =>
                {
                    var list = recipients.Recipients;
                    // The list is edited and then assigned back through the setter, so the change
                    // reaches the form through its property.
                    list.Single(r => r.Address == "bob@example.com").Name = "Bob Roy";
                    recipients.Recipients = list;
                    recipients.DialogResult = DialogResult.OK;
                });
                // The longer wait covers the uploads and the post.
                Assert.Equal(Success, Ui.CloseMessage(60));

                JToken sharing = Service.State["sharings"].Last;
                Assert.Equal(sharings + 1, Service.State["sharings"].Count());
                // Recipients keep the order they were typed in; the name entered in the dialog
                // replaces the missing one.
                Assert.Equal(new[] { "Alice Martin", "Bob Roy" }, sharing["recipients"].Select(r => (string)r["full_name"]));
                Assert.Equal(new[] { "brief.docx", "memo.docx", "notes.txt" }, sharing["documents"].Select(d => (string)d["file_name"]));
                Assert.Equal(7, (int)sharing["documents_expiration"]);
                Assert.True((bool)sharing["enable_replies"]);
                Assert.Equal("INT-42", (string)sharing["internal_file_number"]);

                // Maps the i-th document of the sharing to the service's document record by id,
                // then downloads that record's blob.
                Func<int, byte[]> uploaded = i => blob((string)Service.State["documents"].First(d => (string)d["id"] == (string)sharing["documents"][i]["id"])["blob"]);
                Assert.Equal(File.ReadAllBytes(txt), uploaded(2)); // not a package: sent as it is
                for (int i = 0; i < 2; i++)
                    using (var doc = WordprocessingDocument.Open(new MemoryStream(uploaded(i)), false))
                    {
                        // Both the core creator and the extended company are expected to be
                        // removed from the uploaded copy.
                        Assert.Null(doc.PackageProperties.Creator);
                        Assert.Null(doc.ExtendedFilePropertiesPart?.Properties.Company);
                        // The comments part is kept but emptied of comments.
                        Assert.Empty(doc.MainDocumentPart.WordprocessingCommentsPart.Comments.Elements<Comment>());
                        Assert.Empty(doc.MainDocumentPart.Document.Body.Descendants<InsertedRun>()); // accepted, its runs in their order
                        Assert.Equal("Confidential brief one two three", doc.MainDocumentPart.Document.Body.InnerText);
                    }

                // The record found by the sharing's id carries the Shared status.
                Assert.Equal(MailItemStatus.Shared, OutlookUtils.GetItemStatus(Record(host, sharing)));
                // No copy of the item is left among the deleted items.
                Assert.Empty(Host.Items(host.App.Session.GetDefaultFolder(Microsoft.Office.Interop.Outlook.OlDefaultFolders.olFolderDeletedItems)));
                // Working copies in the temporary folder are gone once the send has finished.
                Assert.Empty(Directory.GetFiles(Utils.TempFolderPath));
            }
        }

        [Fact]
        public void Serve_PostsTheServing_WithOnePinForAll_ACollaborator_AndAFutureDate()
        {
            using (var host = new Host())
            {
                var (window, form) = Open(host, MailItemStatus.Serve);
                // 9:00 tomorrow in local time is always in the future, so the future-date check
                // passes.
                DateTime tomorrow = DateTime.Now.Date.AddDays(1).AddHours(9);
                Ui.Run(() =>
                {
                    window.ToBox.Text = "Alice Martin<alice@example.com>; Bob Roy<bob@example.com>";
                    form.CourtFileNumber = "500-17-123456-241";
                    form.CaseName = "Martin c. Roy";
                    Assert.True(form.Control<Control>("panelClientNumber").Visible && form.Control<Control>("panelLawyerNumber").Visible); // the session's flags
                    form.ClientNumber = "C-7";
                    form.LawyerNumber = "L-9";
                    form.SecureTransfer = true;
                    form.Control<CheckBox>("checkBoxFutureSendDate").Checked = true;
                    form.FutureSendDate = tomorrow;
                    form.SendingLanguage = SendingLanguage.En;
                });
                // Posted because the collaborators dialog is modal.
                Ui.Post(() => form.Control<Button>("buttonCollaborators").PerformClick());
                var collaborators = Ui.Window<CollaboratorsForm>();
                var list = Ui.Run(() => collaborators.Control<CheckedListBox>("checkedList"));
                // The collaborator list fills after the dialog opens, so the test waits for its
                // items before checking one.
                Ui.WaitUntil(() => list.Items.Count > 0);
                Ui.Run(() => { list.SetItemChecked(1, true); collaborators.DialogResult = DialogResult.OK; });
                Ui.WaitUntil(() => form.Collaborators != null); // the dialog has returned

                Ui.Post(() => window.Send());
                // With SecureTransfer on and no PIN given, the add-in warns and then opens
                // RecipientsForm to ask for one.
                Assert.Equal(Text(() => strings.WarningFillPIN), Ui.CloseMessage());
                var recipients = Ui.Window<RecipientsForm>();
                Ui.Run(() => { recipients.PIN = "4321"; recipients.DialogResult = DialogResult.OK; });
                Assert.Equal(Success, Ui.CloseMessage(60));

                JToken serving = Service.State["servings"].Last;
                // The five values are joined so they can be compared in one go; the boolean secure
                // value prints as "True".
                Assert.Equal("500-17-123456-241|Martin c. Roy|C-7|L-9|True", string.Join("|", new[] { "court_file_number", "case_name", "client_number", "lawyer_number", "secure" }.Select(k => serving[k])));
                Assert.Equal(new[] { "Alice Martin:4321", "Bob Roy:4321" }, serving["recipients"].Select(r => r["full_name"] + ":" + r["pin"]));
                Assert.Equal(new[] { "3" }, serving["collaborator_user_ids"].Select(id => (string)id));
                // The posted date is converted to local time before it is compared with the local
                // value set on the form.
                Assert.Equal(tomorrow, ((DateTime)serving["future_send_date"]).ToLocalTime());
                // SendingLanguage.En gives English only, with French only off.
                Assert.True((bool)serving["enable_english_only"] && !(bool)serving["enable_french_only"]);
                Assert.Equal(MailItemStatus.Served, OutlookUtils.GetItemStatus(Record(host, serving)));
            }
        }

        [Fact]
        public void Consent_PostsTheConsentRequest_WithItsConsentors_AndNoDocuments()
        {
            using (var host = new Host())
            {
                var (window, form) = Open(host, MailItemStatus.Consent);
                // Each address carries a name, so no names prompt appears, and no PIN is needed.
                Ui.Run(() => { window.ToBox.Text = "Alice Martin<alice@example.com>; Bob Roy<bob@example.com>"; form.CaseName = "Martin c. Roy"; });
                Ui.Post(() => window.Send());
                Assert.Equal(Success, Ui.CloseMessage(60));

                JToken request = Service.State["consent_requests"].Last;
                Assert.Equal(new[] { "alice@example.com", "bob@example.com" }, request["consentors"].Select(r => (string)r["email"]));
                Assert.Equal("Martin c. Roy", (string)request["case_name"]);
                // An absent document_ids and an empty one are both accepted.
                Assert.False(request["document_ids"]?.HasValues ?? false);
                Assert.Empty(request["documents"]);
                Assert.Equal(MailItemStatus.ConsentDone, OutlookUtils.GetItemStatus(Record(host, request)));
            }
        }

        [Fact]
        public void File_PostsTheFiling_WithThePickUp_OrWithTheDocumentsWhenNoPickUp()
        {
            using (var host = new Host())
            {
                var (window, form) = Open(host, MailItemStatus.File);
                Ui.Run(() =>
                {
                    Assert.Equal(3, form.Control<ComboBox>("cbCourthouse").Items.Count);
                    form.Control<ComboBox>("cbCourthouse").SelectedIndex = 1;
                    form.Control<ComboBox>("cbFilingMethod").SelectedIndex = 1;
                    form.CourtFileNumber = "200-17-000001-245";
                    form.PickupDocument = true;
                    form.PickupAddress = "12 rue Principale";
                    form.PickupCity = "Québec";
                    form.PickupPostalCode = "G1K 1A1";
                    form.Body = "Déposer avant midi.";
                });
                // A File item is sent with the form's own button, not window.Send.
                Ui.Post(() => form.Control<Button>("buttonFile").PerformClick());
                Assert.Equal(Success, Ui.CloseMessage(60));
                JToken filing = Service.State["filings"].Last;
                Assert.Equal("2|2|200-17-000001-245|True|12 rue Principale|Québec|G1K 1A1|Déposer avant midi.", string.Join("|", new[] { "courthouse_id", "filing_method_id",
                    "court_file_number", "pickup_documents", "pickup_street_address", "pickup_city", "pickup_postal_code", "instructions" }.Select(k => filing[k])));
                // With pickup chosen and nothing attached, the filing carries no documents.
                Assert.Empty(filing["documents"]);
                Assert.Equal(MailItemStatus.Filed, OutlookUtils.GetItemStatus(Record(host, filing)));

                (window, form) = Open(host, MailItemStatus.File);
                // The second filing turns pickup off and attaches a file, so the documents must be
                // posted instead.
                Ui.Run(() => { form.PickupDocument = false; window.Attach(Files.Write("motion.txt", "motion")); });
                Ui.Post(() => form.Control<Button>("buttonFile").PerformClick());
                Assert.Equal(Success, Ui.CloseMessage(60));
                filing = Service.State["filings"].Last;
                // pickup_documents is posted as false, and the attachment is listed under
                // documents.
                Assert.False((bool)filing["pickup_documents"]);
                Assert.Equal(new[] { "motion.txt" }, filing["documents"].Select(d => (string)d["file_name"]));
            }
        }

        [Fact]
        public void Cancel_DuringALargeUpload_StopsTheWorker_AndLeavesTheItemEditable()
        {
            using (var host = new Host())
            {
                int sharings = Service.State["sharings"].Count();
                var (window, form) = Open(host, MailItemStatus.Share);
                // The item is captured now so that its status can be read after the window has
                // gone back to editing.
                OutlookItem item = Ui.Run(() => (OutlookItem)window.Inspector.CurrentItem);
                // 200 MB keeps the upload running long enough for the cancel to land in the middle
                // of it.
                Ui.Run(() => { window.ToBox.Text = "Alice Martin<alice@example.com>"; window.Attach(largeFile(200)); });
                Ui.Post(() => window.Send());

                var progress = Ui.Window<ProgressForm>(60);
                Ui.Run(() => progress.Control<Button>("buttonCancel").PerformClick());

                // Cancelling returns the item to Share and clears its processed flag, which makes
                // it editable again.
                Ui.WaitUntil(() => OutlookUtils.GetItemStatus(item) == MailItemStatus.Share && OutlookUtils.GetUserProperty(item, "Evtenix-processed") == "");
                Ui.WaitUntil(() => System.Windows.Forms.Application.OpenForms.OfType<ProgressForm>().All(f => !f.Visible));
                // A cancelled item is not kept in the queue for a later start.
                Assert.Empty(Directory.GetFiles(queueFolder));
                System.Threading.Thread.Sleep(3000); // an upload the worker did not stop would post the sharing by now
                Assert.Equal(sharings, Service.State["sharings"].Count());
                Assert.Equal(MailItemStatus.Share, OutlookUtils.GetItemStatus(item));
            }
        }

        [Fact]
        public void QueuedItems_NotSentAtShutdown_AreSentAtTheNextStart()
        {
            var host = new Host();
            try
            {
                int sharings = Service.State["sharings"].Count();
                // Two Share items: one with a 50 MB attachment that is still uploading at
                // shutdown, and one small one queued behind it.
                var (large, _) = Open(host, MailItemStatus.Share);
                var (small, _) = Open(host, MailItemStatus.Share);
                // the user sends both (the inspector's Share button), then quits Outlook while the first is uploading
                Ui.Run(() =>
                {
                    large.ToBox.Text = "Alice Martin<alice@example.com>"; large.Attach(largeFile(50));
                    small.ToBox.Text = "Bob Roy<bob@example.com>"; small.Attach(Files.Write("small.txt", "small"));
                    foreach (var window in new[] { large, small })
                    {
                        // Each item is opened from the explorer, then its inspector's process
                        // button is clicked, as a user would.
                        host.Explorer.OpenItem(window.Inspector.CurrentItem);
                        host.Button("rbProcessInspector", window).PerformClick();
                    }
                    // The module is then shut down, disconnected and disposed in turn, all inside
                    // the same UI call, before any upload can finish.
                    host.Module.OnBeginShutdown();
                    host.Module.OnDisconnection();
                    host.Module.Dispose();
                });
                // Nothing was posted before shutdown, and both items are left in the queue as
                // files.
                Assert.Equal(sharings, Service.State["sharings"].Count());
                Assert.Equal(2, Directory.GetFiles(queueFolder).Length);
                // a third queued item whose working copy cannot be written back (its folder is gone), read first
                string broken;
                // Files already queued are remembered so that only the extra file from a previous
                // pass is deleted. The attachment's path points into a "gone" subfolder that does
                // not exist. A new random EntryID is drawn until its file sorts first, so that the
                // next start reads it before the two good items.
                string[] queued = Directory.GetFiles(queueFolder);
                do
                {
                    foreach (string file in Directory.GetFiles(queueFolder).Except(queued)) File.Delete(file);
                    var item = new MailItemWrapper { EntryID = Guid.NewGuid().ToString("N"), Status = MailItemStatus.Share };
                    item.Attachments.Add(new AttachmentWrapper("old.txt", Path.Combine(queueFolder, "gone", "old.txt"), 0, false, false) { Bytes = new byte[] { 1 } });
                    item.SaveToFolder(queueFolder);
                    broken = Path.Combine(queueFolder, item.EntryID + ".json");
                } while (Directory.GetFiles(queueFolder)[0] != broken);

                // A new host on the same application stands for the next start; it picks up the
                // queue.
                host = new Host(app: host.App);
                // One success message for each good item. The first wait is longer to cover the 50
                // MB upload.
                Assert.Equal(Success, Ui.CloseMessage(120));
                Assert.Equal(Success, Ui.CloseMessage(60));
                var sent = Service.State["sharings"].Skip(sharings).ToList();
                // The two sends may finish in either order, so names are sorted before comparing.
                Assert.Equal(new[] { "Alice Martin", "Bob Roy" }, sent.Select(s => (string)s["recipients"][0]["full_name"]).OrderBy(n => n));
                Assert.All(sent, sharing => Assert.Equal(MailItemStatus.Shared, OutlookUtils.GetItemStatus(Record(host, sharing))));
                Assert.Equal(new[] { broken }, Directory.GetFiles(queueFolder)); // kept for the next start
                // Working copies are removed even though one queued item could not be written
                // back.
                Assert.Empty(Directory.GetFiles(Utils.TempFolderPath));
            }
            finally
            {
                while (Ui.MessageOpen()) Ui.CloseMessage();
                // Disposes the second host if it was reached, otherwise the first. The queue is
                // then emptied so that the broken item does not reach other tests.
                host.Dispose();
                foreach (string file in Directory.GetFiles(queueFolder)) File.Delete(file);
            }
        }
    }

    /// <summary>The sends the add-in refuses, each leaving the item editable and nothing posted.</summary>
    public class SendRefusalTests
    {
        /// <summary>
        /// A File form sends with its own button; every other status goes through window.Send.
        /// Either way the send is posted, so its messages can be closed.
        /// </summary>
        static void send(InspectorWindow window, EvtenixForm form) =>
            Ui.Post(() => { if (form.Status == MailItemStatus.File) form.Control<Button>("buttonFile").PerformClick(); else window.Send(); });

        [Fact]
        public void ServiceRefusal_WarnsWithItsTitleAndDetail_AndTheItemCanBeSentAgain_ButNotItsRecord()
        {
            using (var host = new Host())
            {
                int requests = Service.State["consent_requests"].Count();
                var (window, form) = SendTests.Open(host, MailItemStatus.Consent);
                OutlookItem item = Ui.Run(() => (OutlookItem)window.Inspector.CurrentItem);
                Ui.Run(() => window.ToBox.Text = "Alice Martin<alice@example.com>");
                // Forces the service to refuse the next consent request. Its title and detail come
                // back in one message, separated by a newline.
                Service.Fail("consent_requests");
                send(window, form);
                Assert.Equal("Request refused" + Environment.NewLine + "The service refused this consent_requests request (forced by /__fail).", Ui.CloseMessage(60));
                // After the refusal, the item returns to Consent with its processed flag cleared,
                // and nothing is counted.
                Ui.WaitUntil(() => OutlookUtils.GetItemStatus(item) == MailItemStatus.Consent && OutlookUtils.GetUserProperty(item, "Evtenix-processed") == "");
                Assert.Equal(requests, Service.State["consent_requests"].Count());

                // The same item sent again succeeds, so the forced refusal did not outlast the
                // first request.
                send(window, form);
                Assert.Equal(SendTests.Success, Ui.CloseMessage(60));
                Assert.Equal(requests + 1, Service.State["consent_requests"].Count());

                OutlookItem record = SendTests.Record(host, Service.State["consent_requests"].Last);
                // The record is opened and sent like an item. The add-in refuses it as already
                // processed, posts nothing and leaves its ConsentDone status.
                var (recordWindow, recordForm) = host.Open(record);
                send(recordWindow, recordForm);
                Assert.Equal(SendTests.Text(() => strings.WarningAlreadyProcessed), Ui.CloseMessage());
                Assert.Equal(requests + 1, Service.State["consent_requests"].Count());
                Assert.Equal(MailItemStatus.ConsentDone, OutlookUtils.GetItemStatus(record));
            }
        }

        [Theory]
        [InlineData("no recipients", MailItemStatus.Consent)]
        [InlineData("past date", MailItemStatus.Serve)]
        [InlineData("no PIN", MailItemStatus.Serve)]
        [InlineData("no courthouse", MailItemStatus.File)]
        [InlineData("no city", MailItemStatus.File)]
        public void FormRefusal_WarnsAndPostsNothing(string refusal, MailItemStatus status)
        {
            using (var host = new Host())
            {
                string before = Service.State.ToString();
                if (refusal == "no courthouse") Service.Fail("courthouses");
                // When courthouses fail to load, the item is opened directly, skipping the wait
                // for the filing-method list in SendTests.Open.
                var (window, form) = refusal == "no courthouse" ? host.Open(SendTests.Create(host, status)) : SendTests.Open(host, status);
                Ui.Run(() =>
                {
                    // Serve gets a recipient so that its refusal comes from the date or the PIN.
                    // Consent is left with none.
                    if (status == MailItemStatus.Serve) window.ToBox.Text = "Alice Martin<alice@example.com>";
                    if (refusal == "past date") { form.Control<CheckBox>("checkBoxFutureSendDate").Checked = true; form.FutureSendDate = DateTime.Now.AddDays(-1); }
                    // SecureTransfer is on only in the "no PIN" case, so the other cases never
                    // reach the PIN prompt.
                    form.SecureTransfer = refusal == "no PIN";
                    // Pickup gets an address and a postal code but no city. In the "no courthouse"
                    // case the courthouse warning is the one expected, so that check comes first.
                    if (status == MailItemStatus.File) { form.PickupDocument = true; form.PickupAddress = "12 rue Principale"; form.PickupPostalCode = "G1K 1A1"; }
                });
                send(window, form);

                string expected = SendTests.Text(() => refusal == "no recipients" ? strings.WarningNoRecipients : refusal == "past date" ? strings.WarningSelectFutureDate
                    : refusal == "no PIN" ? strings.WarningFillPIN : refusal == "no courthouse" ? strings.WarningFillCourthouse : strings.WarningFillCity);
                Assert.Equal(expected, Ui.CloseMessage());
                // Confirming the RecipientsForm without a PIN brings back the same warning.
                if (refusal == "no PIN")
                {
                    var recipients = Ui.Window<RecipientsForm>();
                    Ui.Run(() => recipients.DialogResult = DialogResult.OK); // still no PIN
                    Assert.Equal(expected, Ui.CloseMessage());
                }
                // Host.Settle runs before the item's state is read, so the checks below see it
                // after the refused send.
                Host.Settle();
                OutlookItem item = Ui.Run(() => (OutlookItem)window.Inspector.CurrentItem);
                Assert.Equal(status, OutlookUtils.GetItemStatus(item));
                Assert.Equal("", OutlookUtils.GetUserProperty(item, "Evtenix-processed"));
                // Every message the refusal opened has been closed, and none is left open.
                Assert.False(Ui.MessageOpen());
                Assert.Equal(before, Service.State.ToString());
            }
        }
    }
}

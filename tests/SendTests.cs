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

namespace DallaZa.Tests
{
    public class SendTests
    {
        static string docxWithMetadata()
        {
            string path = Files.Write("brief.docx", "");
            using (var doc = WordprocessingDocument.Create(path, DocumentFormat.OpenXml.WordprocessingDocumentType.Document))
            {
                var main = doc.AddMainDocumentPart();
                main.Document = new Document(new Body(new Paragraph(
                    new CommentRangeStart { Id = "1" }, new Run(new Text("Confidential brief")), new CommentRangeEnd { Id = "1" },
                    new Run(new CommentReference { Id = "1" }))));
                main.AddNewPart<WordprocessingCommentsPart>().Comments = new Comments(new Comment(new Paragraph(new Run(new Text("internal remark")))) { Id = "1", Author = "Me" });
                doc.AddExtendedFilePropertiesPart().Properties = new DocumentFormat.OpenXml.ExtendedProperties.Properties(new DocumentFormat.OpenXml.ExtendedProperties.Company("Cabinet Secret"));
                doc.PackageProperties.Creator = "Jean Auteur";
            }
            return path;
        }

        static byte[] blob(string name)
        {
            string endpoint = "http://127.0.0.1:" + (Environment.GetEnvironmentVariable("BLOB_PORT") ?? "10100") + "/devstoreaccount1";
            var account = new CloudStorageAccount(CloudStorageAccount.DevelopmentStorageAccount.Credentials, new Uri(endpoint), null, null, null);
            var reference = account.CreateCloudBlobClient().GetContainerReference("documents").GetBlockBlobReference(name);
            using (var stream = new MemoryStream()) { reference.DownloadToStream(stream); return stream.ToArray(); }
        }

        [Fact]
        public void Share_UploadsClearedDocuments_PostsTheSharing_AndKeepsARecord()
        {
            using (var host = new Host())
            {
                int sharings = Service.State["sharings"].Count();
                var (window, form) = host.NewItem("rbNewShare");
                string docx = docxWithMetadata(), txt = Files.Write("notes.txt", "hello");
                Ui.Run(() =>
                {
                    window.ToBox.Text = "Alice Martin<alice@example.com>; bob@example.com";
                    form.InternalCaseNumber = "INT-42";
                    form.DocumentsExpiration = 7;
                    form.EnableReplies = true;
                    window.Attach(docx);
                    window.Attach(txt);
                    form.Control<System.Windows.Forms.CheckBox>("checkBoxClearMetadata").Checked = true;
                });
                Ui.Post(() => window.Send());

                Assert.Equal(Ui.Run(() => strings.WarningFillAllNames), Ui.CloseMessage());
                var recipients = Ui.Window<RecipientsForm>();
                Ui.Run(() =>
                {
                    var list = recipients.Recipients;
                    list.Single(r => r.Address == "bob@example.com").Name = "Bob Roy";
                    recipients.Recipients = list;
                    recipients.DialogResult = DialogResult.OK;
                });
                Assert.Equal(Ui.Run(() => strings.MessageSuccess), Ui.CloseMessage(60));

                JToken sharing = Service.State["sharings"].Last;
                Assert.Equal(sharings + 1, Service.State["sharings"].Count());
                Assert.Equal(new[] { "Alice Martin", "Bob Roy" }, sharing["recipients"].Select(r => (string)r["full_name"]));
                Assert.Equal(new[] { "brief.docx", "notes.txt" }, sharing["documents"].Select(d => (string)d["file_name"]));
                Assert.Equal(7, (int)sharing["documents_expiration"]);
                Assert.True((bool)sharing["enable_replies"]);
                Assert.Equal("INT-42", (string)sharing["internal_file_number"]);

                string blobName = (string)Service.State["documents"].First(d => (string)d["id"] == (string)sharing["documents"][0]["id"])["blob"];
                using (var doc = WordprocessingDocument.Open(new MemoryStream(blob(blobName)), false))
                {
                    Assert.Null(doc.PackageProperties.Creator);
                    Assert.Null(doc.ExtendedFilePropertiesPart.Properties.Company);
                    Assert.Empty(doc.MainDocumentPart.WordprocessingCommentsPart.Comments.Elements<Comment>());
                }

                var record = Ui.WaitFor(() => host.EvtenixItems.FirstOrDefault(i => OutlookUtils.GetUserProperty(i, "Evtenix-result-id") == (string)sharing["id"]));
                Assert.Equal(MailItemStatus.Shared, OutlookUtils.GetItemStatus(record));
                Assert.Empty(Host.Items(host.App.Session.GetDefaultFolder(Microsoft.Office.Interop.Outlook.OlDefaultFolders.olFolderDeletedItems)));
                Assert.Empty(Directory.GetFiles(Utils.TempFolderPath));
            }
        }
    }
}

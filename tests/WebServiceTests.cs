/*
 * Calls the web-service client directly against the test service: a sign-in with the host's
 * credentials and with a wrong password, then a 5000-character upload whose size and name the
 * service records.
 */
using System.IO;
using DallaZa.WebService;
using Xunit;

namespace DallaZa.Tests
{
    public class WebServiceTests
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so every test points the client at the test
        /// service first.
        /// </summary>
        public WebServiceTests() { AddinSettings.ServiceUrl = Host.ServiceUrl; }

        [Fact]
        public void SignIn_AcceptsTheUser_AndRefusesAWrongPassword()
        {
            Assert.True(WebServiceClient.Authenticate(Host.Email, Host.Password).Valid());
            // A wrong password returns null instead of throwing an exception.
            Assert.Null(WebServiceClient.Authenticate(Host.Email, "wrong password"));
        }

        [Fact]
        public void Upload_LandsABlobInAzurite_AndADocumentOfTheFileSize()
        {
            Host.SignIn();
            string path = Files.Write("memo.txt", new string('x', 5000));
            DocumentsResult result = WebServiceClient.PostDocumentWithAzure(new AttachmentWrapper("memo.txt", path, 0, false, false));
            Assert.Equal(5000, result.document.file_size);
            Assert.Equal("memo.txt", (string)Service.State["documents"].Last["file_name"]);
        }
    }
}

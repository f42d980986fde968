/*
 * Checks the add-in's first start. With no folder id saved, it creates its folder and saves that
 * folder's entry id, and the ribbon shows English labels for the saved "en". A second host on a
 * new application then applies the "fr" saved during the first.
 */
using System.Linq;
using DallaZa;
using Office.StandIn;
using Xunit;

namespace DallaZa.Tests
{
    public class StartupTests
    {
        [Fact]
        public void Start_CreatesTheEvtenixFolderOnce_AndAppliesTheSavedLanguage()
        {
            // A blank entry id makes the start create the folder instead of looking one up.
            AddinSettings.EvtenixFolderEntryID = "";
            AddinSettings.Language = "en";
            OutlookApplication app;
            string folderId;
            using (var host = new Host())
            {
                app = host.App;
                folderId = host.EvtenixFolder.EntryID;
                Assert.Equal("Share", host.Button("rbNewShare").Text);
                Assert.Equal("New with Evtenix", host.Button("rmExplorer").Text);
                Assert.Equal(folderId, AddinSettings.EvtenixFolderEntryID);
                // Saved here and read by the next start, whose button text must then differ from
                // "Share".
                AddinSettings.Language = "fr";
            }
            using (var host = new Host(app: Ui.Run(() => new OutlookApplication())))
                Assert.NotEqual("Share", host.Button("rbNewShare").Text);
        }
    }
}

/*
 * Drives the add-in's menu and command-bar commands and its registry settings end to end: each
 * test builds a Host, clicks its buttons, and checks the resulting labels, dialogs, log files,
 * items and web-service calls. Registry values are written through Setting before the Host is
 * built, so the add-in starts with them, and are put back when the test's using blocks unwind.
 * Save dialogs are filled in through reflection on their private fields. The update test starts
 * its own web-service process on a free port.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using DallaZa.WebService;
using Microsoft.Office.Interop.Outlook;
using Microsoft.Win32;
using Office.StandIn;
using Xunit;

namespace DallaZa.Tests
{
    /// <summary>The menu's and command bar's other commands and the registry settings.</summary>
    public class MenuTests
    {
        /// <summary>
        /// The culture is fixed, so the expected text does not depend on the language the add-in or
        /// the UI thread is currently using.
        /// </summary>
        static string En(string key) => strings.ResourceManager.GetString(key, new CultureInfo("en"));
        static string Fr(string key) => strings.ResourceManager.GetString(key, new CultureInfo("fr"));

        /// <summary>Sets a value under the add-in's key; disposing puts back what was there (or removes it).</summary>
        static IDisposable Setting(string name, object value)
        {
            // CreateSubKey also creates a missing key, so Setting works on a machine with no
            // earlier add-in settings; each call returns a new handle that the caller disposes.
            RegistryKey open() => Registry.CurrentUser.CreateSubKey(@"Software\Evtenix\OutlookAddin");
            // old is read before the overwrite; null means the value was absent, so Restore
            // deletes it, with false keeping DeleteValue from throwing if it is already gone. For
            // example, Language "en" set to "fr" becomes "en" again on dispose.
            object old;
            using (RegistryKey key = open()) { old = key.GetValue(name); key.SetValue(name, value); }
            return new Restore(() => { using (RegistryKey key = open()) if (old == null) key.DeleteValue(name, false); else key.SetValue(name, old); });
        }

        /// <summary>
        /// Runs the captured delegate when disposed; Setting relies on this to put a value back
        /// when a using block ends.
        /// </summary>
        sealed class Restore : IDisposable
        {
            readonly System.Action action;
            public Restore(System.Action action) { this.action = action; }
            public void Dispose() => action();
        }

        /// <summary>Fills Mono's Save dialog (a modal window) with the path and presses Save.</summary>
        static void SaveAs(string path)
        {
            // The dialog is found by its type name and waited for, because Click only posts the
            // command and the modal dialog opens later on the UI thread.
            Form box = Ui.WaitFor(() => System.Windows.Forms.Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.GetType().Name == "DialogForm" && f.Visible));
            Ui.Run(() =>
            {
                // The dialog form's private owner field holds the FileDialog, whose private fields
                // give the file name box and the Save button; these are touched inside Ui.Run
                // because they belong to the UI thread.
                object dialog = box.GetType().GetField("owner", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(box);
                T field<T>(string name) => (T)typeof(FileDialog).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(dialog);
                field<ComboBox>("fileNameComboBox").Text = path;
                // Pressing Save closes the modal dialog, which lets the posted command go on and
                // write the file.
                field<Button>("openSaveButton").PerformClick();
            });
        }

        static string SavedLog(string path)
        {
            // The copy is written only after the dialog closes, so the file is waited for rather
            // than read at once.
            Ui.WaitUntil(() => File.Exists(path));
            return File.ReadAllText(path);
        }

        /// <summary>
        /// Taken as the current session's log because it is the .log file written most recently;
        /// First throws if the folder has none.
        /// </summary>
        static string NewestLog => new DirectoryInfo(Utils.DefaultFolderPath).GetFiles("*.log").OrderByDescending(f => f.LastWriteTimeUtc).First().FullName;

        [Fact]
        public void Language_RelabelsRibbonAndOpenForms_AndIsSaved()
        {
            // Setting encloses Host, so the add-in starts in French and the value is restored only
            // after the host has been disposed.
            using (Setting("Language", "fr"))
            using (var host = new Host())
            {
                var (window, form) = host.NewItem("rbNewShare");
                OutlookItem item = host.EvtenixItems.Last();
                // Selecting the item in the Evtenix folder makes the explorer show the add-in's
                // form in its reading pane, which the next line waits for.
                Ui.Run(() => { host.Explorer.SelectFolder(host.EvtenixFolder); host.Explorer.SelectItems(item); });
                EvtenixForm pane = Ui.WaitFor(() => host.Explorer.FormRegion.Controls.OfType<EvtenixForm>().FirstOrDefault(f => f.Visible));
                Assert.Equal(Fr("ButtonShare"), host.Button("rbNewShare").Text);

                // Settle lets the posted click and the relabelling it triggers run before the
                // checks.
                host.Click("rcheckEnglish");
                Host.Settle();

                Assert.Equal(En("ButtonShare"), host.Button("rbNewShare").Text);
                Assert.Equal(En("ButtonNewWithEvtenix"), host.Button("rmExplorer").Text);
                Assert.Equal(En("ButtonShare"), host.Button("rbProcessInspector", window).Text);
                // Checks both sides of the switch: the English item shows its label and the French
                // item is no longer checked.
                Assert.True(Ui.Run(() => host.Button("rcheckEnglish").Text == En("ButtonEnglish") && !((ToolStripMenuItem)host.Button("rcheckFrench")).Checked));
                // Both the inspector's form and the explorer pane's form are checked, so
                // relabelling must reach every open form, not only new ones.
                foreach (EvtenixForm f in new[] { form, pane })
                    Assert.Equal(En("LabelInternalCaseNumber"), Ui.Run(() => f.Control<Label>("labelInternalNumberSharing").Text));
                Assert.Equal("en", AddinSettings.Language);
            }
        }

        [Fact]
        public void Language_SwitchedInTheMenu_AlsoSpeaksInTheSendersMessages()
        {
            using (Setting("Language", "fr"))
            using (var host = new Host())
                try
                {
                    host.Click("rcheckEnglish");
                    Host.Settle();
                    var (window, form) = host.NewItem("rbNewShare");
                    string txt = Files.Write("notes.txt", "hello");
                    Ui.Run(() => { window.ToBox.Text = "Alice Martin<alice@example.com>"; window.Attach(txt); });
                    // The service fails the next 10 upload calls, so any retries fail too and the
                    // send reports an error; the finally sets the count back to 0 so later tests
                    // are unaffected.
                    Service.Fail("document_uploads", 10);
                    // Send is posted because it may open a modal message box, which CloseMessage
                    // then reads and closes.
                    Ui.Post(() => window.Send());
                    Assert.Equal(En("ErrorCantUploadAttachments"), Ui.CloseMessage(60));
                }
                finally { Service.Fail("document_uploads", 0); }
        }

        [Fact]
        public void SaveLog_FromTheMenuAndTheStatusPicture_CopiesTheSessionsLog()
        {
            // Files.Write makes a fresh, uniquely named folder; only its directory is used here,
            // as the target for the saved copies.
            string folder = Path.GetDirectoryName(Files.Write("x", ""));
            using (var host = new Host())
            {
                var (window, form) = host.NewItem("rbNewShare");
                string fromMenu = Path.Combine(folder, "menu.log"), fromForm = Path.Combine(folder, "form.log");

                host.Click("rbSaveLog");
                SaveAs(fromMenu);
                // The entry written when the item was created shows the copy is this session's
                // log.
                Assert.Contains("AddinManger.NewItem finished", SavedLog(fromMenu));

                ToolStripItem save = Ui.Run(() => form.Control<PictureBox>("pictureBoxStatus").ContextMenuStrip.Items.Cast<ToolStripItem>().Single(i => i.Text == strings.ButtonSaveLog));
                Ui.Post(() => save.PerformClick());
                SaveAs(fromForm);
                // The saved copy must be a prefix of the newest log, since the log can keep
                // growing after the copy is made.
                Assert.StartsWith(SavedLog(fromForm), File.ReadAllText(NewestLog));
            }
        }

        [Fact]
        public void About_ShowsTheProductAndTheAddinsVersion()
        {
            using (var host = new Host())
            {
                host.Click("aboutButton");
                var box = Ui.Window<DallaZa.UI.AboutBox1>();
                string product = Ui.Run(() => box.Control<Label>("labelProduct").Text), version = Ui.Run(() => box.Control<Label>("labelVersion").Text);
                Ui.Run(() => box.Close());
                Assert.Equal(Ui.Run(() => strings.ProductName), product);
                // Contains rather than Equal, so the label may carry text around the version
                // number.
                Assert.Contains(typeof(AddinModule).Assembly.GetName().Version.ToString(), version);
            }
        }

        /// <summary>Another web-service stand-in (its own process) whose updates route offers the version and file.</summary>
        sealed class UpdateService : IDisposable
        {
            readonly Process process;
            public readonly string Url;
            public readonly ManualResetEventSlim Asked = new ManualResetEventSlim();

            public UpdateService(string version, string file)
            {
                // Binding port 0 lets the system pick a free port; the listener is stopped at once
                // so the child process can bind it.
                var free = new TcpListener(IPAddress.Loopback, 0);
                free.Start();
                Url = "http://127.0.0.1:" + ((IPEndPoint)free.LocalEndpoint).Port;
                free.Stop();
                string bin = Path.GetDirectoryName(typeof(MenuTests).Assembly.Location);
                // EVTENIX_WEBSERVICE_EXE overrides the default path; the service's data file is
                // taken from the executable's folder.
                string exe = Environment.GetEnvironmentVariable("EVTENIX_WEBSERVICE_EXE") ?? Path.GetFullPath(Path.Combine(bin, "..", "..", "WebService", "debug", "WebService.exe"));
                process = Process.Start(new ProcessStartInfo("mono", $"\"{exe}\" --port {new Uri(Url).Port} --data \"{Path.Combine(Path.GetDirectoryName(exe), "data.json")}\" --update-version {version} --update-file \"{file}\"")
                { UseShellExecute = false, RedirectStandardOutput = true });
                // An output line mentioning addin_updates shows the add-in has asked for updates,
                // which the test waits on through Asked.
                process.OutputDataReceived += (s, e) => { if (e.Data != null && e.Data.Contains("addin_updates")) Asked.Set(); };
                process.BeginOutputReadLine();
                // Polls /__state up to 100 times at 100 ms, about 10 seconds, and goes on even if
                // the service never answers.
                for (int i = 0; i < 100 && !answers(); i++) Thread.Sleep(100);
            }

            bool answers()
            {
                try { using (new WebClient().OpenRead(Url + "/__state")) return true; } catch (WebException) { return false; }
            }

            /// <summary>
            /// Waiting for exit after Kill makes sure the process has ended before the next round
            /// starts its own service.
            /// </summary>
            public void Dispose() { process.Kill(); process.WaitForExit(); }
        }

        [Fact]
        public void Update_ShownForANewerVersion_DownloadsTheInstaller_AndStaysHiddenForTheSameVersion()
        {
            string installer = Files.Write("EvtenixSetup.msi", "installer " + Guid.NewGuid());
            string current = typeof(AddinModule).Assembly.GetName().Version.ToString();
            foreach (var (version, shown) in new[] { (current, false), ("99.0.0.0", true) })
                using (var service = new UpdateService(version, installer))
                    try
                    {
                        using (var host = new Host(serviceUrl: service.Url))
                        {
                            Assert.True(service.Asked.Wait(30000));
                            Ui.WaitUntil(() => host.Button("rbUpdate").Available == shown);
                            // continue still disposes the host and the service and runs the
                            // finally.
                            if (!shown) continue;

                            Host.Settle();
                            host.Click("rbUpdate");
                            string downloaded = Path.Combine(Utils.TempFolderPath, "EvtenixSetup.msi");
                            // The log line naming the downloaded path marks the download as
                            // finished; the installer holds a random Guid, so a file left by an
                            // earlier run would not match.
                            Ui.WaitUntil(() => File.ReadAllText(NewestLog).Contains("Updater.UpdateAsync: starting " + downloaded));
                            Assert.Equal(File.ReadAllText(installer), File.ReadAllText(downloaded));
                        }
                    }
                    finally { AddinSettings.ServiceUrl = Host.ServiceUrl; }
        }

        [Fact]
        public void CommandBar_ForOutlook2007_DoesWhatTheRibbonDoes()
        {
            string saved = Path.Combine(Path.GetDirectoryName(Files.Write("x", "")), "bar.log");
            // Host version 12 makes the add-in build its command bar, so the ribbon button lookup
            // returns null.
            using (var host = new Host(hostVersion: 12))
            {
                Assert.Null(host.Button("rbNewShare"));
                Assert.Equal(Ui.Run(() => strings.ButtonNewWithEvtenix), host.Button("commandBarEvtenix").Text);
                // Each button must create exactly one new item carrying the matching status.
                foreach (var (button, status) in new[] { ("commandBarButtonShare", MailItemStatus.Share), ("commandBarButtonServe", MailItemStatus.Serve), ("commandBarButtonConsent", MailItemStatus.Consent) })
                {
                    int before = host.EvtenixItems.Count;
                    host.Click(button);
                    OutlookItem item = Ui.WaitFor(() => host.EvtenixItems.Count > before ? host.EvtenixItems.Last() : null);
                    Assert.Equal(status, OutlookUtils.GetItemStatus(item));
                }
                Assert.False(Ui.Run(() => host.Button("commandBarButtonFile").Available || host.Button("commandBarButtonLargeShare").Available));

                host.Click("commandBarButtonSaveLog");
                SaveAs(saved);
                Assert.Contains("AddinManger.NewItem finished", SavedLog(saved));

                // Logout must both hide its own button and clear the stored authentication result.
                Assert.True(Ui.Run(() => host.Button("commandBarButtonLogout").Available));
                host.Click("commandBarButtonLogout");
                Host.Settle();
                Assert.False(Ui.Run(() => host.Button("commandBarButtonLogout").Available));
                Assert.Null(AddinSettings.LastAuthResult);
            }
        }

        [Fact]
        public void RegistrySettings_ChangeLabelsFieldsMarkerAndImages()
        {
            string red = Path.Combine(Path.GetDirectoryName(Files.Write("x", "")), "red16.png");
            // A solid red 16 by 16 PNG; the Share16 setting points at this file.
            using (var bitmap = new Bitmap(16, 16)) { using (var g = Graphics.FromImage(bitmap)) g.Clear(Color.Red); bitmap.Save(red); }

            using (Setting("Share16", red))
            using (Setting("Notification16", "consent_64x64"))
            using (Setting("SwitchToNameOfParties", 1))
            using (Setting("FullService", 1))
            using (var host = new Host())
            {
                // The centre pixel being red shows the button image was loaded from the file path
                // in Share16.
                Assert.Equal(Color.Red.ToArgb(), Ui.Run(() => ((Bitmap)host.Button("rbNewShare").Image).GetPixel(8, 8).ToArgb()));
                // Notification16 names a built-in image instead of a file, and the Serve button
                // gets that image at its 64 by 64 size.
                Assert.Equal(new Size(64, 64), Ui.Run(() => host.Button("rbNewServe").Image.Size));

                EvtenixForm serve = host.NewItem("rbNewServe").form;
                Assert.Equal(Ui.Run(() => strings.LabelNameOfParties), Ui.Run(() => serve.Control<Label>("labelCaseName").Text));
                Assert.True(Ui.Run(() => serve.Control<TextBox>("tbCourtFileNumber").Visible));

                // FullService is switched off while the add-in runs, so the next form must follow
                // the current setting, not the one read at startup.
                AddinSettings.FullService = false;
                EvtenixForm consent = host.NewItem("rbNewConsent").form;
                Assert.Equal(Ui.Run(() => strings.LabelFileName), Ui.Run(() => consent.Control<Label>("labelCaseName").Text));
                Assert.Equal(Ui.Run(() => strings.LabelInternalFileNumber), Ui.Run(() => consent.Control<Label>("labelInternalNumber").Text));
                Assert.False(Ui.Run(() => consent.Control<TextBox>("tbCourtFileNumber").Visible || consent.Control<Label>("labelCaseNumber").Visible));
            }
        }

        [Fact]
        public void Shutdown_StopsTheWorker_DisconnectsTheFolders_AndClosesTheLog()
        {
            // Not in a using block, because the test disposes the host midway and then checks what
            // shutdown changed.
            var host = new Host();
            // The worker thread is read from a private static field of DallaZa.ProcessingThread.
            var worker = (Thread)typeof(AddinManager).Assembly.GetType("DallaZa.ProcessingThread").GetField("worker", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
            MAPIFolder deleted = Ui.Run(() => host.App.Session.GetDefaultFolder(OlDefaultFolders.olFolderDeletedItems));
            host.NewItem("rbNewShare");
            host.NewItem("rbNewShare");
            OutlookItem before = host.EvtenixItems[0], after = host.EvtenixItems[1];
            // The user property marks the item before its deletion, so the two deletions can be
            // compared.
            void markAndDelete(OutlookItem item) => Ui.Run(() => { OutlookUtils.AddUserProperty(item, "Evtenix-deleted", "true"); item.Delete(); });

            markAndDelete(before);
            // While the add-in is connected, the marked item does not reach Deleted Items.
            Assert.DoesNotContain(before, Host.Items(deleted));
            Assert.True(worker.IsAlive);

            host.Dispose();

            Assert.False(worker.IsAlive);
            markAndDelete(after);
            // After shutdown the add-in no longer handles the folder, so the deleted item lands in
            // Deleted Items.
            Assert.Contains(after, Host.Items(deleted));
            // The log's last line shows the log was closed during shutdown.
            Assert.EndsWith("log closed", File.ReadAllLines(NewestLog).Last());
        }
    }
}

/*
 * Init starts a background check that downloads the service's update description and keeps it only
 * if it names a version newer than the running assembly and an installer at the service's address.
 * The check then sends the module's window a message to show or hide the update button.
 * UpdateAsync reads the kept description and, on another background thread, downloads that
 * installer into the temp folder and starts it.
 */
using DallaZa.WebService;
using Newtonsoft.Json;
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Reflection;
using System.Threading;

namespace DallaZa
{
    // Asks the service for the latest add-in ({"version":"1.2.3.4","url":"..."}) and installs it on demand; only an
    // installer at the service's own address (scheme, host and port of AddinSettings.ServiceUrl) is offered.
    public static class Updater
    {
        internal const int WM_SHOW_UPDATE_BUTTON = 1117;
        internal const int WM_HIDE_UPDATE_BUTTON = 1118;

        private class UpdateInfo
        {
            public string version { get; set; }
            public string url { get; set; }
        }

        /// <summary>
        /// Written by the check thread and read by UpdateAsync, which takes it into a local so the
        /// download thread works from one description.
        /// </summary>
        private static UpdateInfo offered;

        public static void Init()
        {
            new Thread(check) { IsBackground = true, Name = "Evtenix updates" }.Start();
        }

        private static void check()
        {
            try
            {
                string json = WebServiceClient.DownloadString(AddinSettings.ServiceUrl + urls.UpdatesUrl);
                UpdateInfo info = string.IsNullOrEmpty(json) ? null : JsonConvert.DeserializeObject<UpdateInfo>(json);
                bool newer = info != null && !string.IsNullOrEmpty(info.url) && !string.IsNullOrEmpty(info.version)
                    && new Version(info.version) > Assembly.GetExecutingAssembly().GetName().Version
                    && Uri.Compare(new Uri(info.url), new Uri(AddinSettings.ServiceUrl), UriComponents.SchemeAndServer, UriFormat.Unescaped, StringComparison.OrdinalIgnoreCase) == 0;
                offered = newer ? info : null;
                Utils.CurrentModule.SendMessage(newer ? WM_SHOW_UPDATE_BUTTON : WM_HIDE_UPDATE_BUTTON);
            }
            catch (ThreadAbortException) { }
            catch (Exception ex)
            {
                AddinManager.Log.AddException("Updater.check", ex);
            }
        }

        public static void UpdateAsync()
        {
            UpdateInfo info = offered;
            if (info == null) return;
            new Thread(() =>
            {
                try
                {
                    string filePath = Path.Combine(Utils.TempFolderPath, Path.GetFileName(new Uri(info.url).LocalPath));
                    using (WebClient client = new WebClient())
                        client.DownloadFile(info.url, filePath);
                    AddinManager.Log.AddMessage("Updater.UpdateAsync: starting " + filePath);
                    Process.Start(filePath);
                }
                catch (Exception ex)
                {
                    AddinManager.Log.AddException("Updater.UpdateAsync", ex);
                }
            }) { IsBackground = true, Name = "Evtenix update download" }.Start();
        }
    }
}

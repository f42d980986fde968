// Test harness: one UI thread with a message loop for the whole run; each test connects the real AddinModule to a
// fresh stand-in Outlook on it, as the host example does, and talks to the running web-service stand-in.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using AddinExpress.MSO;
using DallaZa;
using DallaZa.WebService;
using Newtonsoft.Json.Linq;
using Office.StandIn;
using Microsoft.Office.Interop.Outlook;

namespace DallaZa.Tests
{
    public static class Ui
    {
        static readonly Control invoker;

        static Ui()
        {
            var ready = new ManualResetEventSlim();
            Control control = null;
            // One STA thread with its own message loop serves every test. Being a background
            // thread, it does not keep the process alive.
            var thread = new Thread(() =>
            {
                control = new Control();
                control.CreateControl();
                // Creates the handle on this thread, so that Invoke can be called and always runs
                // here. It is done before ready is set, because Invoke needs the handle.
                _ = control.Handle;
                ready.Set();
                System.Windows.Forms.Application.Run();
            }) { IsBackground = true };
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            ready.Wait();
            invoker = control;
        }

        public static void Run(Action action) => Run<object>(() => { action(); return null; });

        public static T Run<T>(Func<T> func)
        {
            Exception error = null;
            T result = default(T);
            using (ExecutionContext.SuppressFlow()) // the UI thread keeps its own culture, as in Outlook
                invoker.Invoke((Action)(() => { try { result = func(); } catch (Exception ex) { error = ex; } }));
            if (error != null) throw new Exception("on the UI thread: " + error.Message, error);
            return result;
        }

        /// <summary>Starts an action that may open a modal window, without waiting for it.</summary>
        public static void Post(Action action) { using (ExecutionContext.SuppressFlow()) invoker.BeginInvoke(action); }

        public static T WaitFor<T>(Func<T> probe, int seconds = 30) where T : class
        {
            // Polls every 100 ms, with the probe run on the UI thread. Only a non-null value ends
            // the wait, and after the given seconds it throws TimeoutException.
            for (var end = DateTime.Now.AddSeconds(seconds); DateTime.Now < end; Thread.Sleep(100))
            {
                T value = Run(probe);
                if (value != null) return value;
            }
            throw new TimeoutException("waited in vain for " + typeof(T).Name);
        }

        public static void WaitUntil(Func<bool> condition, int seconds = 30) =>
            WaitFor(() => condition() ? "" : null, seconds);

        /// <summary>Waits for an open window of type T (a dialog of the add-in).</summary>
        public static T Window<T>(int seconds = 30) where T : Form =>
            WaitFor(() => System.Windows.Forms.Application.OpenForms.OfType<T>().FirstOrDefault(f => f.Visible), seconds);

        /// <summary>Waits for a message box, closes it and returns what it said (the last opened: a box shown while another is open is on top of it).</summary>
        public static string CloseMessage(int seconds = 30)
        {
            Form box = WaitFor(() => System.Windows.Forms.Application.OpenForms.Cast<Form>().LastOrDefault(f => f.GetType().Name == "MessageBoxForm" && f.Visible), seconds);
            return Run(() =>
            {
                // The text is read from the box's private field before the box is closed.
                string text = (string)box.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(box);
                box.Close();
                return text;
            });
        }

        public static bool MessageOpen() =>
            Run(() => System.Windows.Forms.Application.OpenForms.Cast<Form>().Any(f => f.GetType().Name == "MessageBoxForm" && f.Visible));
    }

    public static class Controls
    {
        /// <summary>A control of the add-in's form or dialog, by its field name.</summary>
        public static T Control<T>(this Form form, string field) where T : Control =>
            (T)form.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(form);
    }

    /// <summary>The stand-in Outlook with the real add-in connected to it.</summary>
    public sealed class Host : IDisposable
    {
        public static readonly string ServiceUrl = Environment.GetEnvironmentVariable("EVTENIX_SERVICE_URL") ?? "http://127.0.0.1:3100";
        public const string Email = "marie.tremblay@cabinet.example", Password = "Evtenix2024";

        public OutlookApplication App;
        public AddinModule Module;

        public Host(int hostVersion = 16, bool signedIn = true, OutlookApplication app = null, string serviceUrl = null)
        {
            // Set before signing in, so that the authentication and the add-in both talk to the
            // same service.
            AddinSettings.ServiceUrl = serviceUrl ?? ServiceUrl;
            if (signedIn) SignIn(); else WebServiceClient.Logout();
            // a fresh Outlook starts with an empty queue: what an earlier test left queued is not this test's
            if (app == null) foreach (FileInfo file in Directory.CreateDirectory(Path.Combine(Utils.DefaultFolderPath, "Queue")).GetFiles()) file.Delete();
            Ui.Run(() =>
            {
                App = app ?? new OutlookApplication();
                Module = new AddinModule();
                // Connection, then startup, then the shown explorer, with Settle afterward to let
                // the add-in's posted work finish.
                Module.OnConnection(App, hostVersion);
                Module.OnStartupComplete();
                App.Explorer.Window.Show();
            });
            Settle();
        }

        public static void SignIn()
        {
            WebServiceClient.Logout();
            AddinSettings.LastAuthResult = WebServiceClient.Authenticate(Email, Password);
        }

        /// <summary>Lets the posted messages run.</summary>
        public static void Settle() { for (int i = 0; i < 3; i++) { Thread.Sleep(100); Ui.Run(() => System.Windows.Forms.Application.DoEvents()); } }

        public ExplorerWindow Explorer => App.Explorer.Window;

        public T Field<T>(string name) => (T)typeof(AddinModule).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(Module);

        /// <summary>The explorer's (or the given inspector's) button of the module's control named by its field.</summary>
        public ToolStripItem Button(string field, InspectorWindow inspector = null)
        {
            object control = Field<object>(field);
            // A control with no Id property falls back to ControlTag, and so does one whose Id is
            // null.
            string id = (string)control.GetType().GetProperty("Id")?.GetValue(control) ?? (string)control.GetType().GetProperty("ControlTag").GetValue(control);
            return Ui.Run(() => inspector != null ? inspector.FindButton(id) : Explorer.FindButton(id));
        }

        public void Click(string field, InspectorWindow inspector = null)
        {
            ToolStripItem button = Button(field, inspector);
            Ui.Post(() => button.PerformClick());
        }

        /// <summary>
        /// Outlook collections are indexed from 1. Single throws unless exactly one folder is named
        /// Evtenix.
        /// </summary>
        public MAPIFolder EvtenixFolder => Ui.Run(() => { Folders all = App.Namespace.Root.Folders; return Enumerable.Range(1, all.Count).Select(i => all[i]).Single(f => f.Name == "Evtenix"); });

        public List<OutlookItem> EvtenixItems => Items(EvtenixFolder);

        public static List<OutlookItem> Items(MAPIFolder folder) => Ui.Run(() => Enumerable.Range(1, folder.Items.Count).Select(i => (OutlookItem)folder.Items[i]).ToList());

        /// <summary>New with Evtenix > the button, then the new item, which the add-in opens in its inspector with its form.</summary>
        public (InspectorWindow window, EvtenixForm form) NewItem(string field)
        {
            int before = EvtenixItems.Count;
            Click(field);
            return Opened(Ui.WaitFor(() => EvtenixItems.Count > before ? EvtenixItems.Last() : null));
        }

        public (InspectorWindow window, EvtenixForm form) Open(OutlookItem item) => Opened(item, Ui.Run(() => Explorer.OpenItem(item).Window));

        /// <summary>The inspector showing the item, once the add-in's form is in it.</summary>
        public (InspectorWindow window, EvtenixForm form) Opened(OutlookItem item, InspectorWindow window = null)
        {
            // Matched by reference against the inspector's current item.
            window = window ?? Ui.WaitFor(() => App.Inspectors.FirstOrDefault(i => i.CurrentItem == item)?.Window);
            EvtenixForm form = Ui.WaitFor(() => window.FormRegion.Controls.OfType<EvtenixForm>().FirstOrDefault());
            Settle();
            return (window, form);
        }

        public void Dispose()
        {
            Ui.Run(() =>
            {
                // The add-in is shut down before Outlook quits. Forms still open afterward are
                // closed so they do not carry into the next test on the shared UI thread, and a
                // copy of the list is taken because closing changes it.
                Module.OnBeginShutdown();
                App.Quit();
                Module.Dispose();
            });
            Settle();
            Ui.Run(() => { foreach (Form form in System.Windows.Forms.Application.OpenForms.Cast<Form>().ToList()) form.Close(); });
        }
    }

    public static class Service
    {
        static string call(string method, string path)
        {
            var request = (HttpWebRequest)WebRequest.Create(Host.ServiceUrl + path);
            request.Method = method;
            // The posts to the service carry no body.
            request.ContentLength = 0;
            using (var response = request.GetResponse())
            using (var reader = new StreamReader(response.GetResponseStream()))
                return reader.ReadToEnd();
        }

        /// <summary>
        /// Every read makes a fresh GET, so each use is a new snapshot.
        /// </summary>
        public static JObject State => JObject.Parse(call("GET", "/__state"));
        public static void Revoke() => call("POST", "/__revoke");
        public static void Fail(string route, int count = 1) => call("POST", "/__fail?route=" + route + "&count=" + count);
    }

    public static class Files
    {
        public static string Write(string name, string text)
        {
            // A new folder per file lets the same name be written again while the file keeps
            // exactly the name the asserts expect.
            string folder = Path.Combine(Path.GetTempPath(), "evtenix-tests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            string path = Path.Combine(folder, name);
            File.WriteAllText(path, text);
            return path;
        }
    }
}

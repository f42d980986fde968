// Host example: does Outlook's part for the add-in and no more. It creates the stand-in Outlook, points the add-in at the
// web service (argument 1, default http://127.0.0.1:3000), loads the real DallaZa.AddinModule as Outlook would (host major
// version: argument 2, default 16), runs the explorer window and shuts the add-in down when that window closes.
using System;
using System.Windows.Forms;
using Office.StandIn;

static class Program
{
    [STAThread]
    static void Main(string[] args)
    {
        var outlook = new OutlookApplication();
        DallaZa.AddinSettings.ServiceUrl = args.Length > 0 ? args[0] : "http://127.0.0.1:3000";
        var module = new DallaZa.AddinModule();
        // int.Parse throws on a second argument that is not a number. Without one, host major
        // version 16 is passed.
        module.OnConnection(outlook, args.Length > 1 ? int.Parse(args[1]) : 16);
        module.OnStartupComplete();
        Application.Run(outlook.Explorer.Window);
        // Runs only after Application.Run returns, which happens once the explorer window has
        // closed.
        module.OnBeginShutdown();
        outlook.Quit();
    }
}

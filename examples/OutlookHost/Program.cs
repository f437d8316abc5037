// The host's part of Outlook: makes the stand-in Outlook (stubs/Office), loads the add-in the way VSTO does, runs the windows.
// Usage: OutlookHost [store folder]   (default: %APPDATA%/OutlookHostStore; run under Mono with MONO_IOMAP=all)
using System;
using System.IO;
using Microsoft.Office.Interop.Outlook;
using Microsoft.Office.Tools.Outlook;
using Microsoft.VisualStudio.Tools.Applications.Runtime;

namespace OutlookHost
{
    internal static class Program
    {
        [STAThread]
        private static void Main(string[] args)
        {
            string store = args.Length > 0 ? args[0] : Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "OutlookHostStore");
            OutlookApplication outlook = new OutlookApplication(store);
            BralaRa.ThisAddIn addIn = new BralaRa.ThisAddIn(new OutlookFactory(outlook), null);
            System.Windows.Forms.Form explorer = outlook.CreateExplorerWindow();
            // As Outlook does, an exception in a window's handler is reported and the windows stay.
            System.Windows.Forms.Application.ThreadException += (sender, e) => Console.Error.WriteLine(e.Exception);
            AddInLoader.Load(addIn);
            System.Windows.Forms.Application.Run(explorer);
            AddInLoader.Unload(addIn);
        }
    }
}

// Stand-in for the add-in's separate updater program (OutlookUpdata.exe), which UpdataTipForm's update button
// starts from the add-in's folder. It reads VersionUrl.xml from the add-in's data folder (server address, update
// path) and opens that download address in the browser.
using System;
using System.Diagnostics;
using System.IO;
using System.Xml;

namespace OutlookUpdata
{
    internal static class Program
    {
        private static void Main()
        {
            XmlDocument xd = new XmlDocument();
            xd.Load(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Evritra", "EvritraData", "VersionUrl.xml"));
            XmlNode versionUrl = xd.SelectSingleNode("VersionUrl");
            string address = versionUrl.ChildNodes[0].InnerText.TrimEnd('/') + versionUrl.ChildNodes[1].InnerText;
            Console.WriteLine("Opening " + address);
            Process.Start(address);
        }
    }
}

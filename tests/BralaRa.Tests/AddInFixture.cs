using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using DBHelper;
using DBHelper.Model;
using Microsoft.Office.Interop.Outlook;
using Microsoft.Office.Tools.Outlook;
using Microsoft.VisualStudio.Tools.Applications.Runtime;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace BralaRa.Tests
{
    /// <summary>
    /// The add-in loaded once for the whole run through its start in the stand-in Outlook (Globals can be set only
    /// once per process), with a stored user whose server is a drive server replacement on a free loopback port, so
    /// startup signs in by itself. Data and log go to a temp folder (ApplicationData follows XDG_CONFIG_HOME).
    /// </summary>
    public sealed class AddInFixture : IDisposable
    {
        public const string UserName = "alice";
        public const string PassWord = "secret";
        public readonly string Root = Path.Combine(Path.GetTempPath(), "bralara-" + Guid.NewGuid().ToString("N"));
        public readonly DriveServer.Server Drive;
        public readonly OutlookApplication Outlook;
        public readonly ThisAddIn AddIn;

        public AddInFixture()
        {
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Path.Combine(Root, "config"));
            Drive = new DriveServer.Server(FreePort(), Path.Combine(Root, "drive"), new[] { DriveServer.Account.Parse(UserName + ":" + PassWord + ":50000000") });
            Drive.Start();
            SQLiteHelper.Instance.CreateUser();
            SQLiteHelper.Instance.CreateAdvancedSetting();
            SQLiteHelper.Instance.Updata(new UserModel { UserName = UserName, PassWord = PassWord, LastLoginTime = DateTime.Now });
            AdvancedSettingModel setting = SQLiteHelper.Instance.LastAdvancedSetting();
            setting.ServerAddress = Drive.Url;
            setting.ProxyMethod = AdvancedSettingModel.ProxyMethodType.NoUseProxy;
            SQLiteHelper.Instance.InsertAdvancedSetting(setting);

            Outlook = new OutlookApplication(null);
            AddIn = new ThisAddIn(new OutlookFactory(Outlook), null);
            AddInLoader.Load(AddIn);
            WaitFor(() => ThisAddIn.IsLogin && ThisAddIn.CurrentAccountJson != null && ThisAddIn.CurrentUserJson != null);
        }

        public static int FreePort()
        {
            TcpListener free = new TcpListener(IPAddress.Loopback, 0);
            free.Start();
            int port = ((IPEndPoint)free.LocalEndpoint).Port;
            free.Stop();
            return port;
        }

        /// <summary>Waits until the add-in's worker threads have brought the condition about.</summary>
        public static void WaitFor(Func<bool> condition, int seconds = 30)
        {
            DateTime end = DateTime.Now.AddSeconds(seconds);
            while (!condition())
            {
                Assert.True(DateTime.Now < end, "timed out");
                System.Windows.Forms.Application.DoEvents();
                Thread.Sleep(50);
            }
        }

        /// <summary>A mouse click on a button; PerformClick skips buttons that cannot take the focus, as the add-in's ButtonEx.</summary>
        public static void Click(System.Windows.Forms.Control button)
        {
            typeof(System.Windows.Forms.Control).GetMethod("OnClick", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(button, new object[] { EventArgs.Empty });
        }

        /// <summary>Writes a file of the given size with varied bytes into the fixture's folder.</summary>
        public string MakeFile(string name, int size)
        {
            string path = Path.Combine(Root, "files", name);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            byte[] data = new byte[size];
            new Random(size).NextBytes(data);
            File.WriteAllBytes(path, data);
            return path;
        }

        public void Dispose()
        {
            AddInLoader.Unload(AddIn);
            Drive.Stop();
        }
    }

    [CollectionDefinition("AddIn")]
    public class AddInCollection : ICollectionFixture<AddInFixture>
    {
    }
}

/*
 * Exercises LDServerApi's request methods against a DriveServer running in the same process on a
 * loopback port. Each request is sent and its result is taken from the matching completion event,
 * attached by name through reflection, with a wait of up to 30 seconds. The constructor starts the
 * server with two accounts, points the static HOST at it and logs in. Dispose stops the server,
 * deletes the temp folder and the cache file the oversize upload leaves, then restores HOST and
 * logs the shared session back in. Tree replies have two keys renamed before deserializing so that
 * they bind to TreeNodeJson.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Web.Script.Serialization;
using BralaRa.JsonModel;
using MelbeNex.Model;
using ServerHelper;
using ServerHelper.Def;
using ServerHelper.Enum;
using ServerHelper.Structs;
using Xunit;

namespace BralaRa.Tests
{
    /// <summary>
    /// LDServerApi against a DriveServer started on a free loopback port, as the add-in reaches it. LDServerApi's
    /// settings are static: the server and session it had before are put back.
    /// </summary>
    [Collection("LDServerApi")]
    public class LDServerApiTests : IDisposable
    {
        /// <summary>
        /// The first account's storage allowance in bytes; the tests go one byte past it to get
        /// OverLimit.
        /// </summary>
        private const long Quota = 1000000;
        /// <summary>
        /// A unique temp folder for each test instance, deleted in Dispose.
        /// </summary>
        private readonly string dir = Path.Combine(Path.GetTempPath(), "drive-" + Guid.NewGuid().ToString("N"));
        private readonly DriveServer.Server server;
        private readonly ILDServerApi api = LDServerApi.Instance;
        private readonly JavaScriptSerializer json = new JavaScriptSerializer();
        /// <summary>
        /// Read before the constructor changes HOST, so Dispose can restore it.
        /// </summary>
        private readonly string hostBefore = LDServerApi.HOST;

        public LDServerApiTests()
        {
            // Port 0 makes the system pick a free port, and the listener is stopped right away so
            // the server can bind that port.
            TcpListener free = new TcpListener(IPAddress.Loopback, 0);
            free.Start();
            int port = ((IPEndPoint)free.LocalEndpoint).Port;
            free.Stop();
            // Two accounts: one with the Quota allowance, and one marked expired that gives the
            // expired-password code.
            server = new DriveServer.Server(port, dir, new[] { DriveServer.Account.Parse("alice:secret:" + Quota), DriveServer.Account.Parse("bob:old:1000:expired") });
            server.Start();
            LDServerApi.HOST = server.Url;
            // Every test starts logged in.
            Assert.Equal(ErrorCode.Success, Login("alice", "secret").Data);
        }

        public void Dispose()
        {
            server.Stop();
            Directory.Delete(dir, true);
            // The oversize upload leaves a cache file named after its id, "hugebin", in the shared
            // cache path.
            File.Delete(Path.Combine(LDServerApi.CachePath, "hugebin"));
            // The add-in's tests share LDServerApi: its server and session come back.
            LDServerApi.HOST = hostBefore;
            // An empty HOST before the test means there was no add-in session to restore.
            if (hostBefore != "")
            {
                Login(AddInFixture.UserName, AddInFixture.PassWord);
            }
        }

        /// <summary>
        /// Sends a request and takes its reply from the named event, as the add-in's handlers do.
        /// </summary>
        private AsyncEventWithDataArgs<ErrorCode> Reply(string eventName, Action send)
        {
            AsyncEventWithDataArgs<ErrorCode> reply = null;
            ManualResetEvent done = new ManualResetEvent(false);
            EventHandler<AsyncEventWithDataArgs<ErrorCode>> handler = (sender, e) =>
            {
                // Setting Handle claims the event, and an event another subscriber has already
                // claimed is ignored.
                if (!e.Handle)
                {
                    e.Handle = true;
                    reply = e;
                    done.Set();
                }
            };
            // The event is attached by its name through reflection, so one helper serves every
            // completion event.
            typeof(ILDServerApi).GetEvent(eventName).AddEventHandler(api, handler);
            send();
            Assert.True(done.WaitOne(30000), eventName + " not raised");
            typeof(ILDServerApi).GetEvent(eventName).RemoveEventHandler(api, handler);
            return reply;
        }

        private AsyncEventWithDataArgs<ErrorCode> Login(string user, string password)
        {
            return Reply("BeginGetLoginCompleteEvent", () => api.SendLogin(user, password, PageCode.MainPage, ""));
        }

        private List<TreeNodeJson> Tree(string path)
        {
            // Tree paths are prefixed with "databox", and the first element of the reply's AppData
            // holds the JSON text.
            AsyncEventWithDataArgs<ErrorCode> e = Reply("BeginGetTreeInfoCompleteEvent", () => api.SendGetTreeInfo(null, "databox" + path, "", PageCode.ThisAddIn, "self"));
            Assert.Equal(ErrorCode.Success, e.Data);
            // Renames the path and size keys to paths and sizes so they bind to TreeNodeJson's
            // Paths and Sizes.
            string text = ((object[])e.AppData)[0].ToString().Replace("\"path\":", "\"paths\":").Replace("\"size\":", "\"sizes\":");
            return json.Deserialize<TreeJson>(text).Content;
        }

        private string MakeFile(string name, int length)
        {
            byte[] bytes = new byte[length];
            // Random is seeded with the length, so the same length always gives the same bytes.
            new Random(length).NextBytes(bytes);
            string path = Path.Combine(dir, name);
            File.WriteAllBytes(path, bytes);
            return path;
        }

        [Fact]
        public void LoginChecksThePasswordAndTellsAnExpiredOne()
        {
            Assert.Equal(ErrorCode.LoginFailed, Login("alice", "wrong").Data);
            Assert.Equal(ErrorCode.PasswordExpired, Login("bob", "old").Data);
            // The token is still set after the failed tries.
            Assert.NotEqual("", LDServerApi.token);
            AsyncEventWithDataArgs<ErrorCode> e = Login("alice", "secret");
            Assert.Equal(ErrorCode.Success, e.Data);
            // UserState carries back the PageCode passed to SendLogin.
            Assert.Equal(PageCode.MainPage, e.UserState);
        }

        [Fact]
        public void LoginWithNoServerAddressAnswersWithTheNoAnswerCode()
        {
            // With no address set HOST is "/" (InitLDServerAPIHostAddress appends it); Dispose puts the server back.
            LDServerApi.HOST = "/";
            // A server address of just "/" gives ErrorToRefreshFailed rather than LoginFailed.
            Assert.Equal(ErrorCode.ErrorToRefreshFailed, Login("alice", "secret").Data);
        }

        [Fact]
        public void UploadIntoNewFolderReportsProgressAndItsLinkDownloadsTheFile()
        {
            string source = MakeFile("report.pdf", 300000);
            List<ProgressParam> progress = new List<ProgressParam>();
            SucessParam sucess = null;
            object mail = new object();
            // The save callback copies the file named by AttachmentObj to the AttachmentCachePath
            // the api asks for and returns true; the api then uploads from that cache file.
            AsyncEventWithDataArgs<ErrorCode> e = Reply("BeginGetOneUploadCompleteEvent", () => api.SendOneUpLoad(Guid.NewGuid() + "pdf", "report.pdf", source, 300000,
                p => { File.Copy(p.AttachmentObj.ToString(), ((SaveParam)p).AttachmentCachePath, true); return true; },
                p => { }, p => sucess = (SucessParam)p, p => progress.Add((ProgressParam)p), mail, "/outlook_CloudAttachments/mail 1",
                PageCode.EvritraMailRibbon, DateTime.Now.AddDays(7), "self", "rp", false, true));

            Assert.Equal(ErrorCode.Success, e.Data);
            Assert.Equal(PageCode.EvritraMailRibbon, e.UserState);
            Assert.Same(mail, ((object[])e.AppData)[0]);
            // The progress steps add up to all 300000 bytes, and the last one reports 100.
            Assert.Equal(300000, progress.Sum(p => p.NowUploadLength));
            Assert.Equal(100, progress.Last().Value);
            // The share link's expiry falls seven days on, compared on its first ten characters
            // (yyyy-MM-dd).
            Assert.Equal(DateTime.Now.AddDays(7).ToString("yyyy-MM-dd"), json.Deserialize<ShareLinkJson>(sucess.OutLink).Expiration.Remove(10));
            Assert.Equal(File.ReadAllBytes(source), new WebClient().DownloadData(sucess.DownLoadLink));
            // The upload created the folder, space in its name included, and put the file in it.
            Assert.Equal("/outlook_CloudAttachments/mail 1/report.pdf", Tree("/outlook_CloudAttachments/mail 1").Single().Paths);
        }

        [Fact]
        public void ChunkedUploadJoinsItsChunks()
        {
            string source = MakeFile("video.mp4", 250000);
            // Three chunk ids, 0 to 2. At 100000 bytes per chunk, 250000 bytes split into 100000,
            // 100000 and 50000.
            Dictionary<int, string> chunks = Enumerable.Range(0, 3).ToDictionary(i => i, i => Guid.NewGuid().ToString());
            SucessParam sucess = null;
            object[] param = { "video" };
            AsyncEventWithDataArgs<ErrorCode> e = Reply("BeginGetOneUploadThreadCompleteEvent", () => api.SendOneUploadThread(param, "videomp4", chunks, "video.mp4", source, 250000,
                p =>
                {
                    SaveThreadParam block = (SaveThreadParam)p;
                    byte[] all = File.ReadAllBytes(source);
                    // Each block callback writes its own slice. Index 2 skips 200000 bytes, and
                    // Take returns only the remaining 50000.
                    File.WriteAllBytes(block.BlockAttachmentCachePath, all.Skip(block.BlockIndex * 100000).Take(100000).ToArray());
                    return true;
                },
                p => { }, p => sucess = (SucessParam)p, p => { }, null, "/big", PageCode.EvritraMailRibbon, DateTime.MaxValue, "self", "rp", false));

            Assert.Equal(ErrorCode.Success, e.Data);
            // The param array comes back as e.Param, the same object.
            Assert.Same(param, e.Param);
            // DateTime.MaxValue as the expiry is sent as "-1".
            Assert.Equal("-1", json.Deserialize<ShareLinkJson>(sucess.OutLink).Expiration);
            Assert.Equal(File.ReadAllBytes(source), new WebClient().DownloadData(sucess.DownLoadLink));
        }

        [Fact]
        public void SizePastTheQuotaIsOverLimitWithTheServersMessage()
        {
            object mail = new object();
            // Asks only whether Quota + 1 bytes fit, sending no data; the server answers OverLimit
            // with its message.
            AsyncEventWithDataArgs<ErrorCode> e = Reply("BeginGetValidateFileSizeCompleteEvent", () => api.SendValidateFileSize("/outlook_CloudAttachments", (Quota + 1).ToString(), PageCode.SaveToSkyDrive, mail));
            Assert.Equal(ErrorCode.OverLimit, e.Data);
            Assert.Same(mail, e.AppData);
            Assert.StartsWith("Not enough space", json.Deserialize<ErrorJson>(e.Param[0].ToString()).Message);

            bool failed = false;
            // Quota + 1 bytes, one byte past the allowance.
            string source = MakeFile("huge.bin", (int)Quota + 1);
            e = Reply("BeginGetOneUploadCompleteEvent", () => api.SendOneUpLoad("hugebin", "huge.bin", source, Quota + 1,
                p => { File.Copy(source, ((SaveParam)p).AttachmentCachePath, true); return true; },
                p => failed = true, p => { }, p => { }, mail, "/outlook_CloudAttachments", PageCode.MainPage, DateTime.MaxValue, "self", "rp", false, true));
            // The upload itself is refused as well: its failure callback runs, and the error JSON
            // in AppData[1] names the file.
            Assert.Equal(ErrorCode.OverLimit, e.Data);
            Assert.True(failed);
            Assert.Contains("huge.bin", json.Deserialize<ErrorJson>(((object[])e.AppData)[1].ToString()).Message);
        }

        [Fact]
        public void TreeFollowsCreateRenameAndDeleteFolder()
        {
            // Creating takes a "/databox" path, while the tree, rename and delete use paths
            // without it.
            AsyncEventWithDataArgs<ErrorCode> e = Reply("BeginGetCreateFolderCompleteEvent", () => api.SendCreateFolder("/databox/Projects", "self", PageCode.NEW_FOLDER));
            Assert.Equal(ErrorCode.Success, e.Data);
            TreeNodeJson folder = Tree("/").Single();
            Assert.Equal("/Projects", folder.Paths);
            Assert.True(folder.Is_dir);
            Assert.Equal(2047, folder.Access_mode);

            // Creating the same folder a second time is a ServerError.
            Assert.Equal(ErrorCode.ServerError, Reply("BeginGetCreateFolderCompleteEvent", () => api.SendCreateFolder("/databox/Projects", "self", PageCode.NEW_FOLDER)).Data);
            Assert.Equal(ErrorCode.Success, Reply("BeginGetRenameFloderCompleteEvent", () => api.SendRenameFolder("/Projects", "/Plans", "self", PageCode.ThisAddIn)).Data);
            Assert.Equal("/Plans", Tree("/").Single().Paths);
            Assert.Equal(ErrorCode.Success, Reply("BeginGetDeleteFolderCompleteEvent", () => api.SendDeleteFolder("/Plans", "self", PageCode.ThisAddIn)).Data);
            // After the delete the root is empty.
            Assert.Empty(Tree("/"));
        }
    }
}

// Replaces the company cloud-drive server (which cannot be had): a small loopback HTTP server speaking the wire
// format of ServerHelper.LDServerApi. It checks accounts, keeps each account's quota, stores files in folders under
// its data folder, lists them with access modes, makes share links that really serve the files, and logs notes.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Web.Script.Serialization;

namespace DriveServer
{
    /// <summary>
    /// One account: "name:password:quotaBytes[:flags]", flags a comma list of expired (password expired),
    /// unauth (enterprise not authenticated: its links ask the receiver to sign in) and admin.
    /// </summary>
    public class Account
    {
        public string Name, Password;
        public long Quota;
        public bool PasswordExpired, Unauthenticated, Admin;

        public static Account Parse(string spec)
        {
            string[] parts = spec.Split(':');
            string flags = parts.Length > 3 ? parts[3] : "";
            return new Account
            {
                Name = parts[0], Password = parts[1], Quota = long.Parse(parts[2], CultureInfo.InvariantCulture),
                PasswordExpired = flags.Contains("expired"), Unauthenticated = flags.Contains("unauth"), Admin = flags.Contains("admin")
            };
        }
    }

    public class Link
    {
        public string Id { get; set; }
        public string Type { get; set; }
        public string Owner { get; set; }
        public string Path { get; set; }
        public string Access { get; set; }
        public string Expiration { get; set; }
        public bool LoginRequired { get; set; }
    }

    public class Server
    {
        // CommonHelper.Def.LD_PRIVILEGE bits
        const int PREVIEW = 1, DOWNLOAD = 2, UPLOAD = 4, DELETE = 8, RENAME = 16, CREATE_FOLDER = 32, CREATE_DOWNLOAD_LINK = 64,
            CREATE_UPLOAD_LINK = 128, COPY = 256, OWNER = 2047;
        // The enterprise space: everyone may read, add and link, nobody may delete or rename there.
        const int ENT = PREVIEW | DOWNLOAD | UPLOAD | CREATE_FOLDER | CREATE_DOWNLOAD_LINK | COPY;

        public string Version = "1.0.0.0";
        public List<string> VersionInfo = new List<string>();
        public int MaxValidDays = 90;

        private readonly int port;
        private readonly string data;
        private readonly List<Account> accounts;
        private readonly Dictionary<string, Session> sessions = new Dictionary<string, Session>();
        private List<Link> links = new List<Link>();
        private readonly JavaScriptSerializer json = new JavaScriptSerializer { MaxJsonLength = int.MaxValue };
        private HttpListener listener;

        private class Session { public Account Account; public bool PasswordExpired; }
        private class Space { public string Type, Root; public int Mode; public Account Owner; }
        private class DriveError : Exception { public int Status; public DriveError(int status, string message) : base(message) { Status = status; } }

        public Server(int port, string dataDir, IEnumerable<Account> accounts)
        {
            this.port = port;
            data = Path.GetFullPath(dataDir);
            this.accounts = accounts.ToList();
        }

        public string Url { get { return "http://127.0.0.1:" + port + "/"; } }

        public void Start()
        {
            Directory.CreateDirectory(Path.Combine(data, "ent"));
            Directory.CreateDirectory(Path.Combine(data, "uploads"));
            string linkFile = Path.Combine(data, "links.json");
            if (File.Exists(linkFile))
            {
                links = json.Deserialize<List<Link>>(File.ReadAllText(linkFile));
            }
            listener = new HttpListener();
            listener.Prefixes.Add(Url);
            listener.Start();
            new Thread(() =>
            {
                while (listener.IsListening)
                {
                    try
                    {
                        HttpListenerContext context = listener.GetContext();
                        ThreadPool.QueueUserWorkItem(_ => Handle(context));
                    }
                    catch (Exception)
                    {
                        // the listener was stopped
                    }
                }
            }) { IsBackground = true }.Start();
        }

        public void Stop()
        {
            listener.Stop();
            listener.Close();
        }

        #region dispatch
        private void Handle(HttpListenerContext context)
        {
            HttpListenerRequest request = context.Request;
            string raw = request.RawUrl, route = raw.Split('?')[0], query = raw.Contains('?') ? raw.Substring(raw.IndexOf('?') + 1) : "";
            NameValueCollection q = Parse(query);
            try
            {
                if (request.HttpMethod == "POST" && (request.ContentType ?? "").StartsWith("application/x-www-form-urlencoded"))
                {
                    q.Add(Parse(new StreamReader(request.InputStream, Encoding.UTF8).ReadToEnd()));
                }
                if (route == "/")
                {
                    Reply(context, 200, new Dictionary<string, object> { { "versionNum", Version }, { "versionInfoList", VersionInfo.Select(v => new Dictionary<string, object> { { "updataInfo", v } }).ToList() } });
                }
                else if (route == "/api/login")
                {
                    Login(context, q);
                }
                else if (route.StartsWith("/s/"))
                {
                    ServeLink(context, route.Substring(3).Split('/'), q["file"]);
                }
                else if (route == "/user/login" || route == "/user/resetpassword")
                {
                    Page(context, route, query, q["password"]);
                }
                else
                {
                    Api(context, route, q, SessionOf(q["token"]));
                }
            }
            catch (DriveError ex)
            {
                Drain(request);
                Reply(context, ex.Status, Error(ex.Message));
            }
            catch (Exception ex)
            {
                Drain(request);
                Reply(context, 500, Error(ex.Message));
            }
        }

        private void Login(HttpListenerContext context, NameValueCollection q)
        {
            Account account = accounts.FirstOrDefault(a => a.Name == q["user"] && a.Password == q["password"]);
            if (account == null)
            {
                throw new DriveError(401, "Wrong user name or password.");
            }
            string token = Guid.NewGuid().ToString("N");
            lock (sessions)
            {
                sessions[token] = new Session { Account = account, PasswordExpired = account.PasswordExpired };
            }
            Note(account, "login", "client=" + q["client"] + " mac=" + q["mac"]);
            Reply(context, 200, new Dictionary<string, object> { { "token", token }, { "user_id", account.Name }, { "password_expired", account.PasswordExpired } });
        }

        private Session SessionOf(string token)
        {
            Session session;
            lock (sessions)
            {
                if (token == null || !sessions.TryGetValue(token, out session))
                {
                    throw new DriveError(401, "The session has ended, please sign in again.");
                }
            }
            return session;
        }

        private void Api(HttpListenerContext context, string route, NameValueCollection q, Session session)
        {
            if (session.PasswordExpired)
            {
                throw new DriveError(403, "The password has expired, please reset it.");
            }
            Account account = session.Account;
            long id = accounts.IndexOf(account) + 1;
            switch (route)
            {
                case "/api/account":
                    Reply(context, 200, new Dictionary<string, object> { { "account_id", id }, { "name", account.Name }, { "account_auth_status", !account.Unauthenticated }, { "quota", account.Quota }, { "used", Used(account) } });
                    return;
                case "/api/user":
                    Reply(context, 200, new Dictionary<string, object> { { "uid", id }, { "user_id", account.Name }, { "account_id", id }, { "role", account.Admin ? "admin" : "user" } });
                    return;
                case "/api/linkconfig":
                    Reply(context, 200, new Dictionary<string, object> { { "code", "ok" }, { "content", new[] { new Dictionary<string, object> { { "config_type", "link" }, { "name", "delivery_max_valid" }, { "values", new[] { MaxValidDays.ToString() } } } } } });
                    return;
                case "/api/functions":
                    // every account of this server has its own space
                    Reply(context, 200, new Dictionary<string, object> { { "isExistPersonalSpace", true } });
                    return;
                case "/api/space":
                    long size = long.Parse(q["size"]), free = account.Quota - Used(account);
                    if (size > free)
                    {
                        throw new DriveError(413, string.Format("Not enough space: {0} bytes asked for, {1} bytes free.", size, free));
                    }
                    Reply(context, 200, new Dictionary<string, object> { { "quota", account.Quota }, { "free", free } });
                    return;
                case "/api/note":
                    Note(account, q["action"], string.Join("\t", q["category"], q["content"], q["uid"], q["aid"]));
                    Reply(context, 200, new Dictionary<string, object>());
                    return;
                case "/api/favorites":
                    string favorites = Path.Combine(data, "favorites", account.Name + ".txt");
                    IEnumerable<string> lines = File.Exists(favorites) ? File.ReadAllLines(favorites) : new string[0];
                    Reply(context, 200, Tree(lines.Select(l => l.Split(new[] { ':' }, 2)).Where(l => l.Length == 2)
                        .Select(l => new { Space = SpaceOf(account, l[0]), Path = Clean(l[1]) }).Where(f => Exists(Map(f.Space, f.Path))).Select(f => Entry(f.Space, f.Path))));
                    return;
            }
            Space space = SpaceOf(account, q["path_type"]);
            string path = Clean(q["path"]), full = Map(space, path);
            switch (route)
            {
                case "/api/tree":
                    if (!Directory.Exists(full))
                    {
                        throw new DriveError(404, "No such folder: " + path);
                    }
                    Reply(context, 200, Tree(Directory.EnumerateFileSystemEntries(full).OrderBy(e => e, StringComparer.Ordinal)
                        .Where(e => q["file_type"] != "dir" || Directory.Exists(e)).Select(e => Entry(space, (path.TrimEnd('/') + "/" + Path.GetFileName(e))))));
                    return;
                case "/api/folder/create":
                    bool parents = q["parents"] == "1";
                    if (!(parents && Directory.Exists(full)))
                    {
                        Require(space, CREATE_FOLDER, "create folders");
                    }
                    if (Exists(full) && !parents)
                    {
                        throw new DriveError(409, "Already exists: " + path);
                    }
                    if (!parents && !Directory.Exists(Path.GetDirectoryName(full)))
                    {
                        throw new DriveError(404, "No such folder: " + Path.GetDirectoryName(path));
                    }
                    Directory.CreateDirectory(full);
                    Reply(context, 200, Entry(space, path));
                    return;
                case "/api/folder/delete":
                    Require(space, DELETE, "delete");
                    Must(space, path);
                    if (Directory.Exists(full)) Directory.Delete(full, true); else File.Delete(full);
                    Reply(context, 200, new Dictionary<string, object> { { "path", path } });
                    return;
                case "/api/folder/rename":
                    Require(space, RENAME, "rename");
                    Must(space, path);
                    string target = Clean(q["new_path"]), targetFull = Map(space, target);
                    if (Exists(targetFull))
                    {
                        throw new DriveError(409, "Already exists: " + target);
                    }
                    if (Directory.Exists(full)) Directory.Move(full, targetFull); else File.Move(full, targetFull);
                    Reply(context, 200, Entry(space, target));
                    return;
                case "/api/upload":
                    Require(space, UPLOAD, "upload");
                    Upload(context, space, path, full, long.Parse(q["offset"]), long.Parse(q["total"]));
                    return;
                case "/api/link":
                    Reply(context, 200, MakeLink(context, space, path, q["access"] ?? "", q["expiration"] ?? "-1", q["auth"] == "0"));
                    return;
            }
            throw new DriveError(404, "No such request: " + route);
        }
        #endregion

        #region files
        private Space SpaceOf(Account account, string type)
        {
            if (type == "self")
            {
                return new Space { Type = type, Root = Path.Combine(data, "users", account.Name), Mode = OWNER, Owner = account };
            }
            if (type == "ent")
            {
                return new Space { Type = type, Root = Path.Combine(data, "ent"), Mode = ENT };
            }
            throw new DriveError(400, "Unknown space: " + type);
        }

        /// <summary>
        /// "/a/b" from any spelling ("a/b/", "/a//b"); ".." is refused.
        /// </summary>
        private static string Clean(string path)
        {
            string[] parts = (path ?? "").Split(new[] { '/', '\\' }, StringSplitOptions.RemoveEmptyEntries);
            if (parts.Any(p => p == ".." || p == "."))
            {
                throw new DriveError(400, "Invalid path: " + path);
            }
            return "/" + string.Join("/", parts);
        }

        private static string Map(Space space, string path)
        {
            Directory.CreateDirectory(space.Root);
            return Path.Combine(new[] { space.Root }.Concat(path.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries)).ToArray());
        }

        private static bool Exists(string full)
        {
            return File.Exists(full) || Directory.Exists(full);
        }

        private static void Must(Space space, string path)
        {
            if (path == "/" || !Exists(Map(space, path)))
            {
                throw new DriveError(404, "No such file or folder: " + path);
            }
        }

        private static void Require(Space space, int right, string what)
        {
            if ((space.Mode & right) == 0)
            {
                throw new DriveError(403, "You may not " + what + " in this space.");
            }
        }

        private long Used(Account account)
        {
            string root = Path.Combine(data, "users", account.Name);
            return Directory.Exists(root) ? Directory.EnumerateFiles(root, "*", SearchOption.AllDirectories).Sum(f => new FileInfo(f).Length) : 0;
        }

        private Dictionary<string, object> Tree(IEnumerable<Dictionary<string, object>> entries)
        {
            return new Dictionary<string, object> { { "content", entries.ToList() } };
        }

        private Dictionary<string, object> Entry(Space space, string path)
        {
            string full = Map(space, path);
            bool dir = Directory.Exists(full);
            long bytes = dir ? 0 : new FileInfo(full).Length;
            byte[] hash = MD5.Create().ComputeHash(Encoding.UTF8.GetBytes(space.Root + "|" + path));
            return new Dictionary<string, object>
            {
                { "path", path }, { "path_type", space.Type }, { "access_mode", space.Mode }, { "access_restriction", 0 }, { "is_dir", dir },
                { "is_shared", space.Owner == null }, { "team_id", null }, { "neid", BitConverter.ToInt64(hash, 0) & 0xFFFFFFFFFFFF },
                { "size", dir ? "" : SizeText(bytes) }, { "bytes", bytes }
            };
        }

        private static string SizeText(long bytes)
        {
            string[] units = { "B", "KB", "MB", "GB", "TB" };
            double value = bytes;
            int unit = 0;
            for (; value >= 1024 && unit < units.Length - 1; unit++) value /= 1024;
            return value.ToString(unit == 0 ? "0" : "0.##", CultureInfo.InvariantCulture) + " " + units[unit];
        }

        /// <summary>
        /// Writes the body at offset into the file's partial copy; the copy becomes the file once total bytes are there.
        /// The quota is checked when the first part arrives.
        /// </summary>
        private void Upload(HttpListenerContext context, Space space, string path, string full, long offset, long total)
        {
            if (path == "/" || !Directory.Exists(Path.GetDirectoryName(full)))
            {
                throw new DriveError(404, "No such folder: " + path);
            }
            if (offset == 0 && space.Owner != null)
            {
                long free = space.Owner.Quota - Used(space.Owner) + (File.Exists(full) ? new FileInfo(full).Length : 0);
                if (total > free)
                {
                    throw new DriveError(413, string.Format("Not enough space for \"{0}\": {1} bytes, {2} bytes free.", Path.GetFileName(path), total, free));
                }
            }
            byte[] hash = MD5.Create().ComputeHash(Encoding.UTF8.GetBytes(full));
            string part = Path.Combine(data, "uploads", BitConverter.ToString(hash).Replace("-", "") + ".part");
            if (offset == 0)
            {
                File.Delete(part);
            }
            else if (!File.Exists(part) || new FileInfo(part).Length != offset)
            {
                throw new DriveError(409, "Upload out of order at offset " + offset);
            }
            using (FileStream stream = new FileStream(part, FileMode.Append))
            {
                context.Request.InputStream.CopyTo(stream);
            }
            long length = new FileInfo(part).Length;
            if (length < total)
            {
                Reply(context, 200, new Dictionary<string, object> { { "offset", length } });
                return;
            }
            if (length > total)
            {
                File.Delete(part);
                throw new DriveError(400, "More bytes than announced.");
            }
            File.Delete(full);
            File.Move(part, full);
            Reply(context, 200, Entry(space, path));
        }
        #endregion

        #region links
        private Dictionary<string, object> MakeLink(HttpListenerContext context, Space space, string path, string access, string expiration, bool loginRequired)
        {
            Must(space, path);
            if (access.Contains("r")) Require(space, CREATE_DOWNLOAD_LINK, "make download links");
            if (access.Contains("w")) Require(space, CREATE_UPLOAD_LINK, "make upload links");
            if (access.Contains("p")) Require(space, PREVIEW, "make preview links");
            if (expiration != "-1")
            {
                expiration = DateTimeOffset.Parse(expiration, CultureInfo.InvariantCulture).ToString("yyyy-MM-dd'T'HH:mm:ss.fffzzz", CultureInfo.InvariantCulture);
            }
            Link link = new Link { Id = Guid.NewGuid().ToString("N").Substring(0, 16), Type = space.Type, Owner = space.Owner == null ? null : space.Owner.Name, Path = path, Access = access, Expiration = expiration, LoginRequired = loginRequired };
            lock (links)
            {
                links.Add(link);
                File.WriteAllText(Path.Combine(data, "links.json"), json.Serialize(links));
            }
            string url = "http://" + context.Request.Url.Authority + "/s/" + link.Id;
            bool file = File.Exists(Map(space, path));
            return new Dictionary<string, object> { { "url", url }, { "expiration", expiration }, { "preview", file && access.Contains("p") ? url + "/preview" : "" }, { "download", url + "/download" } };
        }

        /// <summary>
        /// s/ID (the share page), s/ID/download, s/ID/preview; ?file=sub/path for an entry of a shared folder.
        /// </summary>
        private void ServeLink(HttpListenerContext context, string[] parts, string file)
        {
            Link link;
            lock (links)
            {
                link = links.FirstOrDefault(l => l.Id == parts[0]);
            }
            if (link == null)
            {
                throw new DriveError(404, "No such link.");
            }
            if (link.Expiration != "-1" && DateTimeOffset.Parse(link.Expiration, CultureInfo.InvariantCulture) < DateTimeOffset.Now)
            {
                throw new DriveError(410, "This link has expired.");
            }
            if (link.LoginRequired && !SignedIn(context.Request))
            {
                context.Response.AddHeader("WWW-Authenticate", "Basic realm=\"drive\"");
                throw new DriveError(401, "Sign in with a drive account to open this link.");
            }
            Account owner = accounts.FirstOrDefault(a => a.Name == link.Owner);
            Space space = link.Type == "ent" ? SpaceOf(null, "ent") : SpaceOf(owner, "self");
            string path = Clean(link.Path + "/" + (file ?? "")), full = Map(space, path);
            string mode = parts.Length > 1 ? parts[1] : "";
            if (Directory.Exists(full))
            {
                StringBuilder page = new StringBuilder("<html><body><h3>" + Html(path) + "</h3><ul>");
                foreach (string entry in Directory.EnumerateFiles(full, "*", SearchOption.AllDirectories).OrderBy(e => e, StringComparer.Ordinal))
                {
                    string sub = entry.Substring(Map(space, link.Path).Length).Replace('\\', '/').TrimStart('/');
                    page.AppendFormat("<li><a href=\"/s/{0}/{1}?file={2}\">{3}</a></li>", link.Id, link.Access.Contains("r") ? "download" : "preview", Uri.EscapeDataString(sub), Html(sub));
                }
                Reply(context, 200, page.Append("</ul></body></html>").ToString(), "text/html; charset=utf-8");
                return;
            }
            Must(space, path);
            bool download = mode == "download" || (mode == "" && link.Access.Contains("r"));
            if (!link.Access.Contains(download ? "r" : "p"))
            {
                throw new DriveError(403, "This link does not allow " + (download ? "downloads." : "previews."));
            }
            string name = Path.GetFileName(full);
            context.Response.ContentType = download ? "application/octet-stream" : System.Web.MimeMapping.GetMimeMapping(name);
            context.Response.AddHeader("Content-Disposition", (download ? "attachment" : "inline") + "; filename*=UTF-8''" + Uri.EscapeDataString(name));
            using (FileStream stream = File.OpenRead(full))
            {
                context.Response.ContentLength64 = stream.Length;
                stream.CopyTo(context.Response.OutputStream);
            }
            context.Response.Close();
        }

        private bool SignedIn(HttpListenerRequest request)
        {
            string header = request.Headers["Authorization"] ?? "";
            if (!header.StartsWith("Basic "))
            {
                return false;
            }
            string[] pair = Encoding.UTF8.GetString(Convert.FromBase64String(header.Substring(6))).Split(new[] { ':' }, 2);
            return accounts.Any(a => a.Name == pair[0] && pair.Length == 2 && a.Password == pair[1] && !a.PasswordExpired);
        }
        #endregion

        #region web pages
        /// <summary>
        /// user/login?TOKEN: the signed-in web page. user/resetpassword?TOKEN: a form that sets a new password.
        /// </summary>
        private void Page(HttpListenerContext context, string route, string token, string password)
        {
            Session session = SessionOf(token.Split('&')[0]);
            string body;
            if (route == "/user/login")
            {
                body = string.Format("<p>Signed in as {0}. {1} of {2} bytes used.</p>", Html(session.Account.Name), Used(session.Account), session.Account.Quota);
            }
            else if (context.Request.HttpMethod == "POST" && !string.IsNullOrEmpty(password))
            {
                lock (sessions)
                {
                    session.Account.Password = password;
                    session.Account.PasswordExpired = session.PasswordExpired = false;
                }
                Note(session.Account, "reset_password", "");
                body = "<p>The password has been changed. Sign in again with the new password.</p>";
            }
            else
            {
                body = "<form method=\"post\"><p>New password for " + Html(session.Account.Name) + ": <input type=\"password\" name=\"password\"/> <input type=\"submit\" value=\"Change\"/></p></form>";
            }
            Reply(context, 200, "<html><body>" + body + "</body></html>", "text/html; charset=utf-8");
        }

        private static string Html(string text)
        {
            return System.Net.WebUtility.HtmlEncode(text);
        }
        #endregion

        #region helpers
        private void Note(Account account, string action, string text)
        {
            lock (this)
            {
                File.AppendAllText(Path.Combine(data, "notes.log"), string.Join("\t", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"), account.Name, action, text) + Environment.NewLine);
            }
        }

        private static Dictionary<string, object> Error(string message)
        {
            return new Dictionary<string, object> { { "message", message } };
        }

        private static NameValueCollection Parse(string text)
        {
            NameValueCollection values = new NameValueCollection();
            foreach (string pair in text.Split(new[] { '&' }, StringSplitOptions.RemoveEmptyEntries))
            {
                int eq = pair.IndexOf('=');
                values[Unescape(eq < 0 ? pair : pair.Substring(0, eq))] = eq < 0 ? "" : Unescape(pair.Substring(eq + 1));
            }
            return values;
        }

        private static string Unescape(string text)
        {
            return Uri.UnescapeDataString(text.Replace('+', ' '));
        }

        /// <summary>
        /// Reads what is left of a refused request's body, so the client gets the answer instead of a reset connection.
        /// </summary>
        private static void Drain(HttpListenerRequest request)
        {
            try
            {
                request.InputStream.CopyTo(Stream.Null);
            }
            catch (Exception)
            {
                // the client went away
            }
        }

        private void Reply(HttpListenerContext context, int status, object body, string contentType = "application/json; charset=utf-8")
        {
            try
            {
                byte[] bytes = Encoding.UTF8.GetBytes(body as string ?? json.Serialize(body));
                context.Response.StatusCode = status;
                context.Response.ContentType = contentType;
                context.Response.ContentLength64 = bytes.Length;
                context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                context.Response.Close();
            }
            catch (Exception)
            {
                // the client went away
            }
        }
        #endregion
    }
}

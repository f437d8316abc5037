// Replaces the company cloud-drive server: starts DriveServer.Server from the command line.
//   DriveServer.exe --port 8090 --data /tmp/drive --user alice:secret:104857600[:expired,unauth,admin] [--accounts file]
//                   [--version 1.0.0.0] [--version-info "what changed"]... [--max-valid 90]
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;

namespace DriveServer
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            int port = 8090;
            string data = "drive-data";
            List<Account> accounts = new List<Account>();
            string version = "1.0.0.0";
            List<string> versionInfo = new List<string>();
            int maxValid = 90;
            for (int i = 0; i + 1 < args.Length; i += 2)
            {
                string value = args[i + 1];
                switch (args[i])
                {
                    case "--port": port = int.Parse(value); break;
                    case "--data": data = value; break;
                    case "--user": accounts.Add(Account.Parse(value)); break;
                    // one account a line, as --user takes it; blank lines and lines starting with # are skipped
                    case "--accounts": accounts.AddRange(File.ReadAllLines(value).Select(l => l.Trim()).Where(l => l != "" && !l.StartsWith("#")).Select(Account.Parse)); break;
                    case "--version": version = value; break;
                    case "--version-info": versionInfo.Add(value); break;
                    case "--max-valid": maxValid = int.Parse(value); break;
                    default: Console.Error.WriteLine("Unknown option " + args[i]); return 2;
                }
            }
            Server server = new Server(port, data, accounts) { Version = version, VersionInfo = versionInfo, MaxValidDays = maxValid };
            server.Start();
            Console.WriteLine("DriveServer listening on {0} (data {1}, {2} accounts)", server.Url, Path.GetFullPath(data), accounts.Count);
            Thread.Sleep(Timeout.Infinite);
            return 0;
        }
    }
}

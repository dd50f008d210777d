// Stand-in for the desktop client's state, not a rebuild of it: what the client knows about the
// sync drive, its crypto folders and the documents it can edit, read from a key=value file, and
// its answers to the extension's pipe requests.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace ClientStandIn
{
    class ClientState
    {
        private static readonly char[] delimeter = { '|' };

        private readonly Dictionary<string, string> values = new Dictionary<string, string>();

        // Remote crypto folder ("/Secret") to "Locked", "Unlocked" or "UnlockedV2".
        private readonly Dictionary<string, string> cryptoFolders = new Dictionary<string, string>();

        // Folders that were UnlockedV2 in the state file. The extension knows no locked V2 reply,
        // so a locked V2 folder answers "Locked" and comes back as "UnlockedV2" when unlocked.
        private readonly HashSet<string> v2Folders = new HashSet<string>();

        /// <summary>
        /// Lines are key=value; '#' starts a comment line. Crypto=/Secret=Locked|/Vault=UnlockedV2
        /// may be given on one or several lines.
        /// </summary>
        public ClientState(string path)
        {
            foreach (var line in File.ReadAllLines(path))
            {
                var eq = line.IndexOf('=');
                if (line.TrimStart().StartsWith("#") || eq <= 0)
                {
                    continue;
                }

                var key = line.Substring(0, eq).Trim();
                var value = line.Substring(eq + 1).Trim();

                if (key != "Crypto")
                {
                    values[key] = value;
                    continue;
                }

                foreach (var entry in value.Split(delimeter, StringSplitOptions.RemoveEmptyEntries))
                {
                    var folder = entry.Substring(0, entry.LastIndexOf('=')).Trim();
                    var cryptoState = entry.Substring(entry.LastIndexOf('=') + 1).Trim();
                    cryptoFolders[folder] = cryptoState;
                    if (cryptoState == "UnlockedV2")
                    {
                        v2Folders.Add(folder);
                    }
                }
            }
        }

        public string Get(string key, string defaultValue = "")
        {
            string value;
            return values.TryGetValue(key, out value) ? value : defaultValue;
        }

        public string Answer(string request)
        {
            var bar = request.IndexOf('|');
            var command = bar < 0 ? request : request.Substring(0, bar);
            var argument = bar < 0 ? "" : request.Substring(bar + 1);

            switch (command)
            {
                case "GetIsCrypto":
                    return GetIsCrypto(argument.TrimEnd('|'));
                case "CheckAnyCryptoItem":
                    return argument.Split(delimeter, StringSplitOptions.RemoveEmptyEntries)
                        .Any(p => CryptoFolderOf(ToRemotePath(p)) != null) ? "true" : "false";
                case "CheckExt":
                    return Get("EditableExtensions").Split(delimeter, StringSplitOptions.RemoveEmptyEntries)
                        .Any(e => string.Equals(e.Trim().TrimStart('.'), argument.TrimEnd('|'), StringComparison.OrdinalIgnoreCase)) ? "true" : "false";
                case "LockCrypto":
                case "UnlockCrypto":
                    // Sent without a path: the client locks or unlocks all its crypto folders.
                    foreach (var folder in cryptoFolders.Keys.ToList())
                    {
                        cryptoFolders[folder] = command == "LockCrypto" ? "Locked" : v2Folders.Contains(folder) ? "UnlockedV2" : "Unlocked";
                    }
                    return "ok";
                case "DownloadLink":
                case "UploadLink":
                case "Invite":
                case "Upload":
                case "EditDoc":
                case "ShareCryptoFolder":
                    return "ok";
                default:
                    return "";
            }
        }

        /// <summary>
        /// The extension sends the remote path ("/Docs/a"). An item is known when it exists under
        /// the sync drive folder; an unknown item is "null", a known plain one "false".
        /// </summary>
        private string GetIsCrypto(string remotePath)
        {
            var folder = CryptoFolderOf(remotePath);
            if (folder != null)
            {
                return cryptoFolders[folder];
            }

            var localPath = Get("SyncDrive") + remotePath.Replace('/', Path.DirectorySeparatorChar);
            return File.Exists(localPath) || Directory.Exists(localPath) ? "false" : "null";
        }

        private string CryptoFolderOf(string remotePath)
        {
            if (remotePath == null)
            {
                return null;
            }

            return cryptoFolders.Keys.FirstOrDefault(f => remotePath == f || remotePath.StartsWith(f.TrimEnd('/') + "/"));
        }

        /// <summary>
        /// A local path under the sync drive (or the \\briviTec\briviTec Drive share) as a remote
        /// path, e.g. "P:\Secret\a.txt" gives "/Secret/a.txt"; null for a path outside the drive.
        /// </summary>
        private string ToRemotePath(string localPath)
        {
            var syncDrive = Get("SyncDrive");
            if (localPath.StartsWith("\\\\briviTec\\briviTec Drive"))
            {
                localPath = syncDrive + localPath.Substring("\\\\briviTec\\briviTec Drive".Length);
            }

            if (string.IsNullOrEmpty(syncDrive) || !localPath.StartsWith(syncDrive))
            {
                return null;
            }

            return "/" + localPath.Substring(syncDrive.Length).Replace('\\', '/').TrimStart('/');
        }
    }
}

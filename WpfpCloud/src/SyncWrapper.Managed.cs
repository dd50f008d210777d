/*
 * Managed side of the sync library: one shared instance wraps the psynclib imports, so view models
 * work with strings, model lists and tasks. Text goes in as zero-terminated UTF-8 byte arrays
 * built by ToUtf8 or ToCString. It comes back through StringBuilder buffers, or through byte
 * buffers with a byte length decoded by FromUtf8. Lists are read with a count call and then one
 * indexed call per element, and JSON details go through JsonFields. Most calls run on the thread
 * pool via Task.Run. Init must run before the rest, and Dispose ends the library once.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading.Tasks;
using WpfpCloud.Helpers;
using WpfpCloud.Models;
using WpfpCloud.ViewModels;

namespace WpfpCloud
{
    public partial class SyncWrapper
    {
        /// <summary>
        /// The single instance every caller shares, created when the class is first used.
        /// </summary>
        public static SyncWrapper Instance { get; } = new SyncWrapper();

        /// <summary>
        /// The library calls back through these delegates with the Cdecl convention; the marshaller
        /// builds the native pointer from the delegate.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void DataEventCB(int eventId);

        /// <summary>
        /// Hands a token to managed code; the native text is read as a zero-terminated ANSI string.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void FBCB([MarshalAs(UnmanagedType.LPStr)] string token);

        private bool disposed;

        /// <summary>
        /// Both the WebView2 failure path and App.OnExit call this; the library is destroyed once.
        /// </summary>
        public void Dispose()
        {
            if (disposed)
            {
                return;
            }
            disposed = true;
            psynclib_destroy();
        }

        // The wrappers that callers do not await (DeleteSync, RefreshLinks, SetStringValue ...) run
        // their import before they return, so what the caller reads next sees the change.
        private const int BufferLength = 1024;
        /// <summary>
        /// The bit of a folder's flags that GetIsEncryptedByFolderId tests.
        /// </summary>
        private const uint FolderFlagEncrypted = 1;

        /// <summary>
        /// Kept in a static field for the life of the program, see psynclib_init.
        /// </summary>
        private static DataEventCB dataEventCallback;
        /// <summary>
        /// Serialises ListRemoteFolder's list-then-read sequence across thread-pool threads.
        /// </summary>
        private readonly object remoteListLock = new object();

        /// <summary>
        /// Starts the library on SyncWrapper.drive and, if that succeeds, starts syncing.
        /// </summary>
        public int Init()
        {
            // Stored before the call because a delegate only passed as an argument could be
            // garbage collected while the library still holds the pointer made from it.
            dataEventCallback = OnDataEvent;
            int result = psynclib_init(dataEventCallback, Environment.OSVersion.VersionString, drive);
            // Sync starts only after a successful init. A nonzero result is returned unchanged,
            // and App logs it.
            if (result == 0)
            {
                psynclib_start_sync();
            }
            return result;
        }

        /// <summary>
        /// Runs on the library's thread; the status is read back outside the callback.
        /// </summary>
        private static void OnDataEvent(int eventId)
        {
            // eventId is not examined: every event leads to a full status read. Task.Run lets the
            // callback return to the library's thread at once.
            Task.Run(() => RefreshStatus());
        }

        private static void RefreshStatus()
        {
            // Events can arrive before the main view model exists, and then there is nothing to
            // update.
            StatusDataModel model = NotifyIconViewModel.AppVM?.Status;
            if (model == null)
            {
                return;
            }
            StringBuilder status = new StringBuilder(BufferLength);
            StringBuilder download = new StringBuilder(BufferLength);
            StringBuilder upload = new StringBuilder(BufferLength);
            // Only status has its capacity passed explicitly; download and upload were created
            // with the same capacity.
            psynclib_get_status(status, (uint)status.Capacity, download, upload);
            // Spaces are removed and case is ignored, so "ready" parses as Ready. Text that names
            // no PStatusEnum member leaves the old status in place.
            if (Enum.TryParse(status.ToString().Replace(" ", ""), true, out PStatusEnum value))
            {
                model.Status = value;
            }
            model.Downloadstr = download.ToString();
            model.Uploadstr = upload.ToString();
            // Both receive the raw text, spaces included. These setters and calls run on the
            // thread-pool thread, not on the UI thread.
            NotifyIconViewModel.AppVM.LoginVM.HandleStatus(status.ToString());
            ShellExtServer.OnStatus(status.ToString());
        }

        /// <summary>
        /// Appends the terminator before encoding, so "ab" becomes the bytes 61 62 00 in hex. A
        /// null string concatenates as empty and gives a single zero byte.
        /// </summary>
        private static byte[] ToUtf8(string text)
        {
            return Encoding.UTF8.GetBytes(text + "\0");
        }

        /// <summary>
        /// For text already in UTF-8: copies it into an array one byte longer, whose last byte
        /// stays 0 because new arrays start zeroed.
        /// </summary>
        private static byte[] ToCString(byte[] utf8)
        {
            byte[] result = new byte[utf8.Length + 1];
            Array.Copy(utf8, result, utf8.Length);
            return result;
        }

        /// <summary>
        /// length counts bytes, as the library returns them. A negative length, or one past the
        /// buffer's end, makes GetString throw.
        /// </summary>
        private static string FromUtf8(byte[] buffer, int length)
        {
            return Encoding.UTF8.GetString(buffer, 0, length);
        }

        /// <summary>
        /// The top-level fields of a JSON object as text, "" for a missing one.
        /// </summary>
        private static Func<string, string> JsonFields(string json)
        {
            // The JSON reader maps the object to XML elements named after its keys, so numbers and
            // true or false come back as their text; for example, {"quota":5} gives "5" for
            // "quota". Text that is not JSON makes Load throw, so callers pass "{}" or first check
            // for a leading "{".
            var root = System.Xml.Linq.XElement.Load(System.Runtime.Serialization.Json.JsonReaderWriterFactory.CreateJsonReader(Encoding.UTF8.GetBytes(json), System.Xml.XmlDictionaryReaderQuotas.Max));
            return key => root.Element(key)?.Value ?? "";
        }

        public Task<int> AddSync(string localPath, byte[] remotePath, uint syncType)
        {
            // remotePath is already UTF-8, so only a terminator is added. The cast is unchecked,
            // so a result outside the int range wraps instead of throwing.
            return Task.Run(() => unchecked((int)psynclib_add_sync_name(ToUtf8(localPath), ToCString(remotePath), syncType)));
        }

        public Task<int> AddSyncDelayed(string localPath, string remotePath, uint syncType)
        {
            // Same as AddSync, except both paths arrive as strings and are encoded here.
            return Task.Run(() => unchecked((int)psynclib_add_sync_name_delayed(ToUtf8(localPath), ToUtf8(remotePath), syncType)));
        }

        public Task<int> ChangeLinkUploud(ulong linkId, int forEveryone, int forChosenUsers, StringBuilder err, int errLen)
        {
            // Runs the import on the caller's thread and wraps its result in a finished task.
            return Task.FromResult(psynclib_change_link_enable_upload(linkId, forEveryone, forChosenUsers, err, errLen));
        }

        public Task CleanUpTask(int status)
        {
            psynclib_clean_uptasks(status);
            return Task.CompletedTask;
        }

        public Task ClearErrorList()
        {
            psynclib_clean_stuck_list();
            return Task.CompletedTask;
        }

        public Task<LinkModel> CreatePublicLink(string path, StringBuilder err, int errLen)
        {
            return Task.Run(() =>
            {
                // The code buffer gets errLen characters, the same size as err.
                StringBuilder code = new StringBuilder(errLen);
                long linkId = psynclib_public_link(ToUtf8(path), code, err, errLen);
                // An empty code counts as failure and gives null; linkId is ignored in that case.
                if (code.Length == 0)
                {
                    return null;
                }
                // Name is the last path part, found after trailing backslashes are removed; for
                // example, C:\Data\Music\ gives Music. Isfolder is tested against the local file
                // system.
                return new LinkModel
                {
                    LinkId = (ulong)linkId,
                    Code = code.ToString(),
                    Name = System.IO.Path.GetFileName(path.TrimEnd('\\')),
                    Paths = new List<string> { path },
                    Isfolder = System.IO.Directory.Exists(path),
                    Created = DateTime.Now
                };
            });
        }

        /// <summary>
        /// One link over several items: folders and files are passed by id, resolved from their
        /// remote paths. comment goes in as the link's root and may be null.
        /// </summary>
        public Task<LinkModel> CreatePublicLinkTree(string name, byte[] comment, List<byte[]> utf8Paths, StringBuilder err, int errLen)
        {
            return Task.Run(() =>
            {
                // Ids go into two lists because the link import takes folders and files as
                // separate arrays with their own counts.
                List<ulong> folders = new List<ulong>();
                List<ulong> files = new List<ulong>();
                List<string> paths = new List<string>();
                foreach (byte[] utf8Path in utf8Paths)
                {
                    // paths keeps the decoded text in the same order as utf8Paths, for the model's
                    // Paths.
                    string path = Encoding.UTF8.GetString(utf8Path);
                    paths.Add(path);
                    // ulong.MaxValue means the path is not a known folder, and the path is then
                    // looked up as a file instead.
                    ulong folderId = psynclib_get_folderid_by_path(ToCString(utf8Path));
                    if (folderId != ulong.MaxValue)
                    {
                        folders.Add(folderId);
                    }
                    else
                    {
                        psynclib_get_fileid_by_path(ToCString(utf8Path), out ulong fileId);
                        files.Add(fileId);
                    }
                }
                StringBuilder code = new StringBuilder(errLen);
                // A null comment is passed as null; any other comment gets a terminator added.
                // Each id array goes in with its own count.
                long linkId = psynclib_tree_public_link(ToUtf8(name), comment == null ? null : ToCString(comment), folders.ToArray(), folders.Count, files.ToArray(), files.Count, code, err, errLen);
                if (code.Length == 0)
                {
                    return null;
                }
                // Isfolder is always true, and the model keeps the raw bytes in utf8Path alongside
                // the decoded Paths.
                return new LinkModel
                {
                    LinkId = (ulong)linkId,
                    Code = code.ToString(),
                    Name = name,
                    Paths = paths,
                    utf8Path = utf8Paths,
                    Isfolder = true,
                    Created = DateTime.Now
                };
            });
        }

        public Task<int> CreateRemoteFolder(byte[] path, StringBuilder err, int errLen)
        {
            // The byte form adds the terminator here.
            return Task.Run(() => psynclib_create_remote_folder_by_path(ToCString(path), err, errLen));
        }

        public Task<int> CreateRemoteFolder(string path, StringBuilder err, int errLen)
        {
            // Encodes without a terminator, because the byte overload adds it; both overloads
            // therefore send the same bytes.
            return CreateRemoteFolder(Encoding.UTF8.GetBytes(path), err, errLen);
        }

        /// <summary>
        /// Uploads a local file, or a folder with all it holds, into the remote folder; false when
        /// any upload failed. A folder that exists remotely already is uploaded into.
        /// </summary>
        public Task<bool> Upload(string localPath, string remoteFolder)
        {
            // The whole recursive walk runs on one thread-pool thread, so folders are created and
            // filled one after another.
            return Task.Run(() => UploadItem(localPath, remoteFolder));
        }

        private static bool UploadItem(string localPath, string remoteFolder)
        {
            // TrimEnd lets a path with a trailing backslash still yield its folder name.
            string name = System.IO.Path.GetFileName(localPath.TrimEnd('\\'));
            if (!System.IO.Directory.Exists(localPath))
            {
                // A file counts as uploaded only when the import returns 0.
                return psynclib_upload_file_as(remoteFolder, name, localPath, out ulong fileId) == 0;
            }
            // Remote paths use '/'. For example, remoteFolder /Docs/ with local C:\Data\Music
            // gives /Docs/Music.
            string folder = remoteFolder.TrimEnd('/') + "/" + name;
            // Neither the result nor the error text is read; every entry below is uploaded into
            // folder either way.
            psynclib_create_remote_folder_by_path(ToUtf8(folder), new StringBuilder(BufferLength), BufferLength);
            bool uploaded = true;
            foreach (string entry in System.IO.Directory.GetFileSystemEntries(localPath))
            {
                // &= does not short-circuit, so every entry is still tried after a failure. An
                // empty folder gives true.
                uploaded &= UploadItem(entry, folder);
            }
            return uploaded;
        }

        public Task<LinkModel> CreateUploadLink(string path, string comment, StringBuilder err, int errLen)
        {
            return Task.Run(() =>
            {
                StringBuilder link = new StringBuilder(BufferLength);
                // A null comment goes in as empty text, but the model keeps comment exactly as
                // given.
                long linkId = psynclib_upload_link(ToUtf8(path), ToUtf8(comment ?? string.Empty), link, err, errLen);
                // An empty link means failure and gives null.
                if (link.Length == 0)
                {
                    return null;
                }
                return new LinkModel
                {
                    LinkId = (ulong)linkId,
                    Code = link.ToString(),
                    Name = System.IO.Path.GetFileName(path.TrimEnd('\\')),
                    Comment = comment,
                    Paths = new List<string> { path },
                    Isupload = true,
                    Isfolder = System.IO.Directory.Exists(path),
                    Created = DateTime.Now
                };
            });
        }

        /// <summary>
        /// File requests (the upload links listed in RequestFiles) have their own import.
        /// </summary>
        public Task<int> DeleteLink(ulong linkId, StringBuilder err, int errLen)
        {
            // Looked up in the static RequestFiles list, so a link absent from it goes to
            // psynclib_delete_link, with the id cast to long.
            bool upload = SharesViewModel.RequestFiles.Any(l => l.LinkId == linkId);
            return Task.FromResult(upload ? psynclib_delete_upload_link(linkId, err, errLen) : psynclib_delete_link((long)linkId, err, errLen));
        }

        /// <summary>
        /// Pause and Resume call the library on the caller's thread and return its result as is.
        /// </summary>
        public int Pause()
        {
            return psynclib_pause();
        }

        public int Resume()
        {
            return psynclib_resume();
        }

        public Task<int> DeleteSync(uint syncId)
        {
            return Task.FromResult(psynclib_delete_sync(syncId));
        }

        public Task<string> GetAppName()
        {
            return Task.Run(() =>
            {
                StringBuilder appName = new StringBuilder(BufferLength);
                // The builder's capacity is passed as the buffer size, and its text is returned
                // even when the import wrote nothing.
                psynclib_get_appname(appName, appName.Capacity);
                return appName.ToString();
            });
        }

        public Task<ulong> GetFolderId(string remotePath)
        {
            // The string is encoded with its terminator. CreatePublicLinkTree treats
            // ulong.MaxValue from the same import as no folder.
            return Task.Run(() => psynclib_get_folderid_by_path(ToUtf8(remotePath)));
        }

        /// <summary>
        /// The last part of path, e.g. "D:\Data\Music" with "\" gives "Music".
        /// </summary>
        public string GetFolderName(string path, string separator)
        {
            // Trailing separators are removed first, so "/Docs/" with "/" gives "Docs". Text with
            // no separator comes back whole, and "/" alone gives empty text.
            string trimmed = path.TrimEnd(separator.ToCharArray());
            int index = trimmed.LastIndexOf(separator, StringComparison.Ordinal);
            return index < 0 ? trimmed : trimmed.Substring(index + separator.Length);
        }

        public Task<string> GetFolderPathByIdAsync(ulong folderId)
        {
            return Task.Run(() =>
            {
                StringBuilder folder = new StringBuilder(BufferLength);
                psynclib_get_path_by_folderid(folderId, folder, folder.Capacity);
                return folder.ToString();
            });
        }

        /// <summary>
        /// Item1 is the folder id, Item2 its flags, Item3 the permissions.
        /// </summary>
        public Task<Tuple<ulong, uint, uint>> GetFsFolderByPath(byte[] path)
        {
            return Task.Run(() =>
            {
                // The path bytes get a terminator here; flags and permissions come back through
                // out parameters.
                ulong folderId = psynclib_get_fsfolderid_by_path(ToCString(path), out uint flags, out uint permissions);
                return Tuple.Create(folderId, flags, permissions);
            });
        }

        public Task<bool> GetHasTFADevices()
        {
            // Any positive count means devices are registered; 0 and negative results give false.
            return Task.Run(() => psynclib_tfa_has_devices() > 0);
        }

        public Task<long> GetIntSettings(string name)
        {
            return Task.Run(() => psynclib_get_int_setting(name));
        }

        public Task<long> GetIntValue(string name)
        {
            return Task.Run(() => psynclib_get_int_value(name));
        }

        public Task<bool> GetIsEncryptedByFolderId(ulong folderId)
        {
            // Only the FolderFlagEncrypted bit is tested, so flags 3 gives true and flags 2 gives
            // false.
            return Task.Run(() => (psynclib_fsfolderflags_by_id(folderId, out uint permissions) & FolderFlagEncrypted) != 0);
        }

        public Task<uint> GetLastError()
        {
            return Task.Run(() => psynclib_get_last_error());
        }

        /// <summary>
        /// Item1 is the result (0 ok), Item2 the request id.
        /// </summary>
        public Task<Tuple<int, string>> GetLogRegRequestId()
        {
            return Task.Run(() =>
            {
                StringBuilder requestId = new StringBuilder(BufferLength);
                int result = psynclib_get_login_req_id(requestId);
                return Tuple.Create(result, requestId.ToString());
            });
        }

        public Task<char> GetMountPoint()
        {
            return Task.Run(() => psynclib_get_mount_point());
        }

        public Task<string> GetMyDevice()
        {
            return Task.Run(() =>
            {
                StringBuilder device = new StringBuilder(BufferLength);
                psynclib_get_device_string(device, device.Capacity);
                return device.ToString();
            });
        }

        public Task<int> GetPasswordQuality(byte[] password)
        {
            // The password bytes must already be UTF-8; only a terminator is added.
            return Task.Run(() => psynclib_password_quality10000(ToCString(password)));
        }

        public Task<string> GetRemoteFolderPathByFileId(ulong fileId)
        {
            return Task.Run(() =>
            {
                StringBuilder path = new StringBuilder(BufferLength);
                psynclib_get_remote_folder_id_by_fileId(fileId, path, path.Capacity);
                return path.ToString();
            });
        }

        /// <summary>
        /// Reads the value as UTF-8 up to its terminating zero and puts it into value.
        /// </summary>
        public Task GetStringValue(string name, StringBuilder value, int len)
        {
            return Task.Run(() => ReadStringValue(name, value, len));
        }

        public void ReadStringValue(string name, StringBuilder value, int len)
        {
            // len is in bytes, not characters; App asks for 1024.
            byte[] buffer = new byte[len];
            psynclib_get_string_value(name, buffer, len);
            // Decoding stops at the first zero byte, so a buffer holding en-US followed by 0 gives
            // "en-US". With no zero byte, the whole buffer is decoded, trailing bytes included.
            int end = Array.IndexOf(buffer, (byte)0);
            // value is cleared first, so no text from an earlier read stays behind.
            value.Clear();
            value.Append(FromUtf8(buffer, end < 0 ? len : end));
        }

        public Task<uint> GetSyncListCount()
        {
            return Task.Run(() => psynclib_get_sync_list_count());
        }

        public void HandleError(PErrorEnum error)
        {
            // The error code is sent to MessageHelper with empty text.
            MessageHelper.Instance.HandleError((int)error, string.Empty);
        }

        public bool IsCryptoStarted()
        {
            // Synchronous; any positive result counts as started.
            return psynclib_crypto_isstarted() > 0;
        }

        public Task<bool> IsFSStarted()
        {
            return Task.Run(() => psynclib_fs_isstarted() > 0);
        }

        /// <summary>
        /// The first time a link is copied, tells the user where the link is and that it can be
        /// managed in the links tab; remembered in the library's "link_tutorial" value.
        /// </summary>
        public void LinkTutorial(LinkModel link)
        {
            // Nonzero means the tutorial was shown already.
            if (psynclib_get_bool_value("link_tutorial") != 0)
            {
                return;
            }
            // Set before the message appears. ShowInfo is not awaited, so LinkTutorial returns
            // while the message may still be open.
            psynclib_set_bool_value("link_tutorial", 1);
            MessageHelper.Instance.ShowInfo(SettingsViewModel.GetLanguageResource("Link copied to clipboard"),
                link.Code + Environment.NewLine + SettingsViewModel.GetLanguageResource("Manage your links in the Links tab"));
        }

        /// <summary>
        /// The subfolders of parent as read by psynclib_list_remote_folder; listing and reading
        /// the elements is one step, so two listings cannot mix.
        /// </summary>
        public Task<List<Folder>> ListRemoteFolder(Folder parent)
        {
            return Task.Run(() =>
            {
                List<Folder> folders = new List<Folder>();
                lock (remoteListLock)
                {
                    // parent.FolderId goes along with the path. A count of uint.MaxValue is a
                    // failed listing and gives an empty list.
                    uint count = psynclib_list_remote_folder(ToUtf8(parent.FullPath), parent.FolderId);
                    if (count == uint.MaxValue)
                    {
                        return folders;
                    }
                    // One name buffer is reused for every element; nameLen says how many of its
                    // bytes belong to the current one.
                    byte[] name = new byte[BufferLength];
                    for (uint i = 0; i < count; i++)
                    {
                        // A negative result skips that element only; the rest of the listing is
                        // still read.
                        if (psynclib_get_remote_folder_elem(i, name, name.Length, out int type, out ulong folderId, out int nameLen) < 0)
                        {
                            continue;
                        }
                        string folderName = FromUtf8(name, nameLen);
                        // Child paths join with '/', trimming the parent's trailing one. For
                        // example, parent / with child Docs gives /Docs, and /Docs with A gives
                        // /Docs/A.
                        folders.Add(new Folder(folderName, parent.FullPath.TrimEnd('/') + "/" + folderName, parent, folderId));
                    }
                }
                return folders;
            });
        }

        public Task<SyncDataModel> LoadSync(uint index)
        {
            return Task.Run(() =>
            {
                byte[] local = new byte[BufferLength];
                byte[] remote = new byte[BufferLength];
                // index is a position in the library's sync list; both paths come back as UTF-8
                // with their byte lengths.
                psynclib_get_sync_folder(index, local, remote, BufferLength, out int type, out uint id, out int localLen, out int remoteLen);
                SyncDataModel sync = new SyncDataModel();
                sync.LocalFolderPath = FromUtf8(local, localLen);
                sync.RemoteFolderPath = FromUtf8(remote, remoteLen);
                // Local names are split on backslash and remote names on '/', so /Docs/Work gives
                // Work.
                sync.LocalFolderName = GetFolderName(sync.LocalFolderPath, "\\");
                sync.RemoteFolderName = GetFolderName(sync.RemoteFolderPath, "/");
                // The type number is cast straight to SyncMode, so 3 is TwoWay; a number outside 1
                // to 3 stays as an unnamed value.
                sync.Mode = (SyncMode)type;
                sync.SyncId = id;
                return sync;
            });
        }

        public Task Logout()
        {
            psynclib_logout();
            return Task.CompletedTask;
        }

        /// <summary>
        /// Sends the share's flags as permissions (create 1, modify 2, delete 4, manage 8) and
        /// returns the library's result as text.
        /// </summary>
        public Task<string> ModifyShare(ShareDataModel share, StringBuilder err, int errLen)
        {
            // The result number is turned into text, so 0 becomes "0".
            return Task.Run(() => psynclib_modify_share(share.ShareId, SharePermissions(share), err, errLen).ToString());
        }

        public Task RefreshLinks()
        {
            psynclib_cache_links_all();
            return Task.CompletedTask;
        }

        public Task SetBoolValue(string name, bool value)
        {
            psynclib_set_bool_value(name, value ? 1 : 0);
            return Task.CompletedTask;
        }

        public Task SetStatus(int statusId, int status)
        {
            psynclib_set_status(statusId, status);
            return Task.CompletedTask;
        }

        public Task SetStringValue(string name, string value)
        {
            psynclib_set_string_value(name, value);
            return Task.CompletedTask;
        }

        public Task<List<TFADevicesModel>> TFAGetDevices(uint count)
        {
            return Task.Run(() =>
            {
                List<TFADevicesModel> devices = new List<TFADevicesModel>();
                // count comes from the caller, and each index gives one device name.
                for (uint i = 0; i < count; i++)
                {
                    StringBuilder name = new StringBuilder(BufferLength);
                    psynclib_get_tfa_device_by_index(i, name);
                    devices.Add(new TFADevicesModel { Name = name.ToString() });
                }
                return devices;
            });
        }

        /// <summary>
        /// Item1 is the number of devices notified, Item2 the result (0 ok).
        /// </summary>
        public Task<Tuple<uint, int>> TFASendNotifications()
        {
            return Task.Run(() =>
            {
                int result = psynclib_tfa_send_nofification(out uint count);
                return Tuple.Create(count, result);
            });
        }

        public Task<int> TFASendSms(StringBuilder countryCode, StringBuilder phone)
        {
            // The builders go to the import as buffers of their capacity, so both get room for
            // BufferLength characters before the call.
            countryCode.EnsureCapacity(BufferLength);
            phone.EnsureCapacity(BufferLength);
            return Task.Run(() => psynclib_tfa_send_sms(countryCode, phone));
        }

        public Task TFASetCode(string code, bool trusted, bool isRecovery)
        {
            // Runs synchronously; the two flags are sent as 1 or 0.
            psynclib_tfa_set_code(code, trusted ? 1 : 0, isRecovery ? 1 : 0);
            return Task.CompletedTask;
        }

        public Task Unlink()
        {
            psynclib_unlink();
            return Task.CompletedTask;
        }

        public Task<int> VerifyRestrictedEmail(StringBuilder err, int errLen)
        {
            return Task.Run(() => psynclib_verify_email_restricted(err, errLen));
        }

        public Task<int> WaitAuth(string requestId)
        {
            return Task.Run(() => psynclib_wait_auth_token(requestId));
        }

        private static DateTime FromUnixTime(ulong seconds)
        {
            // Seconds since 1970 UTC, shown in local time; 0 gives the epoch itself.
            return new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddSeconds(seconds).ToLocalTime();
        }

        /// <summary>
        /// The links of the account: the return value is the link id, linkInfo a JSON object with
        /// itemid, isupload, haspassword, traffic, downloads, created and expire (Unix seconds),
        /// uploadforeveryone and uploadforusers.
        /// </summary>
        public Task<List<LinkModel>> GetLinks()
        {
            return Task.Run(() =>
            {
                List<LinkModel> links = new List<LinkModel>();
                StringBuilder err = new StringBuilder(BufferLength);
                // Any error text, or a count of uint.MaxValue, ends the read with an empty list.
                uint count = psynclib_get_list_links_cnt(err, err.Capacity);
                if (err.Length > 0 || count == uint.MaxValue)
                {
                    return links;
                }
                for (uint i = 0; i < count; i++)
                {
                    // Link data gets buffers four times BufferLength, and info's capacity is the
                    // size passed for them.
                    StringBuilder info = new StringBuilder(BufferLength * 4);
                    StringBuilder code = new StringBuilder(BufferLength * 4);
                    byte[] comment = new byte[BufferLength * 4];
                    byte[] name = new byte[BufferLength * 4];
                    ulong linkId = psynclib_get_link(i, info, code, comment, out int commentLen, name, out int nameLen, info.Capacity, out byte icon);
                    // Empty info is parsed as "{}", so every field reads as empty text and the
                    // numbers below stay 0.
                    Func<string, string> field = JsonFields(info.Length > 0 ? info.ToString() : "{}");
                    ulong.TryParse(field("itemid"), out ulong itemId);
                    ulong.TryParse(field("traffic"), out ulong traffic);
                    ulong.TryParse(field("downloads"), out ulong downloads);
                    // A missing created value leaves 0, which FromUnixTime turns into the epoch.
                    ulong.TryParse(field("created"), out ulong created);
                    // Expire is set only for a parsed value above 0; otherwise the link has no
                    // expiry (null).
                    bool hasExpire = ulong.TryParse(field("expire"), out ulong expire) && expire > 0;
                    // Isfolder comes from the icon byte: Folder, VIRTUAL_FOLDER and both crypto
                    // icons count as folders. The boolean fields must match the exact text "true".
                    links.Add(new LinkModel
                    {
                        LinkId = linkId,
                        Itemid = itemId,
                        Code = code.ToString(),
                        Name = FromUtf8(name, nameLen),
                        Comment = FromUtf8(comment, commentLen),
                        Isfolder = icon == (byte)Helpers.Enums.IconType.Folder || icon == (byte)Helpers.Enums.IconType.VIRTUAL_FOLDER
                            || icon == (byte)Helpers.Enums.IconType.CRYPTO_V1 || icon == (byte)Helpers.Enums.IconType.CRYPTO_V2,
                        Isupload = field("isupload") == "true",
                        HasPassword = field("haspassword") == "true",
                        Trafic = traffic,
                        Downloads = downloads,
                        Created = FromUnixTime(created),
                        Expire = hasExpire ? FromUnixTime(expire) : (DateTime?)null,
                        Isuploadforeveryone = field("uploadforeveryone") == "true",
                        Isuploadforusers = field("uploadforusers") == "true"
                    });
                }
                return links;
            });
        }

        /// <summary>
        /// The contacts; the return value of psynclib_get_contact is the contact's (team) id.
        /// </summary>
        public Task<List<ContactsModel>> GetContacts()
        {
            return Task.Run(() =>
            {
                List<ContactsModel> contacts = new List<ContactsModel>();
                // Each index below the count gives one contact, and the id returned goes into
                // Teamid.
                uint count = psynclib_list_contacts();
                for (uint i = 0; i < count; i++)
                {
                    StringBuilder mail = new StringBuilder(BufferLength);
                    StringBuilder name = new StringBuilder(BufferLength);
                    ulong id = psynclib_get_contact(i, mail, name, BufferLength, out int type);
                    // type is cast to ContactTypeEnum: 0 is a regular contact, 1 a business
                    // member, 2 a team.
                    contacts.Add(new ContactsModel { Email = mail.ToString(), Name = name.ToString(), ContactType = (Helpers.Enums.ContactTypeEnum)type, Teamid = id });
                }
                return contacts;
            });
        }

        /// <summary>
        /// The names of the teams the user is in.
        /// </summary>
        public Task<List<string>> GetMyTeams()
        {
            return Task.Run(() =>
            {
                List<string> teams = new List<string>();
                // Only the team names are returned, in the library's order.
                uint count = psynclib_list_myteams();
                for (uint i = 0; i < count; i++)
                {
                    StringBuilder mail = new StringBuilder(BufferLength);
                    StringBuilder name = new StringBuilder(BufferLength);
                    psynclib_get_myteams(i, mail, name, BufferLength);
                    teams.Add(name.ToString());
                }
                return teams;
            });
        }

        /// <summary>
        /// The shares (incoming 1) or the user's own shares (incoming 0), then the pending share
        /// requests of the same direction (IsRequest, the request's e-mail as ToEmail). The flags
        /// are the permissions as ModifyShare sends them.
        /// </summary>
        public Task<List<ShareDataModel>> GetShares(int incoming)
        {
            return Task.Run(() =>
            {
                List<ShareDataModel> shares = new List<ShareDataModel>();
                // Shares come first, then requests, both for the same incoming value; the list
                // keeps that order.
                ulong count = psynclib_list_shares_cnt(incoming);
                for (ulong i = 0; i < count; i++)
                {
                    StringBuilder from = new StringBuilder(BufferLength);
                    StringBuilder to = new StringBuilder(BufferLength);
                    byte[] name = new byte[BufferLength];
                    psynclib_get_share(incoming, i, out ulong shareId, out ulong folderId, out ulong created, out ulong userId, from, to, name, BufferLength, out uint flags, out uint isTeam, out int nameLen);
                    ShareDataModel share = ToShare(shareId, folderId, userId, FromUtf8(name, nameLen), flags);
                    share.FromEmail = from.ToString();
                    share.ToEmail = to.ToString();
                    share.IsTeam = isTeam != 0;
                    shares.Add(share);
                }
                count = psynclib_list_sharerequests(incoming);
                for (ulong i = 0; i < count; i++)
                {
                    StringBuilder mail = new StringBuilder(BufferLength);
                    byte[] name = new byte[BufferLength];
                    psynclib_get_sharerequests(incoming, i, out ulong requestId, out ulong folderId, out ulong created, out ulong userId, mail, name, BufferLength, out uint flags, out int nameLen);
                    ShareDataModel request = ToShare(requestId, folderId, userId, FromUtf8(name, nameLen), flags);
                    // A request has only one address, kept in ToEmail; FromEmail stays null.
                    request.ToEmail = mail.ToString();
                    request.IsRequest = true;
                    shares.Add(request);
                }
                return shares;
            });
        }

        /// <summary>
        /// Decodes the permission mask: 1 create, 2 modify, 4 delete, 8 manage. For example, flags
        /// 5 sets CanCreate, CanDelete and CanEdit, because CanEdit holds when any of the low three
        /// bits is set.
        /// </summary>
        private static ShareDataModel ToShare(ulong shareId, ulong folderId, ulong userId, string name, uint flags)
        {
            return new ShareDataModel
            {
                ShareId = shareId,
                FolderId = folderId,
                UserId = userId,
                ShareName = name,
                CanCreate = (flags & 1) != 0,
                CanModify = (flags & 2) != 0,
                CanDelete = (flags & 4) != 0,
                CanEdit = (flags & 7) != 0,
                CanManage = (flags & 8) != 0
            };
        }

        public Task<List<BookmarksDataModel>> GetBookmarks()
        {
            return Task.Run(() =>
            {
                List<BookmarksDataModel> bookmarks = new List<BookmarksDataModel>();
                uint count = psynclib_get_bookmarks();
                for (uint i = 0; i < count; i++)
                {
                    StringBuilder code = new StringBuilder(BufferLength);
                    StringBuilder link = new StringBuilder(BufferLength);
                    byte[] name = new byte[BufferLength];
                    byte[] description = new byte[BufferLength];
                    psynclib_get_bookmark(i, code, link, name, description, BufferLength, out ulong cdate, out int nameLen, out int descriptionLen);
                    // Name and description are UTF-8 with byte lengths; cdate is Unix seconds,
                    // shown in local time.
                    bookmarks.Add(new BookmarksDataModel { Link = link.ToString(), Name = FromUtf8(name, nameLen), Description = FromUtf8(description, descriptionLen), Created = FromUnixTime(cdate) });
                }
                return bookmarks;
            });
        }

        /// <summary>
        /// The notifications; the return value of psynclib_get_notification_by_index is the
        /// notification's id.
        /// </summary>
        public Task<List<NotificationDataModel>> GetNotifications()
        {
            return Task.Run(() =>
            {
                List<NotificationDataModel> notifications = new List<NotificationDataModel>();
                // The total count drives the loop; each notification's own isNew byte sets
                // NotSeen.
                uint count = psynclib_get_notificationcnt(out int newCount);
                for (uint i = 0; i < count; i++)
                {
                    // Notification text gets four times BufferLength bytes, more than the other
                    // fields.
                    byte[] text = new byte[BufferLength * 4];
                    StringBuilder thumb = new StringBuilder(BufferLength);
                    StringBuilder actionData = new StringBuilder(BufferLength);
                    uint id = psynclib_get_notification_by_index(i, text, out int textLen, thumb, thumb.Capacity, actionData, actionData.Capacity, out ulong mtime, out byte actionId, out byte isNew, out byte iconId);
                    notifications.Add(new NotificationDataModel { Id = id, Text = FromUtf8(text, textLen), Time = FromUnixTime(mtime), NotSeen = isNew != 0 });
                }
                return notifications;
            });
        }

        public Task<int> MarkNotificationRead(uint notificationId)
        {
            return Task.Run(() => psynclib_mark_notificaitons_read(notificationId));
        }

        public Task SetUserPass(string email, string password, bool save)
        {
            // The save flag goes in as 1 or 0.
            return Task.Run(() => psynclib_set_user_pass(email, password, save ? 1 : 0));
        }

        public Task<int> ChangePassword(string oldPassword, string newPassword, StringBuilder err, int errLen)
        {
            return Task.Run(() => psynclib_change_password(oldPassword, newPassword, err, errLen));
        }

        public Task<int> TFAType()
        {
            return Task.Run(() => psynclib_tfa_type());
        }

        public Task<int> Register(string email, string password, bool termsAccepted, string binapi, uint locationId, StringBuilder err, int errLen)
        {
            // termsAccepted is sent as 1 or 0.
            return Task.Run(() => psynclib_register(email, password, termsAccepted ? 1 : 0, binapi, locationId, err, errLen));
        }

        /// <summary>
        /// The data regions the library offers for a new account.
        /// </summary>
        public Task<List<ApiServerModel>> GetApiServers(StringBuilder err, int errLen)
        {
            return Task.Run(() =>
            {
                List<ApiServerModel> servers = new List<ApiServerModel>();
                uint count = psynclib_get_apiservers(err, errLen);
                // A count of uint.MaxValue marks a failed request and ends the loop before the
                // first read.
                for (uint i = 0; count != uint.MaxValue && i < count; i++)
                {
                    StringBuilder binapi = new StringBuilder(BufferLength);
                    StringBuilder api = new StringBuilder(BufferLength);
                    StringBuilder label = new StringBuilder(BufferLength);
                    psynclib_get_apiservers_by_id(i, binapi, api, label, out uint locationId, BufferLength);
                    // Only binapi and the location id are kept, in Binpai and LocationId.
                    servers.Add(new ApiServerModel { Binpai = binapi.ToString(), LocationId = locationId });
                }
                return servers;
            });
        }

        /// <summary>
        /// Returns the URL text the library wrote. Only this call references callback, so a caller
        /// that needs it called later keeps its own reference, as Init does with dataEventCallback.
        /// </summary>
        public Task<string> FbAuthorize(FBCB callback)
        {
            return Task.Run(() =>
            {
                StringBuilder url = new StringBuilder(BufferLength);
                psynclib_fb_authorize(callback, url, url.Capacity);
                return url.ToString();
            });
        }

        /// <summary>
        /// Same as FbAuthorize, through the gl import.
        /// </summary>
        public Task<string> GlAuthorize(FBCB callback)
        {
            return Task.Run(() =>
            {
                StringBuilder url = new StringBuilder(BufferLength);
                psynclib_gl_authorize(callback, url, url.Capacity);
                return url.ToString();
            });
        }

        public Task<int> FbLogin(string token, StringBuilder err, int errLen)
        {
            return Task.Run(() => psynclib_fb_login(token, err, errLen));
        }

        public Task<int> GlLogin(string token, StringBuilder err, int errLen)
        {
            return Task.Run(() => psynclib_gl_login(token, err, errLen));
        }

        /// <summary>
        /// Runs on the caller's thread, unlike the other list reads; only the id, folder id and
        /// local path are kept.
        /// </summary>
        public List<BackUpModel> GetBackUps()
        {
            List<BackUpModel> backUps = new List<BackUpModel>();
            ulong count = psynclib_get_backups_count();
            for (ulong i = 0; i < count; i++)
            {
                byte[] local = new byte[BufferLength];
                byte[] remote = new byte[BufferLength];
                byte[] localName = new byte[BufferLength];
                byte[] remoteName = new byte[BufferLength];
                psynclib_get_backup_folder(i, local, remote, localName, remoteName, BufferLength, out int type, out uint id, out ulong folderId, out int localLen, out int remoteLen, out int localNameLen, out int remoteNameLen);
                backUps.Add(new BackUpModel { Id = id, FolderId = folderId, LocalFolderPath = FromUtf8(local, localLen) });
            }
            return backUps;
        }

        public Task<int> FbLoginRegister(string email, string token, StringBuilder err, int errLen, string binapi, int locationId)
        {
            return Task.Run(() => psynclib_fb_login_register(email, token, 1, err, errLen, binapi, locationId));
        }

        public Task<int> GlLoginRegister(string email, string token, StringBuilder err, int errLen, string binapi, int locationId)
        {
            return Task.Run(() => psynclib_gl_login_register(email, token, 1, err, errLen, binapi, locationId));
        }

        public Task<int> StopShare(ulong shareId, StringBuilder err, int errLen)
        {
            // shareId is a ShareId from GetShares.
            return Task.Run(() => psynclib_account_stopshare(shareId, err, errLen));
        }

        /// <summary>
        /// Password and hint go in as UTF-8 with a terminator, so non-ASCII characters reach the
        /// library as typed.
        /// </summary>
        public Task<int> CryptoStart(string password)
        {
            return Task.Run(() => psynclib_crypto_start(ToUtf8(password)));
        }

        public Task<int> CryptoSetup(string password, string hint)
        {
            return Task.Run(() => psynclib_crypto_setup(ToUtf8(password), ToUtf8(hint)));
        }

        public Task<int> CryptoStop()
        {
            return Task.Run(() => psynclib_crypto_stop());
        }

        /// <summary>
        /// Synchronous checks on the caller's thread; a positive result means true.
        /// </summary>
        public bool IsCryptoSetup()
        {
            return psynclib_crypto_issetup() > 0;
        }

        public bool HasCryptoFolders()
        {
            return psynclib_has_crypto_folders() > 0;
        }

        public bool HasCryptoSubscription()
        {
            // A subscription counts only while the library reports it as not expired.
            return psynclib_crypto_hassubscription() > 0 && psynclib_crypto_isexpired() == 0;
        }

        /// <summary>
        /// Item1 is the result (0 ok), Item2 the hint.
        /// </summary>
        public Task<Tuple<int, string>> GetCryptoHint()
        {
            return Task.Run(() =>
            {
                byte[] hint = new byte[BufferLength];
                int length;
                int result = psynclib_crypto_get_hint(hint, hint.Length, out length);
                // The hint is decoded only when the result is 0; otherwise Item2 is empty text.
                return Tuple.Create(result, FromUtf8(hint, result == 0 ? length : 0));
            });
        }

        public bool GetBoolValue(string name)
        {
            return psynclib_get_bool_value(name) != 0;
        }

        public Task<string> GetUserName()
        {
            return Task.Run(() =>
            {
                StringBuilder email = new StringBuilder(BufferLength);
                psynclib_get_username(email, (uint)email.Capacity);
                return email.ToString();
            });
        }

        /// <summary>
        /// The logged-in account: e-mail, auth token, and the fields of the userinfo object.
        /// </summary>
        public Task<UserArgs> GetUserInfo()
        {
            return Task.Run(() =>
            {
                StringBuilder email = new StringBuilder(BufferLength);
                StringBuilder currency = new StringBuilder(BufferLength);
                StringBuilder language = new StringBuilder(BufferLength);
                // The userinfo JSON gets a 65536-character buffer, far larger than the others.
                StringBuilder userinfo = new StringBuilder(65536);
                StringBuilder auth = new StringBuilder(BufferLength);
                UserArgs user = new UserArgs();
                // Fields are read only when the call returns 0 and the text starts with "{", so
                // other text never reaches JsonFields. Otherwise quota, plan and the flags keep
                // their defaults: 0, Free and false.
                if (psynclib_get_userinfo(email, currency, language, userinfo) == 0 && userinfo.ToString().StartsWith("{"))
                {
                    Func<string, string> field = JsonFields(userinfo.ToString());
                    user.IsBusiness = field("business") == "true";
                    user.IsOwner = field("owner") == "true";
                    user.IsVerified = field("emailverified") == "true";
                    ulong.TryParse(field("quota"), out ulong quota);
                    ulong.TryParse(field("usedquota"), out ulong usedQuota);
                    // plan is cast to StoragePlanEnum: 0 is Free, 1 Family, 2 Family4g.
                    int.TryParse(field("plan"), out int plan);
                    user.Quota = quota;
                    user.UsedQuota = usedQuota;
                    user.Plan = (Helpers.Enums.StoragePlanEnum)plan;
                }
                // An e-mail missing from userinfo is read by the username call instead.
                if (email.Length == 0)
                {
                    psynclib_get_username(email, (uint)email.Capacity);
                }
                psynclib_get_auth_string(auth, auth.Capacity);
                user.Email = email.ToString();
                user.Auth = auth.ToString();
                // Logged in means an e-mail was found by either call; the auth text does not
                // count.
                user.IsLoggedIn = user.Email.Length > 0;
                return user;
            });
        }

        public Task<int> VerifyEmail(StringBuilder err, int errLen)
        {
            return Task.Run(() => psynclib_verify_email(err, errLen));
        }

        public Task<int> CreateBackendEvent(string category, string action, string label, StringBuilder err)
        {
            // err has no length argument and goes to the import as a buffer of its capacity.
            return Task.Run(() => psynclib_create_backend_event(category, action, label, err));
        }

        public Task<ulong> ScreenshotPublicLink(string path, StringBuilder link, StringBuilder err, int len)
        {
            return Task.Run(() => psynclib_screenshot_public_link(0, 0, path, link, err, len));
        }

        public Task<int> SetIntSettings(string name, long value)
        {
            return Task.Run(() => psynclib_set_int_setting(name, value));
        }

        public Task<List<LibErrorModel>> GetLibErrors()
        {
            return Task.Run(() =>
            {
                List<LibErrorModel> errors = new List<LibErrorModel>();
                ulong count = psynclib_get_LibsErrorCnt();
                for (ulong i = 0; i < count; i++)
                {
                    byte[] path = new byte[BufferLength];
                    byte[] fileName = new byte[BufferLength];
                    psynclib_get_LibError(i, path, fileName, out int pathLen, out int fileNameLen, out int error, out int type);
                    // Only type, path and file name are kept; path and file name are UTF-8 with
                    // byte lengths.
                    errors.Add(new LibErrorModel { Type = type, Path = FromUtf8(path, pathLen), FileName = FromUtf8(fileName, fileNameLen) });
                }
                return errors;
            });
        }

        public Task<int> CreateBackUp(string localPath, StringBuilder err)
        {
            // The local path goes in as UTF-8 with a terminator; err has no length argument.
            return Task.Run(() => psynclib_create_backup(ToUtf8(localPath), err));
        }

        public Task<int> DeleteBackUp(uint backUpId, StringBuilder err)
        {
            return Task.Run(() => psynclib_delete_backup(backUpId, err));
        }

        private static uint SharePermissions(ShareDataModel share)
        {
            // Builds the mask that ToShare reads: create and manage give 1 | 8 = 9. CanEdit is not
            // part of the mask.
            return (share.CanCreate ? 1u : 0) | (share.CanModify ? 2u : 0) | (share.CanDelete ? 4u : 0) | (share.CanManage ? 8u : 0);
        }

        public Task<int> ShareFolder(ShareDataModel share, string mail, StringBuilder err, int errLen)
        {
            // A null Message goes through ToUtf8 as a lone zero byte, that is, as empty text.
            return Task.Run(() => psynclib_share_folder(share.FolderId, ToUtf8(share.ShareName), mail, ToUtf8(share.Message), SharePermissions(share), err, errLen));
        }

        /// <summary>
        /// tempPass and hint are the temporary pass set in SetTempPassView; left empty, the invited
        /// user sets up crypto on their own.
        /// </summary>
        public Task<int> CryptoShareFolder(ShareDataModel share, string mail, string tempPass, string hint, StringBuilder err, int errLen)
        {
            // An empty or null tempPass or hint goes in as a lone zero byte.
            return Task.Run(() => psynclib_crypto_share_folder(ToUtf8(share.ShareName), ToUtf8(share.Message), mail, ToUtf8(tempPass), ToUtf8(hint), share.FolderId, SharePermissions(share), err, errLen));
        }

        public Task<int> CancelShareRequest(ulong requestId, StringBuilder err, int errLen)
        {
            // requestId is the ShareId of a request entry from GetShares.
            return Task.Run(() => psynclib_cancel_share_request(requestId, err, errLen));
        }

        /// <summary>
        /// No expiry is sent as 0, a date as Unix seconds.
        /// </summary>
        public Task<int> ChangeLinkExpire(ulong linkId, DateTime? expire, StringBuilder err, int errLen)
        {
            // Worked out on the caller's thread. The date is turned into UTC first, so the epoch
            // plus one hour UTC gives 3600 in any time zone, and fractions of a second are cut
            // off.
            ulong seconds = expire.HasValue ? (ulong)(expire.Value.ToUniversalTime() - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds : 0;
            return Task.Run(() => psynclib_change_link_expire(linkId, seconds, err, errLen));
        }

        /// <summary>
        /// An empty password removes the link's password.
        /// </summary>
        public Task<int> ChangeLinkPassword(ulong linkId, string password, StringBuilder err, int errLen)
        {
            // Empty text becomes a lone zero byte.
            return Task.Run(() => psynclib_change_link_password(linkId, ToUtf8(password), err, errLen));
        }

        /// <summary>
        /// The people who may upload to the link; the return value of psynclib_get_email_with_access
        /// is the id that psynclib_link_remove_access takes.
        /// </summary>
        public Task<List<RecieverModel>> GetLinkUsers(ulong linkId)
        {
            return Task.Run(() =>
            {
                List<RecieverModel> users = new List<RecieverModel>();
                // One indexed read per address; the id returned is stored as the user's Id.
                uint count = psynclib_list_email_with_access(linkId);
                for (uint i = 0; i < count; i++)
                {
                    StringBuilder mail = new StringBuilder(BufferLength);
                    ulong id = psynclib_get_email_with_access(i, mail, mail.Capacity);
                    users.Add(new RecieverModel { Id = id, Email = mail.ToString() });
                }
                return users;
            });
        }

        public Task<int> AddLinkUser(ulong linkId, string mail, StringBuilder err, int errLen)
        {
            return Task.Run(() => psynclib_link_add_access(linkId, mail, err, errLen));
        }

        public Task<int> RemoveLinkUser(ulong linkId, ulong userId, StringBuilder err, int errLen)
        {
            // userId is a RecieverModel Id from GetLinkUsers.
            return Task.Run(() => psynclib_link_remove_access(linkId, userId, err, errLen));
        }
    }
}

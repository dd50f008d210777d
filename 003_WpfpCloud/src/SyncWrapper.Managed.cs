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
        public static SyncWrapper Instance { get; } = new SyncWrapper();

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void DataEventCB(int eventId);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void FBCB([MarshalAs(UnmanagedType.LPStr)] string token);

        public void Dispose()
        {
            psynclib_destroy();
        }

        private const int BufferLength = 1024;
        private const uint FolderFlagEncrypted = 1;

        /// <summary>
        /// Kept in a static field for the life of the program, see psynclib_init.
        /// </summary>
        private static DataEventCB dataEventCallback;
        private readonly object remoteListLock = new object();

        /// <summary>
        /// Starts the library on SyncWrapper.drive and, if that succeeds, starts syncing.
        /// </summary>
        public int Init()
        {
            dataEventCallback = OnDataEvent;
            int result = psynclib_init(dataEventCallback, Environment.OSVersion.VersionString, drive);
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
            Task.Run(() => RefreshStatus());
        }

        private static void RefreshStatus()
        {
            StatusDataModel model = NotifyIconViewModel.AppVM?.Status;
            if (model == null)
            {
                return;
            }
            StringBuilder status = new StringBuilder(BufferLength);
            StringBuilder download = new StringBuilder(BufferLength);
            StringBuilder upload = new StringBuilder(BufferLength);
            psynclib_get_status(status, (uint)status.Capacity, download, upload);
            if (Enum.TryParse(status.ToString().Replace(" ", ""), true, out PStatusEnum value))
            {
                model.Status = value;
            }
            model.Downloadstr = download.ToString();
            model.Uploadstr = upload.ToString();
        }

        private static byte[] ToUtf8(string text)
        {
            return Encoding.UTF8.GetBytes(text + "\0");
        }

        private static byte[] ToCString(byte[] utf8)
        {
            byte[] result = new byte[utf8.Length + 1];
            Array.Copy(utf8, result, utf8.Length);
            return result;
        }

        private static string FromUtf8(byte[] buffer, int length)
        {
            return Encoding.UTF8.GetString(buffer, 0, length);
        }

        public Task<int> AddSync(string localPath, byte[] remotePath, uint syncType)
        {
            return Task.Run(() => unchecked((int)psynclib_add_sync_name(ToUtf8(localPath), ToCString(remotePath), syncType)));
        }

        public Task<int> AddSyncDelayed(string localPath, string remotePath, uint syncType)
        {
            return Task.Run(() => unchecked((int)psynclib_add_sync_name_delayed(ToUtf8(localPath), ToUtf8(remotePath), syncType)));
        }

        public Task<int> ChangeLinkUploud(ulong linkId, int forEveryone, int forChosenUsers, StringBuilder err, int errLen)
        {
            return Task.Run(() => psynclib_change_link_enable_upload(linkId, forEveryone, forChosenUsers, err, errLen));
        }

        public Task CleanUpTask(int status)
        {
            return Task.Run(() => psynclib_clean_uptasks(status));
        }

        public Task ClearErrorList()
        {
            return Task.Run(() => psynclib_clean_stuck_list());
        }

        public Task<LinkModel> CreatePublicLink(string path, StringBuilder err, int errLen)
        {
            return Task.Run(() =>
            {
                StringBuilder code = new StringBuilder(errLen);
                long linkId = psynclib_public_link(ToUtf8(path), code, err, errLen);
                if (code.Length == 0)
                {
                    return null;
                }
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
        /// paths on the drive. comment goes in as the link's root and may be null.
        /// </summary>
        public Task<LinkModel> CreatePublicLinkTree(string name, byte[] comment, List<byte[]> utf8Paths, StringBuilder err, int errLen)
        {
            return Task.Run(() =>
            {
                List<ulong> folders = new List<ulong>();
                List<ulong> files = new List<ulong>();
                List<string> paths = new List<string>();
                foreach (byte[] utf8Path in utf8Paths)
                {
                    string path = Encoding.UTF8.GetString(utf8Path);
                    paths.Add(path);
                    if (System.IO.Directory.Exists(path))
                    {
                        folders.Add(psynclib_get_fsfolderid_by_path(ToCString(utf8Path), out uint flags, out uint permissions));
                    }
                    else
                    {
                        psynclib_get_fileid_by_path(ToCString(utf8Path), out ulong fileId);
                        files.Add(fileId);
                    }
                }
                StringBuilder code = new StringBuilder(errLen);
                long linkId = psynclib_tree_public_link(ToUtf8(name), comment == null ? null : ToCString(comment), folders.ToArray(), folders.Count, files.ToArray(), files.Count, code, err, errLen);
                if (code.Length == 0)
                {
                    return null;
                }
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
            return Task.Run(() => psynclib_create_remote_folder_by_path(ToCString(path), err, errLen));
        }

        public Task<int> CreateRemoteFolder(string path, StringBuilder err, int errLen)
        {
            return CreateRemoteFolder(Encoding.UTF8.GetBytes(path), err, errLen);
        }

        public Task<LinkModel> CreateUploadLink(string path, string comment, StringBuilder err, int errLen)
        {
            return Task.Run(() =>
            {
                StringBuilder link = new StringBuilder(BufferLength);
                long linkId = psynclib_upload_link(ToUtf8(path), ToUtf8(comment ?? string.Empty), link, err, errLen);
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

        public Task<int> DeleteLink(ulong linkId, StringBuilder err, int errLen)
        {
            return Task.Run(() => psynclib_delete_link((long)linkId, err, errLen));
        }

        public Task<int> DeleteSync(uint syncId)
        {
            return Task.Run(() => psynclib_delete_sync(syncId));
        }

        public Task<string> GetAppName()
        {
            return Task.Run(() =>
            {
                StringBuilder appName = new StringBuilder(BufferLength);
                psynclib_get_appname(appName, appName.Capacity);
                return appName.ToString();
            });
        }

        public Task<ulong> GetFolderId(string remotePath)
        {
            return Task.Run(() => psynclib_get_folderid_by_path(ToUtf8(remotePath)));
        }

        /// <summary>
        /// The last part of path, e.g. "D:\Data\Music" with "\" gives "Music".
        /// </summary>
        public string GetFolderName(string path, string separator)
        {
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
                ulong folderId = psynclib_get_fsfolderid_by_path(ToCString(path), out uint flags, out uint permissions);
                return Tuple.Create(folderId, flags, permissions);
            });
        }

        public Task<bool> GetHasTFADevices()
        {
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
            return Task.Run(() =>
            {
                byte[] buffer = new byte[len];
                psynclib_get_string_value(name, buffer, len);
                int end = Array.IndexOf(buffer, (byte)0);
                value.Clear();
                value.Append(FromUtf8(buffer, end < 0 ? len : end));
            });
        }

        public Task<uint> GetSyncListCount()
        {
            return Task.Run(() => psynclib_get_sync_list_count());
        }

        public void HandleError(PErrorEnum error)
        {
            MessageHelper.Instance.HandleError((int)error, string.Empty);
        }

        public bool IsCryptoStarted()
        {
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
            if (psynclib_get_bool_value("link_tutorial") != 0)
            {
                return;
            }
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
                    uint count = psynclib_list_remote_folder(ToUtf8(parent.FullPath), parent.FolderId);
                    if (count == uint.MaxValue)
                    {
                        return folders;
                    }
                    byte[] name = new byte[BufferLength];
                    for (uint i = 0; i < count; i++)
                    {
                        if (psynclib_get_remote_folder_elem(i, name, name.Length, out int type, out ulong folderId, out int nameLen) < 0)
                        {
                            continue;
                        }
                        string folderName = FromUtf8(name, nameLen);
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
                psynclib_get_sync_folder(index, local, remote, BufferLength, out int type, out uint id, out int localLen, out int remoteLen);
                SyncDataModel sync = new SyncDataModel();
                sync.LocalFolderPath = FromUtf8(local, localLen);
                sync.RemoteFolderPath = FromUtf8(remote, remoteLen);
                sync.LocalFolderName = GetFolderName(sync.LocalFolderPath, "\\");
                sync.RemoteFolderName = GetFolderName(sync.RemoteFolderPath, "/");
                sync.Mode = (SyncMode)type;
                sync.SyncId = id;
                return sync;
            });
        }

        public Task Logout()
        {
            return Task.Run(() => psynclib_logout());
        }

        /// <summary>
        /// Sends the share's flags as permissions (create 1, modify 2, delete 4, manage 8) and
        /// returns the library's result as text.
        /// </summary>
        public Task<string> ModifyShare(ShareDataModel share, StringBuilder err, int errLen)
        {
            uint permissions = (share.CanCreate ? 1u : 0) | (share.CanModify ? 2u : 0) | (share.CanDelete ? 4u : 0) | (share.CanManage ? 8u : 0);
            return Task.Run(() => psynclib_modify_share(share.ShareId, permissions, err, errLen).ToString());
        }

        public Task RefreshLinks()
        {
            return Task.Run(() => psynclib_cache_links_all());
        }

        public Task SetBoolValue(string name, bool value)
        {
            return Task.Run(() => psynclib_set_bool_value(name, value ? 1 : 0));
        }

        public Task SetStatus(int statusId, int status)
        {
            return Task.Run(() => psynclib_set_status(statusId, status));
        }

        public Task SetStringValue(string name, string value)
        {
            return Task.Run(() => psynclib_set_string_value(name, value));
        }

        public Task<List<TFADevicesModel>> TFAGetDevices(uint count)
        {
            return Task.Run(() =>
            {
                List<TFADevicesModel> devices = new List<TFADevicesModel>();
                for (uint i = 0; i < count; i++)
                {
                    StringBuilder name = new StringBuilder(BufferLength);
                    uint id = psynclib_get_tfa_device_by_index(i, name);
                    devices.Add(new TFADevicesModel { Id = id, Name = name.ToString() });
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
            countryCode.EnsureCapacity(BufferLength);
            phone.EnsureCapacity(BufferLength);
            return Task.Run(() => psynclib_tfa_send_sms(countryCode, phone));
        }

        public Task TFASetCode(string code, bool trusted, bool isRecovery)
        {
            return Task.Run(() => psynclib_tfa_set_code(code, trusted ? 1 : 0, isRecovery ? 1 : 0));
        }

        public Task Unlink()
        {
            return Task.Run(() => psynclib_unlink());
        }

        public Task<int> VerifyRestrictedEmail(StringBuilder err, int errLen)
        {
            return Task.Run(() => psynclib_verify_email_restricted(err, errLen));
        }

        public Task<int> WaitAuth(string requestId)
        {
            return Task.Run(() => psynclib_wait_auth_token(requestId));
        }
    }
}

/*
 * Declares the private entry points of pSyncLib.dll through which SyncWrapper reaches the native
 * sync library: start and stop, login and registration, version checks, sync folders and backups,
 * remote folders, shares, links and bookmarks, crypto, settings, notifications, contacts,
 * two-factor steps and upload tasks. Every import uses Cdecl, so the managed side clears the stack
 * after each call and each signature has to match the native one in argument order and width. No
 * import takes an instance handle, so every SyncWrapper object drives the same native state. Text
 * crosses in three forms: LPStr strings are copied in as ANSI C strings, StringBuilder buffers are
 * filled by native code and copied back, and byte[] arrays are pinned and passed as raw bytes the
 * caller encodes and decodes itself.
 */
using System.Runtime.InteropServices;
using System.Text;
using System;

namespace WpfpCloud
{
    public partial class SyncWrapper : IDisposable
    {
        /// <summary>
        /// Static, so one value is shared by every SyncWrapper instance in the process; it is null
        /// until some code assigns it.
        /// </summary>
        public static string updateFileLocalPath;
        /// <summary>
        /// Static like updateFileLocalPath, so it holds one drive string for the whole process
        /// rather than one per instance, and it starts as null.
        /// </summary>
        public static string drive;

        /// <summary>
        /// The delegate is marshaled as a FunctionPtr: the runtime builds a native-callable thunk
        /// for that delegate instance. The garbage collector does not track the copy held by native
        /// code, so the delegate object passed here has to stay referenced from managed code for as
        /// long as the library may call it. If it is collected, a later callback jumps into freed
        /// code. osname and drive are copied in as ANSI C strings for the duration of the call
        /// only.
        /// </summary>
        [DllImport("pSyncLib.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern int psynclib_init([MarshalAs(UnmanagedType.FunctionPtr)] DataEventCB ptr, [MarshalAs(UnmanagedType.LPStr)] string osname, [MarshalAs(UnmanagedType.LPStr)] string drive);

        /// <summary>
        /// Takes no arguments and returns nothing, so teardown reports no status to the managed
        /// side.
        /// </summary>
        [DllImport("pSyncLib.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern void psynclib_destroy();

        /// <summary>
        /// Returns nothing, so success or failure of starting sync can't be read from this call.
        /// </summary>
        [DllImport("pSyncLib.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern void psynclib_start_sync();

        /// <summary>
        /// stop, resume and pause each return an int, unlike start_sync, so only these three give
        /// the caller the native result of the state change.
        /// </summary>
        [DllImport("pSyncLib.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern int psynclib_stop();

        [DllImport("pSyncLib.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern int psynclib_resume();

        [DllImport("pSyncLib.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern int psynclib_pause();

        /// <summary>
        /// unlink and logout are both void and take no arguments. Any result has to be observed
        /// through other calls, such as the status or user queries.
        /// </summary>
        [DllImport("pSyncLib.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern void psynclib_unlink();

        [DllImport("pSyncLib.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern void psynclib_logout();

        /// <summary>
        /// No length is passed with requestId, so the StringBuilder's capacity is the only room the
        /// native code has. The marshaler allocates a native buffer from that capacity and copies
        /// the text back into the builder after the call.
        /// </summary>
        [DllImport("pSyncLib.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern int psynclib_get_login_req_id([MarshalAs(UnmanagedType.LPStr)] StringBuilder requestId);

        /// <summary>
        /// Here requestId is an input-only ANSI string, not an output buffer as in
        /// psynclib_get_login_req_id. A value held in a StringBuilder has to be converted with
        /// ToString before it is passed.
        /// </summary>
        [DllImport("pSyncLib.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern int psynclib_wait_auth_token([MarshalAs(UnmanagedType.LPStr)] string requestId);

        /// <summary>
        /// len is unsigned here and travels after the buffer. It should equal email's capacity so
        /// that the native code and the marshaled buffer agree on how much room there is.
        /// </summary>
        [DllImport("pSyncLib.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern void psynclib_get_username([MarshalAs(UnmanagedType.LPStr)] StringBuilder email, uint len);

        /// <summary>
        /// Every plain string argument is copied in as ANSI and never written back. err is the only
        /// output, and len tells the native side how large err is, so err.Capacity must be at least
        /// len. Characters outside the current ANSI code page can't survive the string conversion.
        /// </summary>
        [DllImport("pSyncLib.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern int psynclib_register([MarshalAs(UnmanagedType.LPStr)] string email, [MarshalAs(UnmanagedType.LPStr)] string password, int termsaccepted, [MarshalAs(UnmanagedType.LPStr)] string binapi, uint locationid, [MarshalAs(UnmanagedType.LPStr)] StringBuilder err, int len);

        /// <summary>
        /// save is an int rather than a bool, so the value goes across as a 32-bit integer exactly
        /// as given.
        /// </summary>
        [DllImport("pSyncLib.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern void psynclib_set_user_pass([MarshalAs(UnmanagedType.LPStr)] string username, [MarshalAs(UnmanagedType.LPStr)] string password, int save);

        /// <summary>
        /// Same shape as psynclib_set_user_pass but with a single auth string; save is likewise a
        /// raw int.
        /// </summary>
        [DllImport("pSyncLib.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern void psynclib_set_auth([MarshalAs(UnmanagedType.LPStr)] string auth, int save);

        /// <summary>
        /// err_len is the size the native code may write into err, so the builder's capacity must
        /// cover it. The int result is the call's status.
        /// </summary>
        [DllImport("pSyncLib.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern int psynclib_verify_email([MarshalAs(UnmanagedType.LPStr)] StringBuilder err, int err_len);

        [DllImport("pSyncLib.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern int psynclib_verify_email_restricted([MarshalAs(UnmanagedType.LPStr)] StringBuilder err, int err_len);

        /// <summary>
        /// email goes in as ANSI text, and any error text comes back through err, bounded by
        /// err_len.
        /// </summary>
        [DllImport("pSyncLib.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern int psynclib_lost_password([MarshalAs(UnmanagedType.LPStr)] string email, [MarshalAs(UnmanagedType.LPStr)] StringBuilder err, int err_len);

        /// <summary>
        /// Both passwords are copied in as ANSI strings. The ANSI conversion applies to them just
        /// as to the email strings.
        /// </summary>
        [DllImport("pSyncLib.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern int psynclib_change_password([MarshalAs(UnmanagedType.LPStr)] string oldpass, [MarshalAs(UnmanagedType.LPStr)] string newpass, [MarshalAs(UnmanagedType.LPStr)] StringBuilder err, int err_len);

        /// <summary>
        /// auth_len is the only bound the native side gets, so auth needs at least that capacity
        /// before the call.
        /// </summary>
        [DllImport("pSyncLib.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern void psynclib_get_auth_string([MarshalAs(UnmanagedType.LPStr)] StringBuilder auth, int auth_len);

        /// <summary>
        /// Four StringBuilders share the single len, so url, notes, version and localpath each need
        /// capacity of at least len. size is an out value written by the native code, so it holds
        /// whatever the native side set, regardless of the result.
        /// </summary>
        [DllImport("pSyncLib.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern uint psynclib_check_new_version_download_str([MarshalAs(UnmanagedType.LPStr)] string currentversion, [MarshalAs(UnmanagedType.LPStr)] StringBuilder url, [MarshalAs(UnmanagedType.LPStr)] StringBuilder notes, [MarshalAs(UnmanagedType.LPStr)] StringBuilder version, [MarshalAs(UnmanagedType.LPStr)] StringBuilder localpath, out long size, int len);

        /// <summary>
        /// Unlike the _str variant, the local path comes back in a byte[] rather than a
        /// StringBuilder. Its bytes arrive undecoded and the caller picks the encoding.
        /// currentversion is a uint here, not a string.
        /// </summary>
        [DllImport("pSyncLib.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern uint psynclib_check_new_version_download([MarshalAs(UnmanagedType.LPStr)] string os, uint currentversion, [MarshalAs(UnmanagedType.LPStr)] StringBuilder url, [MarshalAs(UnmanagedType.LPStr)] StringBuilder notes, [MarshalAs(UnmanagedType.LPStr)] StringBuilder version, byte[] local, out long size, int len);

        /// <summary>
        /// Only notes and version are returned here, both bounded by the shared len.
        /// </summary>
        [DllImport("pSyncLib.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern uint psynclib_check_new_version_str([MarshalAs(UnmanagedType.LPStr)] string currentversion, [MarshalAs(UnmanagedType.LPStr)] StringBuilder notes, [MarshalAs(UnmanagedType.LPStr)] StringBuilder version, int len);

        /// <summary>
        /// Takes the version as a uint like psynclib_check_new_version_download, but returns url,
        /// notes and version through StringBuilders, all bounded by len.
        /// </summary>
        [DllImport("pSyncLib.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern uint psynclib_check_new_version(uint currentversion, [MarshalAs(UnmanagedType.LPStr)] StringBuilder url, [MarshalAs(UnmanagedType.LPStr)] StringBuilder notes, [MarshalAs(UnmanagedType.LPStr)] StringBuilder version, int len);

        /// <summary>
        /// Takes the current version as an ANSI string and returns nothing, so the outcome is not
        /// visible to the caller through this call.
        /// </summary>
        [DllImport("pSyncLib.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern void psynclib_run_new_version([MarshalAs(UnmanagedType.LPStr)] string currentversion);

        /// <summary>
        /// fs_start and fs_isstarted return ints, so the caller can test both the start result and
        /// the running state. fs_stop returns nothing.
        /// </summary>
        [DllImport("pSyncLib.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern int psynclib_fs_start();

        [DllImport("pSyncLib.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern int psynclib_fs_isstarted();

        [DllImport("pSyncLib.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern void psynclib_fs_stop();

        /// <summary>
        /// Only status is paired with a length. downloadstr and uploadstr get no size argument, so
        /// the capacity the caller gives them is the only room they have.
        /// </summary>
        [DllImport("pSyncLib.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern void psynclib_get_status([MarshalAs(UnmanagedType.LPStr)] StringBuilder status, uint len, [MarshalAs(UnmanagedType.LPStr)] StringBuilder downloadstr, [MarshalAs(UnmanagedType.LPStr)] StringBuilder uploadstr);

        /// <summary>
        /// The return is a single char. With no CharSet set on this import, the default ANSI
        /// marshaling applies and one native byte becomes the managed char.
        /// </summary>
        [DllImport("pSyncLib.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern char psynclib_get_mount_point();

        /// <summary>
        /// Returns a uint code with no message text.
        /// </summary>
        [DllImport("pSyncLib.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern uint psynclib_get_last_error();

        /// <summary>
        /// None of the four builders has a length argument, so each one's capacity bounds what the
        /// native code can write into it.
        /// </summary>
        [DllImport("pSyncLib.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern int psynclib_get_userinfo([MarshalAs(UnmanagedType.LPStr)] StringBuilder email, [MarshalAs(UnmanagedType.LPStr)] StringBuilder currency, [MarshalAs(UnmanagedType.LPStr)] StringBuilder language,[MarshalAs(UnmanagedType.LPStr)]StringBuilder userinfo);

        /// <summary>
        /// The paths go in as byte[] with no encoding step. The array is pinned and the native code
        /// receives a pointer to its first byte. Nothing is appended, so if the native side reads
        /// them as C strings, the array itself has to end with a zero byte.
        /// </summary>
        [DllImport("pSyncLib.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern uint psynclib_add_sync_name(byte[] localPath, byte[] remotePath, uint type);

        /// <summary>
        /// Same parameter shape as psynclib_add_sync_name, again with both paths passed as raw
        /// bytes.
        /// </summary>
        [DllImport("pSyncLib.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern uint psynclib_add_sync_name_delayed(byte[] localpath, byte[] remotePath, uint type);

        /// <summary>
        /// The count is a uint and psynclib_get_sync_folder takes a uint index, so a loop from 0 to
        /// count - 1 needs no conversion.
        /// </summary>
        [DllImport("pSyncLib.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern uint psynclib_get_sync_list_count();

        /// <summary>
        /// local and remote are pinned while native code writes into them, and len is the size
        /// given for both, so each array must be at least len bytes long. type, id, localLen and
        /// remoteLen are written back as separate out values.
        /// </summary>
        [DllImport("pSyncLib.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern int psynclib_get_sync_folder(uint index, byte[] local, byte[] remote, uint len, out int type, out uint id, out int localLen, out int remoteLen);

        /// <summary>
        /// The count comes back as a ulong, but psynclib_get_sync_suggestion takes an int index, so
        /// a loop over the count has to narrow each index to int.
        /// </summary>
        [DllImport("pSyncLib.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern ulong psynclib_get_sync_suggestions_count();

        /// <summary>
        /// path is a byte buffer bounded by pathLen, and description is a StringBuilder bounded by
        /// desc_len. The two lengths are independent.
        /// </summary>
        [DllImport("pSyncLib.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern int psynclib_get_sync_suggestion(int index, byte[] path, int pathLen, [MarshalAs(UnmanagedType.LPStr)] StringBuilder description, int desc_len);

        /// <summary>
        /// Both ids are uint, the same type psynclib_get_sync_folder returns through its out id.
        /// </summary>
        [DllImport("pSyncLib.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern int psynclib_change_synctype(uint syncId, uint syncType);

        [DllImport("pSyncLib.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern int psynclib_delete_sync(uint syncId);

        /// <summary>
        /// Unlike the sync list, both the backup count and the backup index are ulong.
        /// </summary>
        [DllImport("pSyncLib.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern ulong psynclib_get_backups_count();

        /// <summary>
        /// Four byte buffers share one len, so every array must hold at least len bytes. The seven
        /// out values, including the four separate lengths, are written by the native code. The
        /// return is void, so no status comes back.
        /// </summary>
        [DllImport("pSyncLib.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern void psynclib_get_backup_folder(ulong index, byte[] local, byte[] remote, byte[] localname, byte[] remotename, uint len, out int type, out uint id, out ulong folderId, out int localFolderPath_len, out int remoteFolderPath_len, out int localFolderName_len, out int remoteFolderName_len);

        /// <summary>
        /// root and name are pinned byte buffers. Here len comes last, after both out lengths,
        /// which is a different order from the other byte-buffer imports.
        /// </summary>
        [DllImport("pSyncLib.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern void psynclib_get_computer_name(byte[] root, out int rootLen, byte[] name, out int nameLen, uint len);

        /// <summary>
        /// err has no length argument, so its capacity is the only bound on the error text written
        /// back.
        /// </summary>
        [DllImport("pSyncLib.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern int psynclib_create_backup(byte[] localpath, [MarshalAs(UnmanagedType.LPStr)] StringBuilder err);

        /// <summary>
        /// Same error-buffer shape as psynclib_create_backup, but the backup is identified by a
        /// uint id.
        /// </summary>
        [DllImport("pSyncLib.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern int psynclib_delete_backup(uint backupId, [MarshalAs(UnmanagedType.LPStr)] StringBuilder err);

        [DllImport("pSyncLib.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern void psynclib_network_exception();

        /// <summary>
        /// The result is a uint, while psynclib_get_remote_folder_elem takes a ulong index, so a
        /// uint count widens to the index type without loss.
        /// </summary>
        [DllImport("pSyncLib.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern uint psynclib_list_remote_folder(byte[] remotePath, ulong folderId);

        /// <summary>
        /// name is bounded by len. type, folderId and nameLen come back as out values.
        /// </summary>
        [DllImport("pSyncLib.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern int psynclib_get_remote_folder_elem(ulong index, byte[] name, int len, out int type, out ulong folderId, out int nameLen);

        /// <summary>
        /// The path goes in as raw bytes, and the error comes back through err, bounded by err_len.
        /// </summary>
        [DllImport("pSyncLib.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern int psynclib_create_remote_folder_by_path(byte[] path, [MarshalAs(UnmanagedType.LPStr)] StringBuilder err, int err_len);

        [DllImport("pSyncLib.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern int psynclib_create_remote_folder_by_id(ulong parentfolderid, byte[] name, [MarshalAs(UnmanagedType.LPStr)] StringBuilder err, int err_len);

        /// <summary>
        /// Same as the plain by-id call, plus an out newFolderId written by the native code.
        /// </summary>
        [DllImport("pSyncLib.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern int psynclib_create_remote_crypto_folder_by_id(ulong parentfolderid, byte[] name, [MarshalAs(UnmanagedType.LPStr)] StringBuilder err, int err_len, out ulong newFolderId);

        /// <summary>
        /// Both this import and the next bind to the same exported name, because the DllImport
        /// entry point defaults to the method name. The two signatures differ only in how many
        /// byte[] arguments are pushed. CharSet.Ansi has no string parameters to affect here.
        /// </summary>
        [DllImport("pSyncLib.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        private static extern ulong psynclib_get_remote_folder_id(byte[] parentPath, byte[] folderName);

        [DllImport("pSyncLib.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern ulong psynclib_get_remote_folder_id(byte[] path);

        /// <summary>
        /// The call both returns a ulong and fills path, bounded by pathLen.
        /// </summary>
        [DllImport("pSyncLib.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern ulong psynclib_get_remote_folder_id_by_fileId(ulong folderId, [MarshalAs(UnmanagedType.LPStr)] StringBuilder path, int pathLen);

        [DllImport("pSyncLib.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern int psynclib_get_remote_folder_isencrypted(byte[] folderPath);

        /// <summary>
        /// folder receives text bounded by folder_len, and the int result is the status.
        /// </summary>
        [DllImport("pSyncLib.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern int psynclib_get_path_by_folderid(ulong folderid, [MarshalAs(UnmanagedType.LPStr)] StringBuilder folder, int folder_len);

        [DllImport("pSyncLib.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern ulong psynclib_get_remote_path_isfolder(byte[] path);

        /// <summary>
        /// path has no MarshalAs, but a string parameter on a DllImport defaults to an ANSI C
        /// string, so it crosses the same way as the explicit LPStr strings.
        /// </summary>
        [DllImport("pSyncLib.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern ulong psynclib_get_folderid_by_path_or_create(string path);

        [DllImport("pSyncLib.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern ulong psynclib_get_folderid_by_path(byte[] path);

        /// <summary>
        /// Returns a ulong and also writes fileId through an out parameter, so the caller gets two
        /// separate values from one call.
        /// </summary>
        [DllImport("pSyncLib.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern ulong psynclib_get_fileid_by_path(byte[] path, out ulong fileId);

        /// <summary>
        /// text is a byte buffer with its length returned through textLen, while thumb and
        /// actionData are StringBuilders with their own sizes. mtime, actionid, isnew and iconid
        /// are written back as out values; the three byte outs are single unsigned bytes.
        /// </summary>
        [DllImport("pSyncLib.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern uint psynclib_get_notification_by_index(uint index, byte[] text, out int textLen, [MarshalAs(UnmanagedType.LPStr)] StringBuilder thumb, int thumbLen, [MarshalAs(UnmanagedType.LPStr)] StringBuilder actionData, int actionDataLen, out ulong mtime, out byte actionid, out byte isnew, out byte iconid);

        /// <summary>
        /// Returns one uint and writes a second count into newCnt, so a single call yields two
        /// numbers.
        /// </summary>
        [DllImport("pSyncLib.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern uint psynclib_get_notificationcnt(out int newCnt);

        [DllImport("pSyncLib.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern int psynclib_mark_notificaitons_read(uint notificationId);

        /// <summary>
        /// incoming is an int flag, and the same flag is passed to psynclib_get_share or
        /// psynclib_get_sharerequests when reading entries.
        /// </summary>
        [DllImport("pSyncLib.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern ulong psynclib_list_shares_cnt(int incoming);

        [DllImport("pSyncLib.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern ulong psynclib_list_sharerequests(int incoming);

        /// <summary>
        /// stringLen is the only size given for fromemail, toemail and shareName, so both builders'
        /// capacities and the byte array's length must each be at least stringLen. ShareNameLen,
        /// flags, isTeam and the ids come back as out values.
        /// </summary>
        [DllImport("pSyncLib.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern int psynclib_get_share(int incoming, ulong index, out ulong shareId, out ulong folderId, out ulong created, out ulong userId, [MarshalAs(UnmanagedType.LPStr)] StringBuilder fromemail, [MarshalAs(UnmanagedType.LPStr)] StringBuilder toemail, byte[] shareName, int stringLen, out uint flags, out uint isTeam, out int ShareNameLen);

        /// <summary>
        /// Same shape as psynclib_get_share, with a single email buffer. email and shareName share
        /// stringLen.
        /// </summary>
        [DllImport("pSyncLib.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern int psynclib_get_sharerequests(int incoming, ulong index, out ulong shareId, out ulong folderId, out ulong created, out ulong userId, [MarshalAs(UnmanagedType.LPStr)] StringBuilder email, byte[] shareName, int stringLen, out uint flags, out int shareNameLen);

        /// <summary>
        /// mail is ANSI text, while name and message are raw byte arrays, so names and messages
        /// keep whatever encoding the caller chose.
        /// </summary>
        [DllImport("pSyncLib.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern int psynclib_share_folder(ulong folderid, byte[] name, [MarshalAs(UnmanagedType.LPStr)] string mail, byte[] message, uint permissions, [MarshalAs(UnmanagedType.LPStr)] StringBuilder err, int err_len);

        /// <summary>
        /// Same layout as psynclib_share_folder, with a numeric team id in place of an email.
        /// </summary>
        [DllImport("pSyncLib.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern int psynclib_teamshare(ulong folderid, byte[] name, ulong teamid, byte[] message, uint permissions, [MarshalAs(UnmanagedType.LPStr)] StringBuilder err, int err_len);

        [DllImport("pSyncLib.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern int psynclib_cancel_share_request(ulong requestid, [MarshalAs(UnmanagedType.LPStr)] StringBuilder err, int err_len);

        [DllImport("pSyncLib.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern int psynclib_decline_share_request(ulong requestid, [MarshalAs(UnmanagedType.LPStr)] StringBuilder err, int err_len);

        /// <summary>
        /// name is a byte array, so the accepted share's folder name goes in with the caller's
        /// encoding.
        /// </summary>
        [DllImport("pSyncLib.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern int psynclib_accept_share_request(ulong requestid, ulong tofolderid, byte[] name, [MarshalAs(UnmanagedType.LPStr)] StringBuilder err, int err_len);

        [DllImport("pSyncLib.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern int psynclib_remove_share(ulong shareid, [MarshalAs(UnmanagedType.LPStr)] StringBuilder err, int err_len);

        [DllImport("pSyncLib.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern int psynclib_account_stopshare(ulong shareid, [MarshalAs(UnmanagedType.LPStr)] StringBuilder err, int err_len);

        /// <summary>
        /// permissions is a uint passed unchanged to the native code, just as in the share calls.
        /// </summary>
        [DllImport("pSyncLib.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern int psynclib_modify_share(ulong shareid, uint permissions, [MarshalAs(UnmanagedType.LPStr)] StringBuilder err, int err_len);

        /// <summary>
        /// shareName and message get out lengths but no input sizes. share is the only buffer with
        /// a size (share_len).
        /// </summary>
        [DllImport("pSyncLib.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern void psynclib_get_share_event(ulong shareid, byte[] shareName, out int shareNameLen, byte[] message, out int messageLen, [MarshalAs(UnmanagedType.LPStr)] StringBuilder share, int share_len);

        /// <summary>
        /// temppass comes before hint here, but after it in psynclib_crypto_account_teamshare. Both
        /// are byte[], so the compiler cannot catch a swap between the two calls.
        /// </summary>
        [DllImport("pSyncLib.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern int psynclib_crypto_share_folder(byte[] shareName, byte[] message, [MarshalAs(UnmanagedType.LPStr)] string toEmail, byte[] temppass, byte[] hint, ulong folderId, uint permissions, [MarshalAs(UnmanagedType.LPStr)] StringBuilder err, int len);

        [DllImport("pSyncLib.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern int psynclib_crypto_account_teamshare(byte[] shareName, byte[] message, byte[] hint, byte[] temppass, ulong folderId, ulong teamId, uint permissions, [MarshalAs(UnmanagedType.LPStr)] StringBuilder err, int len);

        /// <summary>
        /// Returns the folder id and writes flags and permissions through out parameters.
        /// </summary>
        [DllImport("pSyncLib.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern ulong psynclib_get_fsfolderid_by_path(byte[] path, out uint flags, out uint permissions);

        [DllImport("pSyncLib.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern uint psynclib_fsfolderflags_by_id(ulong folderId, out uint permissions);

        [DllImport("pSyncLib.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern ulong psynclib_crypto_priv_key_flags();

        [DllImport("pSyncLib.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern int psynclib_crypto_crypto_send_change_user_private();

        /// <summary>
        /// oldpass, newpass and code are ANSI strings, while hint is a byte array, so the hint
        /// alone keeps the caller's encoding.
        /// </summary>
        [DllImport("pSyncLib.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern int psynclib_crypto_change_crypto_pass([MarshalAs(UnmanagedType.LPStr)] string oldpass, [MarshalAs(UnmanagedType.LPStr)] string newpass, byte[] hint, [MarshalAs(UnmanagedType.LPStr)] string code);

        /// <summary>
        /// Same as psynclib_crypto_change_crypto_pass without the old password.
        /// </summary>
        [DllImport("pSyncLib.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern int psynclib_crypto_change_crypto_pass_unlocked([MarshalAs(UnmanagedType.LPStr)] string newpass, byte[] hint, [MarshalAs(UnmanagedType.LPStr)] string code);

        [DllImport("pSyncLib.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern int psynclib_has_crypto_folders();

        /// <summary>
        /// Returns a long. code and error share sbLen, so both capacities must be at least sbLen.
        /// </summary>
        [DllImport("pSyncLib.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern long psynclib_public_link(byte[] path, [MarshalAs(UnmanagedType.LPStr)] StringBuilder code, [MarshalAs(UnmanagedType.LPStr)] StringBuilder error, int sbLen);

        /// <summary>
        /// canupload is an int flag. mail is ANSI text and err is bounded by sbLen.
        /// </summary>
        [DllImport("pSyncLib.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern long psynclib_updown_public_link(int canupload, ulong folederId, [MarshalAs(UnmanagedType.LPStr)] string mail, [MarshalAs(UnmanagedType.LPStr)] StringBuilder err, int sbLen);

        /// <summary>
        /// Both ulong arrays are marked LPArray and are pinned and passed as pointers to their
        /// first element. A C pointer carries no length, so foldersCount and filesCount tell the
        /// native side how many ids to read. For example, two folders and no files means
        /// folders.Length is 2 and foldersCount is 2, and filesCount is 0.
        /// </summary>
        [DllImport("pSyncLib.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern long psynclib_tree_public_link(byte[] linkName, byte[] root, [MarshalAs(UnmanagedType.LPArray)] ulong[] folders, int foldersCount, [MarshalAs(UnmanagedType.LPArray)] ulong[] files, int filesCount, [MarshalAs(UnmanagedType.LPStr)]StringBuilder code, [MarshalAs(UnmanagedType.LPStr)] StringBuilder error, int sbLen);

        /// <summary>
        /// The error buffer is bounded by sbLen. The uint count pairs with the uint index of
        /// psynclib_get_link.
        /// </summary>
        [DllImport("pSyncLib.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern uint psynclib_get_list_links_cnt([MarshalAs(UnmanagedType.LPStr)] StringBuilder error, int sbLen);

        /// <summary>
        /// linkInfo and code share sbLen. comment and name are byte buffers whose written lengths
        /// come back through commentLen and nameLen, and icon is a single out byte.
        /// </summary>
        [DllImport("pSyncLib.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern ulong psynclib_get_link(uint index, [MarshalAs(UnmanagedType.LPStr)] StringBuilder linkInfo, [MarshalAs(UnmanagedType.LPStr)] StringBuilder code, byte[] comment, out int commentLen, byte[] name, out int nameLen, int sbLen, out byte icon);

        /// <summary>
        /// Takes a signed long id here, while the upload, file and folder delete variants take
        /// ulong ids.
        /// </summary>
        [DllImport("pSyncLib.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern int psynclib_delete_link(long linkId, [MarshalAs(UnmanagedType.LPStr)] StringBuilder error, int sbLen);

        [DllImport("pSyncLib.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern int psynclib_delete_upload_link(ulong linkId, [MarshalAs(UnmanagedType.LPStr)] StringBuilder error, int sbLen);

        [DllImport("pSyncLib.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern int psynclib_delete_file_link(ulong fileId, [MarshalAs(UnmanagedType.LPStr)] StringBuilder error, int sbLen);

        [DllImport("pSyncLib.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern int psynclib_delete_folder_link(ulong folderId, [MarshalAs(UnmanagedType.LPStr)] StringBuilder error, int sbLen);

        /// <summary>
        /// path and comment go in as raw bytes. link and err receive text, and only err has a
        /// stated length.
        /// </summary>
        [DllImport("pSyncLib.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern long psynclib_upload_link(byte[] path, byte[] comment, [MarshalAs(UnmanagedType.LPStr)] StringBuilder link, [MarshalAs(UnmanagedType.LPStr)] StringBuilder err, int err_len);

        /// <summary>
        /// link goes in as ANSI text. The uint result pairs with the uint index of
        /// psynclib_get_link_content_by_index.
        /// </summary>
        [DllImport("pSyncLib.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern uint psynclib_get_link_contents([MarshalAs(UnmanagedType.LPStr)] string link, [MarshalAs(UnmanagedType.LPStr)] StringBuilder err, int err_len);

        /// <summary>
        /// name is bounded by nameLen and its written size comes back in nameSize. args has no
        /// length, so its capacity is its only bound.
        /// </summary>
        [DllImport("pSyncLib.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern ulong psynclib_get_link_content_by_index(uint index, byte[] name, int nameLen, [MarshalAs(UnmanagedType.LPStr)] StringBuilder args, out int nameSize);

        /// <summary>
        /// hasDelay is an int flag passed next to the delay value. link and err share len.
        /// </summary>
        [DllImport("pSyncLib.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern ulong psynclib_screenshot_public_link(int hasDelay, long delay, [MarshalAs(UnmanagedType.LPStr)] string path, [MarshalAs(UnmanagedType.LPStr)] StringBuilder link, [MarshalAs(UnmanagedType.LPStr)] StringBuilder err, int len);

        [DllImport("pSyncLib.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern void psynclib_cache_links_all();

        [DllImport("pSyncLib.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern int psynclib_change_link_expire(ulong linkid, ulong expire, [MarshalAs(UnmanagedType.LPStr)] StringBuilder err, int err_len);

        /// <summary>
        /// The password goes in as raw bytes, unlike most text here, which is ANSI.
        /// </summary>
        [DllImport("pSyncLib.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern int psynclib_change_link_password(ulong linkid, byte[] password, [MarshalAs(UnmanagedType.LPStr)] StringBuilder err, int err_len);

        /// <summary>
        /// Both enable flags are ints passed as given.
        /// </summary>
        [DllImport("pSyncLib.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern int psynclib_change_link_enable_upload(ulong linkid, int enableforeveryone, int enableforchosenusers, [MarshalAs(UnmanagedType.LPStr)] StringBuilder err, int err_len);

        /// <summary>
        /// code and link are StringBuilders, and name and description are byte arrays. All four
        /// share len, and the written sizes of the byte arrays come back through nameLen and
        /// descriptionLen.
        /// </summary>
        [DllImport("pSyncLib.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern int psynclib_get_bookmark(uint index, [MarshalAs(UnmanagedType.LPStr)] StringBuilder code, [MarshalAs(UnmanagedType.LPStr)] StringBuilder link, byte[] name, byte[] description, int len, out ulong cdate, out int nameLen, out int descriptionLen);

        [DllImport("pSyncLib.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern uint psynclib_get_bookmarks();

        /// <summary>
        /// locationid is an int here but a uint in psynclib_register and psynclib_set_apiserver.
        /// </summary>
        [DllImport("pSyncLib.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern int psynclib_remove_bookmark([MarshalAs(UnmanagedType.LPStr)] string code, int locationid, [MarshalAs(UnmanagedType.LPStr)] StringBuilder err, int len);

        [DllImport("pSyncLib.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern int psynclib_link_add_access(ulong linkid, [MarshalAs(UnmanagedType.LPStr)] string mail, [MarshalAs(UnmanagedType.LPStr)] StringBuilder err, int len);

        [DllImport("pSyncLib.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern int psynclib_link_remove_access(ulong linkid, ulong recieverId, [MarshalAs(UnmanagedType.LPStr)] StringBuilder err, int len);

        /// <summary>
        /// Returns a uint count that pairs with the uint index of psynclib_get_email_with_access.
        /// </summary>
        [DllImport("pSyncLib.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern uint psynclib_list_email_with_access(ulong linkId);

        [DllImport("pSyncLib.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern ulong psynclib_get_email_with_access(uint index, [MarshalAs(UnmanagedType.LPStr)] StringBuilder mail, int len);

        /// <summary>
        /// code is ANSI, while name and description are raw bytes.
        /// </summary>
        [DllImport("pSyncLib.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern int psynclib_change_bookmark([MarshalAs(UnmanagedType.LPStr)] string code, int locationid, byte[] name, byte[] description, [MarshalAs(UnmanagedType.LPStr)] StringBuilder err, int len);

        /// <summary>
        /// password and hint go in as raw byte arrays.
        /// </summary>
        [DllImport("pSyncLib.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern int psynclib_crypto_setup(byte[] password, byte[] hint);

        [DllImport("pSyncLib.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern int psynclib_crypto_start(byte[] password);

        [DllImport("pSyncLib.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern int psynclib_password_quality([MarshalAs(UnmanagedType.LPStr)] string password);

        /// <summary>
        /// Takes the password as bytes, while psynclib_password_quality takes it as an ANSI string,
        /// so the two can see different input for text outside the ANSI code page.
        /// </summary>
        [DllImport("pSyncLib.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern int psynclib_password_quality10000(byte[] password);

        [DllImport("pSyncLib.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern int psynclib_crypto_stop();

        [DllImport("pSyncLib.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern int psynclib_crypto_isstarted();

        [DllImport("pSyncLib.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern int psynclib_crypto_mkdir(ulong folderid, byte[] name, [MarshalAs(UnmanagedType.LPStr)] StringBuilder err, int err_len, out ulong cid);

        /// <summary>
        /// hint is bounded by hint_len, and len returns the number of bytes written.
        /// </summary>
        [DllImport("pSyncLib.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern int psynclib_crypto_get_hint(byte[] hint, int hint_len, out int len);

        [DllImport("pSyncLib.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern int psynclib_crypto_hassubscription();

        [DllImport("pSyncLib.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern int psynclib_crypto_isexpired();

        [DllImport("pSyncLib.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern int psynclib_crypto_reset();

        [DllImport("pSyncLib.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern ulong psynclib_crypto_expires();

        [DllImport("pSyncLib.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern int psynclib_crypto_issetup();

        [DllImport("pSyncLib.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern ulong psynclib_crypto_folderid();

        /// <summary>
        /// cr has no length argument, so its capacity bounds the written text.
        /// </summary>
        [DllImport("pSyncLib.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern int psynclib_get_crypto_price([MarshalAs(UnmanagedType.LPStr)] StringBuilder cr);

        /// <summary>
        /// Each setting type has a get/set pair keyed by an ANSI name. The setters of this
        /// *_setting family return an int status, while the *_value setters below return nothing.
        /// </summary>
        [DllImport("pSyncLib.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern int psynclib_get_bool_setting([MarshalAs(UnmanagedType.LPStr)] string name);

        [DllImport("pSyncLib.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern int psynclib_set_bool_setting([MarshalAs(UnmanagedType.LPStr)] string name, int value);

        /// <summary>
        /// Signed settings use long and unsigned ones use ulong, both 64-bit. A value outside the
        /// other type's range changes meaning if it is moved between the two.
        /// </summary>
        [DllImport("pSyncLib.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern long psynclib_get_int_setting([MarshalAs(UnmanagedType.LPStr)] string name);

        [DllImport("pSyncLib.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern int psynclib_set_int_setting([MarshalAs(UnmanagedType.LPStr)] string name, long value);

        [DllImport("pSyncLib.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern ulong psynclib_get_uint_setting([MarshalAs(UnmanagedType.LPStr)] string name);

        [DllImport("pSyncLib.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern int psynclib_set_uint_setting([MarshalAs(UnmanagedType.LPStr)] string name, ulong value);

        /// <summary>
        /// value is a byte buffer bounded by len, and valLen reports how many bytes were written.
        /// </summary>
        [DllImport("pSyncLib.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern int psynclib_get_string_setting([MarshalAs(UnmanagedType.LPStr)] string name, byte[] value, int len, out int valLen);

        /// <summary>
        /// The value goes in as raw bytes, so the caller picks the encoding and includes any
        /// terminator the native side needs.
        /// </summary>
        [DllImport("pSyncLib.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern int psynclib_set_string_setting([MarshalAs(UnmanagedType.LPStr)] string name, byte[] value);

        [DllImport("pSyncLib.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern void psynclib_setting_reset([MarshalAs(UnmanagedType.LPStr)] string name);

        /// <summary>
        /// Unlike psynclib_get_string_setting, this returns no written length, so only len bounds
        /// value.
        /// </summary>
        [DllImport("pSyncLib.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern void psynclib_get_string_value([MarshalAs(UnmanagedType.LPStr)] string name, byte[] value, int len);

        /// <summary>
        /// value has no MarshalAs but still defaults to an ANSI C string, while the matching getter
        /// returns bytes.
        /// </summary>
        [DllImport("pSyncLib.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern void psynclib_set_string_value([MarshalAs(UnmanagedType.LPStr)] string name, string value);

        [DllImport("pSyncLib.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern ulong psynclib_get_uint_value([MarshalAs(UnmanagedType.LPStr)] string name);

        [DllImport("pSyncLib.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern void psynclib_set_uint_value([MarshalAs(UnmanagedType.LPStr)] string name, ulong value);

        [DllImport("pSyncLib.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern long psynclib_get_int_value([MarshalAs(UnmanagedType.LPStr)] string name);

        [DllImport("pSyncLib.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern void psynclib_set_int_value([MarshalAs(UnmanagedType.LPStr)] string name, long value);

        [DllImport("pSyncLib.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern int psynclib_get_bool_value([MarshalAs(UnmanagedType.LPStr)] string name);

        [DllImport("pSyncLib.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern void psynclib_set_bool_value([MarshalAs(UnmanagedType.LPStr)] string name, int value);

        /// <summary>
        /// Each status call takes an ANSI path and returns a uint code.
        /// </summary>
        [DllImport("pSyncLib.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern uint psynclib_filesystem_status([MarshalAs(UnmanagedType.LPStr)] string path);

        [DllImport("pSyncLib.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern uint psynclib_status_file([MarshalAs(UnmanagedType.LPStr)] string path);

        [DllImport("pSyncLib.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern uint psynclib_status_folder([MarshalAs(UnmanagedType.LPStr)] string path);

        /// <summary>
        /// list_contacts and list_myteams each return a uint count that pairs with the uint index
        /// of the matching get call.
        /// </summary>
        [DllImport("pSyncLib.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern uint psynclib_list_contacts();

        /// <summary>
        /// mail and name share strLen. type comes back as an out int.
        /// </summary>
        [DllImport("pSyncLib.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern ulong psynclib_get_contact(uint index, [MarshalAs(UnmanagedType.LPStr)] StringBuilder mail, [MarshalAs(UnmanagedType.LPStr)] StringBuilder name, int strLen, out int type);

        [DllImport("pSyncLib.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern uint psynclib_list_myteams();

        [DllImport("pSyncLib.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern ulong psynclib_get_myteams(uint index, [MarshalAs(UnmanagedType.LPStr)] StringBuilder mail, [MarshalAs(UnmanagedType.LPStr)] StringBuilder name, int strLen);

        [DllImport("pSyncLib.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern void psynclib_start_overlays();

        [DllImport("pSyncLib.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern void psynclib_stop_overlays();

        [DllImport("pSyncLib.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern int psynclib_overlays_running();

        /// <summary>
        /// The remote filename and local path go in as ANSI text, and fileid is written back as an
        /// out ulong.
        /// </summary>
        [DllImport("pSyncLib.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern int psynclib_upload_file(ulong folderid, [MarshalAs(UnmanagedType.LPStr)] string remote_filename, [MarshalAs(UnmanagedType.LPStr)] string local_path, out ulong fileid);

        /// <summary>
        /// Same as psynclib_upload_file, but the target folder is given as an ANSI path instead of
        /// an id.
        /// </summary>
        [DllImport("pSyncLib.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern int psynclib_upload_file_as([MarshalAs(UnmanagedType.LPStr)] string remote_path, [MarshalAs(UnmanagedType.LPStr)] string remote_filename, [MarshalAs(UnmanagedType.LPStr)] string local_path, out ulong fileid);

        [DllImport("pSyncLib.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern void psynclib_update_cryptostatus();

        [DllImport("pSyncLib.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern ulong psynclib_check_and_create_folder([MarshalAs(UnmanagedType.LPStr)] string remote_path);

        [DllImport("pSyncLib.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern void psynclib_fs_clean_read_cache();

        /// <summary>
        /// path goes in as ANSI text and the int result is the status.
        /// </summary>
        [DllImport("pSyncLib.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern int psynclib_fs_move_cache([MarshalAs(UnmanagedType.LPStr)] string path);

        [DllImport("pSyncLib.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern void psynclib_set_os_name([MarshalAs(UnmanagedType.LPStr)] string name);

        /// <summary>
        /// The callback is marshaled as a FunctionPtr like the one in psynclib_init, so the
        /// delegate instance passed here has to stay referenced from managed code while native code
        /// can still call it. url is bounded by len.
        /// </summary>
        [DllImport("pSyncLib.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern void psynclib_fb_authorize([MarshalAs(UnmanagedType.FunctionPtr)] FBCB ptr, [MarshalAs(UnmanagedType.LPStr)] StringBuilder url, int len);

        /// <summary>
        /// email, token and binapi are ANSI strings. err is bounded by len, and locationid is an
        /// int.
        /// </summary>
        [DllImport("pSyncLib.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern int psynclib_fb_login_register([MarshalAs(UnmanagedType.LPStr)] string email, [MarshalAs(UnmanagedType.LPStr)] string token, int terms, [MarshalAs(UnmanagedType.LPStr)] StringBuilder err, int len, [MarshalAs(UnmanagedType.LPStr)] string binapi, int locationid);

        [DllImport("pSyncLib.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern int psynclib_fb_login([MarshalAs(UnmanagedType.LPStr)] string token, [MarshalAs(UnmanagedType.LPStr)] StringBuilder err, int len);

        /// <summary>
        /// The output text is bounded by len, and the int result is the status.
        /// </summary>
        [DllImport("pSyncLib.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern int psynclib_fb_get_client_id([MarshalAs(UnmanagedType.LPStr)] StringBuilder cid, int len);

        [DllImport("pSyncLib.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern int psynclib_fb_get_request_id([MarshalAs(UnmanagedType.LPStr)] StringBuilder rid, int len);

        /// <summary>
        /// Same shape as psynclib_fb_authorize, including the callback lifetime rule and the url
        /// buffer bound by len.
        /// </summary>
        [DllImport("pSyncLib.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern void psynclib_ap_authorize([MarshalAs(UnmanagedType.FunctionPtr)] FBCB ptr, [MarshalAs(UnmanagedType.LPStr)] StringBuilder url, int len);

        [DllImport("pSyncLib.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern int psynclib_ap_login_register([MarshalAs(UnmanagedType.LPStr)] string email, [MarshalAs(UnmanagedType.LPStr)] string token, int terms, [MarshalAs(UnmanagedType.LPStr)] StringBuilder err, int len, [MarshalAs(UnmanagedType.LPStr)] string binapi, int locationid);

        [DllImport("pSyncLib.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern int psynclib_ap_login([MarshalAs(UnmanagedType.LPStr)] string token, [MarshalAs(UnmanagedType.LPStr)] StringBuilder err, int len);

        /// <summary>
        /// Same shape again, so the same delegate-lifetime rule applies.
        /// </summary>
        [DllImport("pSyncLib.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern void psynclib_gl_authorize([MarshalAs(UnmanagedType.FunctionPtr)] FBCB ptr, [MarshalAs(UnmanagedType.LPStr)] StringBuilder url, int len);

        [DllImport("pSyncLib.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern int psynclib_gl_login_register([MarshalAs(UnmanagedType.LPStr)] string email, [MarshalAs(UnmanagedType.LPStr)] string token, int terms, [MarshalAs(UnmanagedType.LPStr)] StringBuilder err, int len, [MarshalAs(UnmanagedType.LPStr)] string binapi, int locationid);

        [DllImport("pSyncLib.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern int psynclib_gl_login([MarshalAs(UnmanagedType.LPStr)] string token, [MarshalAs(UnmanagedType.LPStr)] StringBuilder err, int len);

        /// <summary>
        /// len comes first and bounds all four StringBuilders. size, type and devent are written
        /// back as out ints.
        /// </summary>
        [DllImport("pSyncLib.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern void psynclib_get_device_status(uint len, out int size, out int type, out int devent, [MarshalAs(UnmanagedType.LPStr)] StringBuilder filesystem_path, [MarshalAs(UnmanagedType.LPStr)] StringBuilder device_id, [MarshalAs(UnmanagedType.LPStr)] StringBuilder vendor, [MarshalAs(UnmanagedType.LPStr)] StringBuilder product);

        /// <summary>
        /// Both StringBuilders are marshaled in and out, so their current text reaches native code
        /// and any text it writes comes back. Neither has a length argument.
        /// </summary>
        [DllImport("pSyncLib.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern int psynclib_tfa_send_sms([MarshalAs(UnmanagedType.LPStr)] StringBuilder countryCode, [MarshalAs(UnmanagedType.LPStr)] StringBuilder phone);

        /// <summary>
        /// trusted and isRecovery are int flags.
        /// </summary>
        [DllImport("pSyncLib.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern void psynclib_tfa_set_code([MarshalAs(UnmanagedType.LPStr)] string code, int trusted, int isRecovery);

        /// <summary>
        /// cnt is an out uint written by the native code.
        /// </summary>
        [DllImport("pSyncLib.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern int psynclib_tfa_send_nofification(out uint cnt);

        /// <summary>
        /// name has no length argument, so its capacity is its only bound.
        /// </summary>
        [DllImport("pSyncLib.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern uint psynclib_get_tfa_device_by_index(uint index, [MarshalAs(UnmanagedType.LPStr)] StringBuilder name);

        [DllImport("pSyncLib.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern int psynclib_tfa_has_devices();

        [DllImport("pSyncLib.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern int psynclib_tfa_type();

        /// <summary>
        /// url has no length argument. width and height come back as out ulong values.
        /// </summary>
        [DllImport("pSyncLib.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern int psynclib_get_promo([MarshalAs(UnmanagedType.LPStr)] StringBuilder url, out ulong width, out ulong height);

        [DllImport("pSyncLib.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern void psynclib_set_apiserver([MarshalAs(UnmanagedType.LPStr)] string binapi, uint locationid);

        /// <summary>
        /// The uint count pairs with the uint index of psynclib_get_apiservers_by_id.
        /// </summary>
        [DllImport("pSyncLib.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern uint psynclib_get_apiservers([MarshalAs(UnmanagedType.LPStr)] StringBuilder err, int len);

        /// <summary>
        /// binapi, api and label share len, and locationid comes back as an out uint.
        /// </summary>
        [DllImport("pSyncLib.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern int psynclib_get_apiservers_by_id(uint index, [MarshalAs(UnmanagedType.LPStr)] StringBuilder binapi, [MarshalAs(UnmanagedType.LPStr)] StringBuilder api, [MarshalAs(UnmanagedType.LPStr)] StringBuilder label, out uint locationid, int len);

        [DllImport("pSyncLib.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern void psynclib_set_status(int statusid, int status);

        [DllImport("pSyncLib.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern ulong psynclib_get_LibsErrorCnt();

        /// <summary>
        /// path and fileName get out lengths but no input size, so the arrays the caller allocates
        /// are the only room available. error and type come back as out ints.
        /// </summary>
        [DllImport("pSyncLib.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern void psynclib_get_LibError(ulong index, byte[] path, byte[] fileName, out int pathLen, out int fileNameLen, out int error, out int type);

        /// <summary>
        /// ip has no length argument, so its capacity bounds the written text.
        /// </summary>
        [DllImport("pSyncLib.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern void psynclib_get_server_ip([MarshalAs(UnmanagedType.LPStr)] StringBuilder ip);

        #region NEW_020703_4.1.4

        [DllImport("pSyncLib.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern void psynclib_clean_stuck_list();

        /// <summary>
        /// device and appname each have an explicit len.
        /// </summary>
        [DllImport("pSyncLib.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern void psynclib_get_device_string([MarshalAs(UnmanagedType.LPStr)] StringBuilder device, int len);

        [DllImport("pSyncLib.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern void psynclib_get_appname([MarshalAs(UnmanagedType.LPStr)] StringBuilder appname, int len);

        [DllImport("pSyncLib.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern int psynclib_get_isdebug();

        [DllImport("pSyncLib.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern int psynclib_send_logs();

        /// <summary>
        /// category, action and label go in as ANSI text. err has no length, so its capacity bounds
        /// the error text.
        /// </summary>
        [DllImport("pSyncLib.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern int psynclib_create_backend_event([MarshalAs(UnmanagedType.LPStr)] string category,
                                                                [MarshalAs(UnmanagedType.LPStr)] string action,
                                                                [MarshalAs(UnmanagedType.LPStr)] string label,
                                                                [MarshalAs(UnmanagedType.LPStr)] StringBuilder err);
        /// <summary>
        /// valuesOut is passed by reference, so the native code receives the address of the managed
        /// IntPtr variable and any pointer it stores there is visible after the call. Memory behind
        /// that pointer is not managed by the runtime. destpath goes in as raw bytes.
        /// </summary>
        [DllImport("pSyncLib.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        private static extern int psynclib_uptask_scan(ref IntPtr valuesOut, int pathscnt, byte[] destpath);

        /// <summary>
        /// status is an int passed as given, and the call returns nothing.
        /// </summary>
        [DllImport("pSyncLib.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern void psynclib_clean_uptasks(int status);

        [DllImport("pSyncLib.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern void psynclib_cancel_uptasks();

        #endregion
    }
}

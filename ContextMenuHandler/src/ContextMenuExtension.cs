/*
 * Builds an Explorer context menu, through the SharpShell base class, whose items depend on where
 * the selected paths are and on state held by a separately running desktop client. CanShowMenu
 * gates the whole menu on a per-user registry flag. CreateMenu then reads registry values and, for
 * paths inside the client's drive, asks the client over a named pipe about crypto state and
 * editable documents. A clicked item either sends a 'Command|args' string over that pipe or starts
 * the client executable stored under AppPath with 'Command|"path"|...' arguments.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using SharpShell.Attributes;
using SharpShell.SharpContextMenu;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Diagnostics;
using SharpShell.Diagnostics;
using System.Resources;
using System.Threading;
using System.Globalization;
using Microsoft.Win32;
using System.Drawing;

namespace ContextMenuHandler
{  
    /// <summary>
    /// Registered for folders and for every file type, so the menu is considered for any selection;
    /// SelectedItemPaths, filled by the base class, is the input every handler below reads.
    /// </summary>
    [ComVisible(true)]
    [COMServerAssociation(AssociationType.Directory)]
    [COMServerAssociation(AssociationType.AllFiles)]
    public class ContextMenuExtension : SharpContextMenu
    {
        protected override bool CanShowMenu()
        {
            // A missing value gives the empty default, and a failed read also gives "", so both
            // hide the menu. The comparison with "False" is case-sensitive, so any other text,
            // "false" included, shows the menu.
            var contextMenuActive = RegistryHelper.ReadRegistryCurrentUser("Software\\briviTec", "ShellExt", "");

            if (string.IsNullOrEmpty(contextMenuActive) || contextMenuActive == "False")
            {
                return false;
            }

            return true;
        }

        protected override ContextMenuStrip CreateMenu()
        {
            //  Create the menu strip.
            var menu = new ContextMenuStrip();

            // AllFolders is a '|'-separated list of local folders already synced; it is used only
            // when the selection lies outside the client's drive.
            var syncFolders = RegistryHelper.ReadRegistryCurrentUser("Software\\briviTec\\AppPFolders", "AllFolders");
            // Remote paths below drop the first two characters of a path under this prefix, so a
            // value made of a drive letter and colon maps "X:\Docs" to "/Docs".
            var syncDrive = RegistryHelper.ReadRegistryCurrentUser("Software\\briviTec", "SyncDrive");
            var lang = RegistryHelper.ReadRegistryCurrentUser("Software\\briviTec", "lang", "en");
            // The culture is set before any strings.* lookup so menu texts use the stored
            // language, with English when the value is absent; GetCultureInfo throws for a name it
            // does not know.
            Thread.CurrentThread.CurrentUICulture = CultureInfo.GetCultureInfo(lang);

            bool isAnyFile = false;
            int briviTecSelectedCount = 0;
            var delimeter = new[] { '|' };

            // One pass classifies the selection: isAnyFile becomes true if any item lacks the
            // Directory attribute, and the in-drive counter counts items inside the client's
            // drive. GetAttributes throws for a path that does not exist.
            foreach (var item in SelectedItemPaths)
            {
                if (File.GetAttributes(item).HasFlag(FileAttributes.Directory) != true)
                {
                    isAnyFile = true;
                }

                // An item counts as being in the client's drive when it is under the configured
                // sync drive or under the \\briviTec network prefix.
                if ((!string.IsNullOrEmpty(syncDrive) && item.StartsWith(syncDrive))
                    || item.StartsWith("\\\\briviTec"))
                {
                    briviTecSelectedCount++;
                }
            }

            if (briviTecSelectedCount > 0)
            {
                // A selection that mixes items inside and outside the client's drive gets an empty
                // menu.
                if (SelectedItemPaths.Count() > briviTecSelectedCount)
                {
                    return menu;

                }

                // selectedItems joins the raw local paths with '|' for the crypto query;
                // remoteItems concatenates the converted remote paths, each already ending in '|',
                // for the multi-file download link.
                var selectedItems = SelectedItemPathsToString(SelectedItemPaths);
                var remoteItems = ConvertLocalToRemotePaths(SelectedItemPaths, syncDrive);
                // Any reply other than exactly "false", including the "" a pipe timeout returns,
                // counts as crypto and suppresses most items below.
                var isAnyCrypto = CheckAnyCryptoItem(selectedItems);

                if (briviTecSelectedCount == 1)
                {
                    var item = SelectedItemPaths.FirstOrDefault();
                    // The returned path always ends in '|', so remotePath below carries a trailing
                    // '|' that the client side receives as part of the path.
                    var syncItem = NormalizeRemotePath(item, syncDrive);

                    // A path shorter than three characters cannot go through the Substring(2)
                    // conversion, so the menu stays empty.
                    if (string.IsNullOrWhiteSpace(item) || item.Length < 3)
                    {
                        return menu;
                    }

                    // Worked example with syncDrive "X:": the normalized "X:\Docs\a.txt|" becomes
                    // "\Docs\a.txt|" and then "/Docs/a.txt|". The "//" replacement runs once, so
                    // three slashes in a row still leave two.
                    var remotePath = syncItem.Substring(2).Replace("\\", "/").Replace("//", "/");

                    // A single non-crypto file gets a Share submenu holding only the download
                    // link; Edit document, when offered, is added to the menu before Share, so it
                    // appears above it.
                    if (isAnyFile && !isAnyCrypto)
                    {
                        ToolStripMenuItem shareMenuItem = new ToolStripMenuItem { Text = strings.Share };
                        shareMenuItem.Image = Properties.Resources.def16;

                        AddGenerateDownloadLink(shareMenuItem, remotePath);

                        // The client decides which extensions are editable; only a reply of
                        // exactly "true" adds the item, so a timeout leaves it out.
                        if (CheckDocumentExtention(remotePath))
                        {
                            AddEditDocument(menu, remotePath);
                        }

                        menu.Items.Add(shareMenuItem);
                        return menu;
                    }

                    // Reached by a folder or by a file the crypto query flagged. "null" means
                    // nothing to show; a reply matching none of the listed states, such as ""
                    // after the five-second timeout, goes straight to the offline-access choice
                    // below.
                    string cryptoState = GetIsCryptoFolder(remotePath);

                    if (cryptoState.CompareTo("null") == 0)
                    {
                        return menu;
                    }
                    if (cryptoState.CompareTo("Locked") == 0)
                    {
                        AddUnlockCrypto(menu);
                        return menu;
                    }
                    if (cryptoState.CompareTo("Unlocked") == 0)
                    {
                        AddLockCrypto(menu);
                        return menu;
                    }

                    if (cryptoState.CompareTo("UnlockedV2") == 0)
                    {
                        AddLockCryptoV2(menu, remotePath);
                        return menu;
                    }

                    // A plain folder gets Share with Download link and Invite, then Upload link;
                    // there is no return here, so it also receives an offline-access item below.
                    if (cryptoState.CompareTo("false") == 0)
                    {

                        ToolStripMenuItem shareMenuItem = new ToolStripMenuItem { Text = strings.Share };
                        shareMenuItem.Image = Properties.Resources.def16;

                        AddGenerateDownloadLink(shareMenuItem, remotePath);
                        AddInviteToFolderItem(shareMenuItem, syncDrive);
                        menu.Items.Add(shareMenuItem);

                        AddGenerateUploadLink(menu, remotePath);

                    }

                    // RemoteFolders lists remote paths already kept offline; an absent value reads
                    // as "" and splits to an empty array, so Offline Access is offered.
                    var remoteFolders = RegistryHelper.ReadRegistryCurrentUser("Software\\briviTec\\AppPFolders", "RemoteFolders");

                    // Because remotePath ends in '|' and split entries never do, each entry is
                    // compared with that suffix added.
                    if (remoteFolders.Split(delimeter, StringSplitOptions.RemoveEmptyEntries).Any(p => p + "|" == remotePath))
                    {
                        AddRemoveSync(menu, syncDrive);
                    }
                    else
                    {
                        AddOfflineAccess(menu, syncDrive);
                    }

                    return menu;
                }
                // Several items including a file: unless any is crypto, the only item is Share
                // with one download link for all of them, e.g. "/a.txt|/b|" for the selections
                // X:\a.txt and X:\b.
                if (isAnyFile)
                {
                    if (isAnyCrypto)
                    {
                        return menu;
                    }

                    ToolStripMenuItem shareMenuItem = new ToolStripMenuItem { Text = strings.Share };
                    shareMenuItem.Image = Properties.Resources.def16;

                    AddGenerateDownloadLink(shareMenuItem, remoteItems);

                    menu.Items.Add(shareMenuItem);

                    return menu;
                }

                // From here on only folders are selected; a crypto folder anywhere in the
                // selection empties the menu.
                if (isAnyCrypto)
                {
                    return menu;
                }

                // Each folder is normalized to a local path ending in '|', used for the second
                // crypto query and converted to a remote path for matching and for the download
                // link.
                var syncItems = new List<string>();
                foreach (var itemLocal in SelectedItemPaths)
                {
                    syncItems.Add(NormalizeRemotePath(itemLocal, syncDrive));
                }

                var remSyncCount = 0;
                var remoteFoldersValue = RegistryHelper.ReadRegistryCurrentUser("Software\\briviTec\\AppPFolders", "RemoteFolders");

                {
                    var remoteFolders = remoteFoldersValue.Split(delimeter, StringSplitOptions.RemoveEmptyEntries);
                    StringBuilder selectedItemPaths = new StringBuilder();
                    StringBuilder selectedLocalItemPaths = new StringBuilder();

                    foreach (var itemSync in syncItems)
                    {
                        // A too-short path ends the whole menu rather than skipping that item,
                        // even after earlier items matched.
                        if (itemSync.Length < 3)
                        {
                            return menu;
                        }

                        var remotePath = itemSync.Substring(2).Replace("\\", "/").Replace("//", "/");

                        // Counts folders already kept offline; the '|' suffix matches the one
                        // every converted path carries.
                        if (remoteFolders.Any(p => p + "|" == remotePath))
                        {
                            remSyncCount++;
                        }

                        // Both builders concatenate with no separator because each path already
                        // ends in '|', e.g. "/A|/B|".
                        selectedItemPaths.Append(remotePath);
                        selectedLocalItemPaths.Append(itemSync);
                    }

                    // Remove Offline Access only when every selected folder is offline; a partly
                    // offline selection gets neither this nor Offline Access.
                    if (remSyncCount == SelectedItemPaths.Count())
                    {
                        AddRemoveSync(menu, syncDrive);
                    }

                    // Second crypto query, this time with the normalized local paths; if it
                    // reports crypto, the returned menu may already hold the Remove item added
                    // above.
                    if (CheckAnyCryptoItem(selectedLocalItemPaths))
                    {
                        return menu;
                    }
                    if (remSyncCount == 0)
                    {
                        AddOfflineAccess(menu, syncDrive);
                    }
                    {
                        // The Share submenu is added whatever remSyncCount is.
                        ToolStripMenuItem shareMenuItem = new ToolStripMenuItem { Text = strings.Share };
                        shareMenuItem.Image = Properties.Resources.def16;

                        AddGenerateDownloadLink(shareMenuItem, selectedItemPaths.ToString());

                        menu.Items.Add(shareMenuItem);
                    }
                    return menu;
                }
            }

            // Reached only when no selected item lies inside the client's drive. A logged-in
            // client adds Upload first, so it stays on the menu even when a later branch returns
            // early.
            var buildInCloudLogged = RegistryHelper.ReadRegistryCurrentUser("Software\\briviTec", "Logged");

            if (!string.IsNullOrEmpty(buildInCloudLogged) && buildInCloudLogged != "False")
            {
                AddUploadMenuItem(menu);
            }

            // With no synced folders configured, a selection containing a file gets at most
            // Upload; folders alone are offered Sync and Back up, which start the client with
            // AddSync or AddBackUp.
            if (string.IsNullOrEmpty(syncFolders))
            {
                if (isAnyFile)
                {

                    return menu;
                }

                {
                    ToolStripMenuItem addItem = new ToolStripMenuItem
                    {
                        Text = strings.Sync_to_briviTec,
                    };

                    addItem.Click += (sender, args) => { AddFolderToSync(); };
                    addItem.Image = Properties.Resources.def16;

                    ToolStripMenuItem backupFolderItem = new ToolStripMenuItem
                    {
                        Text = strings.BackUp_Folder,
                    };

                    backupFolderItem.Click += (sender, args) => { AddBackUpFolder(); };
                    backupFolderItem.Image = Properties.Resources.def16;

                    menu.Items.Add(addItem);
                    menu.Items.Add(backupFolderItem);
                }
            }
            else
            {
                // Each selected path is matched against the synced folders: an exact match goes to
                // both lists, a path below a synced folder only to filesForRemove. The appended
                // '\' keeps "C:\Data2" from matching a synced "C:\Data". A path matching several
                // entries is added once per entry.
                var syncedList = syncFolders.Split(delimeter, StringSplitOptions.RemoveEmptyEntries);
                var foldersForRemove = new List<string>();
                var filesForRemove = new List<string>();
                var notSyncedItems = new List<string>();
                var selectedItemNumb = 0;

                foreach (var item in SelectedItemPaths)
                {
                    foreach (var synced in syncedList)
                    {
                        if (item.Equals(synced))
                        {
                            foldersForRemove.Add(item);
                            filesForRemove.Add(item);
                        }
                        else if (item.StartsWith(synced + "\\"))
                        {
                            filesForRemove.Add(item);
                        }
                    }

                    // selectedItemNumb ends equal to the number of selected items.
                    selectedItemNumb++;
                }

                // Only all-folder selections get items here; any file falls through to the final
                // return with at most Upload.
                if (!isAnyFile)
                {
                    // Every selected folder is itself a synced root, e.g. two synced folders
                    // selected give 2 == 2, so the only item added is Remove.
                    if (selectedItemNumb == foldersForRemove.Count)
                    {
                        ToolStripMenuItem removeItem = new ToolStripMenuItem
                        {
                            Text = strings.Remove_from_briviTec_Sync,
                        };

                        removeItem.Click += removeItem_Click;
                        removeItem.Image = Properties.Resources.def16;
                        menu.Items.Add(removeItem);

                        return menu;
                    }


                    // Every item lies in a synced tree without all being roots, so nothing is
                    // added; otherwise some item is outside every synced folder and Sync and Back
                    // up are offered.
                    if (filesForRemove.Count > 0 && filesForRemove.Count == selectedItemNumb)
                    {
                        return menu;
                    }
                    var existingFolders = RegistryHelper.ReadRegistryCurrentUser("Software\\briviTec\\AppPFolders", "Folders");
                    var existingFoldersList = existingFolders.Split(delimeter, StringSplitOptions.RemoveEmptyEntries);

                    {
                        ToolStripMenuItem addItem = new ToolStripMenuItem
                        {
                            Text = strings.Sync_to_briviTec,
                        };

                        addItem.Click += (sender, args) => { AddFolderToSync(); };
                        addItem.Image = Properties.Resources.def16;

                        ToolStripMenuItem backupFolderItem = new ToolStripMenuItem
                        {
                            Text = strings.BackUp_Folder,
                        };

                        backupFolderItem.Click += (sender, args) => { AddBackUpFolder(); };
                        backupFolderItem.Image = Properties.Resources.def16;

                        menu.Items.Add(addItem);
                        menu.Items.Add(backupFolderItem);

                        return menu;
                    }
                }
            }

            return menu;
        }

        /// <summary>
        /// Called with remotePath, so the extension keeps its trailing '|': "/Docs/report.docx|"
        /// sends "CheckExt|docx|".
        /// </summary>
        private bool CheckDocumentExtention(string filename)
        {
            var ext = GetExtention(filename);
            if (string.Compare(SendCheckExtention(ext), "true") == 0)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns the text after the last dot, or null when there is no dot or the only dot is the
        /// first character; a dot at the end gives "". A dot in a folder name also counts, e.g.
        /// "/v1.2/readme" gives "2/readme".
        /// </summary>
        private string GetExtention(string filename)
        {
            int lastIndex = filename.LastIndexOf('.');

            if (0 < lastIndex && lastIndex < filename.Length)
            {
                return filename.Substring(lastIndex + 1);
            }

            return null;
        }

        /// <summary>
        /// Joins with '|' and then drops the last one, so "a","b" gives "a|b" and no items give "".
        /// </summary>
        private string SelectedItemPathsToString(IEnumerable<string> SelectedItemPaths)
        {
            StringBuilder sb = new StringBuilder();
            foreach (var item in SelectedItemPaths)
            {
                sb.Append(item + "|");
            }
            if (sb.Length > 0)
            {
                sb.Length--;
            }
            return sb.ToString();
        }

        /// <summary>
        /// Offline Access starts the client with AddRemoteSync and the selection's remote paths;
        /// syncDrive is captured for use at click time.
        /// </summary>
        private void AddOfflineAccess(ContextMenuStrip menu, string syncDrive)
        {
            ToolStripMenuItem offlineAccessItem = new ToolStripMenuItem
            {
                Text = strings.Offline_Access
            };
            offlineAccessItem.Image = Properties.Resources.def16;
            offlineAccessItem.Click += (sender, args) => { AddRemoteFolderToSync(syncDrive); };

            menu.Items.Add(offlineAccessItem);
        }

        /// <summary>
        /// The captured filename is the remote path, trailing '|' included, and goes to the client
        /// as "EditDoc|" plus that path.
        /// </summary>
        private void AddEditDocument(ContextMenuStrip menu, string filename)
        {
            ToolStripMenuItem editDocumentItem = new ToolStripMenuItem
            {
                Text = strings.Edit_document
            };
            editDocumentItem.Image = Properties.Resources.def16;
            editDocumentItem.Click += (sender, args) => { SendEditDoc(filename); };
            menu.Items.Add(editDocumentItem);
        }
        /// <summary>
        /// Remove Offline Access starts the client with RemoveRemoteSync for the selection's remote
        /// paths.
        /// </summary>
        private void AddRemoveSync(ContextMenuStrip menu, string syncDrive)
        {
            ToolStripMenuItem removeOfflineAccessItem = new ToolStripMenuItem
            {
                Text = strings.Remove_Offline_Access
            };
            removeOfflineAccessItem.Image = Properties.Resources.def16;
            removeOfflineAccessItem.Click += (sender, args) => { removeRemote_Click(syncDrive); };

            menu.Items.Add(removeOfflineAccessItem);
        }

        /// <summary>
        /// This Invite entry starts the client executable with AddShare, while AddInviteToFolder
        /// sends "Invite" over the pipe instead.
        /// </summary>
        private void AddInviteToFolderItem(ToolStripMenuItem shareMenuItem, string syncDrive)
        {
            ToolStripMenuItem inviteToFolderItem = new ToolStripMenuItem
            {
                Text = strings.Invite_to_Folder
            };
            inviteToFolderItem.Image = Properties.Resources.invite_to_folder;
            inviteToFolderItem.Click += (sender, args) => { AddShare(syncDrive); };

            shareMenuItem.DropDownItems.Add(inviteToFolderItem);


        }

        /// <summary>
        /// The captured string is sent as "UploadLink|" plus items when clicked.
        /// </summary>
        private void AddGenerateUploadLink(ContextMenuStrip menu, string items)
        {
            ToolStripMenuItem uploadLinkItem = new ToolStripMenuItem
            {
                Text = strings.Copy_Upload_Link
            };
            uploadLinkItem.Image = Properties.Resources.def16;
            uploadLinkItem.Click += (sender, args) => { UploadLinkClicked(items); };

            menu.Items.Add(uploadLinkItem);
        }

        /// <summary>
        /// The captured string, one remote path or several concatenated, is sent as "DownloadLink|"
        /// plus items when clicked.
        /// </summary>
        private void AddGenerateDownloadLink(ToolStripMenuItem shareMenuItem, string items)
        {
            ToolStripMenuItem downloadLinkItem = new ToolStripMenuItem
            {
                Text = strings.Copy_Download_Link
            };
            downloadLinkItem.Image = Properties.Resources.share_link;
            downloadLinkItem.Click += (sender, args) => { DownloadLinkClicked(items); };

            shareMenuItem.DropDownItems.Add(downloadLinkItem);
        }
        private void AddInviteToFolder(ToolStripMenuItem shareMenuItem, string items)
        {
            ToolStripMenuItem inviteToFolderLinkItem = new ToolStripMenuItem
            {
                Text = strings.Invite_to_Folder
            };
            inviteToFolderLinkItem.Image = Properties.Resources.invite_yes;
            inviteToFolderLinkItem.Click += (sender, args) => { InviteToFolderClicked(items); };

            shareMenuItem.DropDownItems.Add(inviteToFolderLinkItem);
        }

        /// <summary>
        /// Each path is converted as in the single-item case and the results are concatenated; the
        /// '|' left by NormalizeRemotePath separates entries, and paths shorter than three
        /// characters are dropped without notice.
        /// </summary>
        private string ConvertLocalToRemotePaths(IEnumerable<string> SelectedItemPaths, string syncDrive)
        {
            StringBuilder sb = new StringBuilder();
            var itemsLst = new List<string>();

            foreach (var item in SelectedItemPaths)
            {
                itemsLst.Add(NormalizeRemotePath(item, syncDrive));
            }

            foreach (var item in itemsLst)
            {
                if (item.Length >= 3)
                {
                    sb.Append(item.Substring(2).Replace("\\", "/").Replace("//", "/"));
                }
            }
            return sb.ToString();
        }

        /// <summary>
        /// Both overloads send "CheckAnyCryptoItem|" plus the paths with a one-second timeout and
        /// treat every reply except exactly "false" as true. Pipe exceptions other than a timeout
        /// are not caught here and leave CreateMenu.
        /// </summary>
        private bool CheckAnyCryptoItem(StringBuilder SelectedItemPaths)
        {
            PipeClient pc = new PipeClient();
            return !(pc.Send("CheckAnyCryptoItem" + "|" + SelectedItemPaths.ToString(), "briviTecPipe", 1000) == "false");
        }

        private bool CheckAnyCryptoItem(string SelectedItemPaths)
        {
            PipeClient pc = new PipeClient();
            return !(pc.Send("CheckAnyCryptoItem" + "|" + SelectedItemPaths, "briviTecPipe", 1000) == "false");
        }

        private void AddLockCrypto(ContextMenuStrip menu)
        {
            ToolStripMenuItem lockCryptoItem = new ToolStripMenuItem
            {
                Text = strings.Lock_Crypto
            };
            lockCryptoItem.Image = Properties.Resources.def16;
            lockCryptoItem.Click += (sender, arg) => { SendLockCrypto(); };
            menu.Items.Add(lockCryptoItem);
        }

        /// <summary>
        /// Offered for the "UnlockedV2" state: the same lock command as AddLockCrypto plus a Share
        /// item that sends this folder's remote path to the client.
        /// </summary>
        private void AddLockCryptoV2(ContextMenuStrip menu, string folder)
        {
            ToolStripMenuItem lockCryptoItem = new ToolStripMenuItem
            {
                Text = strings.Lock_Crypto
            };
            lockCryptoItem.Image = Properties.Resources.def16;
            lockCryptoItem.Click += (sender, arg) => { SendLockCrypto(); };
            menu.Items.Add(lockCryptoItem);

            ToolStripMenuItem shareFolderItem = new ToolStripMenuItem
            {
                Text = strings.Share
            };
            shareFolderItem.Image = Properties.Resources.invite_yes;
            shareFolderItem.Click += (sender, args) => { ShareCryptoFolder(folder); };
            menu.Items.Add(shareFolderItem);
        }

        private void AddUnlockCrypto(ContextMenuStrip menu)
        {
            ToolStripMenuItem unlockCryptoItem = new ToolStripMenuItem
            {
                Text = strings.Unlock_Crypto
            };
            unlockCryptoItem.Image = Properties.Resources.def16;
            unlockCryptoItem.Click += (sender, arg) => { SendUnlockCrypto(); };
            menu.Items.Add(unlockCryptoItem);
        }

        /// <summary>
        /// Maps the \\briviTec\briviTec Drive UNC root onto the sync drive letter so later
        /// Substring(2) strips a drive prefix. The result always ends in '|'. A null syncDrive
        /// throws inside Replace.
        /// </summary>
        private static string NormalizeRemotePath(string itemPath, string syncDrive)
        {
            var itemSync = "";

            if (itemPath.StartsWith("\\\\briviTec\\briviTec Drive"))
            {
                itemSync = itemPath.Replace("\\\\briviTec\\briviTec Drive", syncDrive) + "|";
            }
            else
            {
                itemSync = itemPath + "|";
            }

            return itemSync;
        }

        /// <summary>
        /// The pipe click handlers below send "Command|argument" and ignore both the reply and any
        /// exception, so with no client answering a click does nothing.
        /// </summary>
        private void ShareCryptoFolder(string folder)
        {
            try
            {
                PipeClient pc = new PipeClient();
                pc.Send("ShareCryptoFolder" + "|" + folder, "briviTecPipe", 1000);
            }
            catch (Exception)
            {
                // do nothing
            }
        }

        private void DownloadLinkClicked(string items)
        {
            try
            {
                PipeClient pc = new PipeClient();
                pc.Send("DownloadLink" + "|" + items, "briviTecPipe", 1000);
            }
            catch (Exception)
            {
                // do nothing
            }
        }

        private void UploadLinkClicked(string items)
        {
            try
            {
                PipeClient pc = new PipeClient();
                pc.Send("UploadLink" + "|" + items, "briviTecPipe", 1000);
            }
            catch (Exception)
            {
                // do nothing
            }
        }

        private void InviteToFolderClicked(string items)
        {
            try
            {
                PipeClient pc = new PipeClient();
                pc.Send("Invite" + "|" + items, "briviTecPipe", 1000);
            }
            catch (Exception)
            {
                // do nothing
            }
        }

        /// <summary>
        /// Uses a five-second timeout, longer than the other queries, and returns "" when the
        /// client does not answer in time or the call throws.
        /// </summary>
        private static string GetIsCryptoFolder(string folderPath)
        {
            string isCrypto = "";

            try
            {
                PipeClient pc = new PipeClient();
                isCrypto = pc.Send("GetIsCrypto" + "|" + folderPath, "briviTecPipe", 5000);
            }
            catch (Exception)
            {
                // do nothing
            }
            return isCrypto;
        }

        /// <summary>
        /// Sends "CheckRemoteFolders|" with the given paths and returns the raw reply, or "" on any
        /// failure.
        /// </summary>
        private static string CheckForCryptoFolder(string foldersPath)
        {
            string isCrypto = "";
            try
            {
                PipeClient pc = new PipeClient();
                isCrypto = pc.Send("CheckRemoteFolders" + "|" + foldersPath, "briviTecPipe", 1000);
            }
            catch (Exception)
            {
                // do nothing
            }
            return isCrypto;
        }
        private void AddUploadMenuItem(ContextMenuStrip menu)
        {
            ToolStripMenuItem uploadItem = new ToolStripMenuItem
            {
                Text = strings.Upload_to_briviTec
            };

            uploadItem.Image = Properties.Resources.def16;
            uploadItem.Click += (sender, args) => { SendUploadTopCloud(); };
            menu.Items.Add(uploadItem);
        }

        /// <summary>
        /// Sends the raw local selection joined by '|', e.g. "Upload|C:\a.txt|C:\b".
        /// </summary>
        private void SendUploadTopCloud()
        {
            try
            {
                PipeClient pc = new PipeClient();
                StringBuilder sb = new StringBuilder();

                foreach (string item in SelectedItemPaths)
                {
                    sb.Append(item + "|");
                }
                sb.Length--;
                pc.Send("Upload" + "|" + sb.ToString(), "briviTecPipe", 1000);
            }
            catch (Exception)
            {
                // do nothing
            }
        }

        private void AddCopyMenuItem(ContextMenuStrip menu)
        {
            ToolStripMenuItem copyItem = new ToolStripMenuItem
            {
                Text = strings.Copy_to_briviTec_Sync
            };
            copyItem.Image = Properties.Resources.def16;
            copyItem.Click += (sender, args) => { LoginRequest(); };
            menu.Items.Add(copyItem);
        }

        /// <summary>
        /// Starts the executable named by AppPath with "RemoveSync|" followed by each non-empty
        /// local path in double quotes and a '|', e.g. RemoveSync|"C:\Data"|.
        /// </summary>
        private void removeItem_Click(object sender, EventArgs e)
        {
            var launchStr = RegistryHelper.ReadRegistryCurrentUser("Software\\briviTec", "AppPath");
            StringBuilder items = new StringBuilder();
            items.Append("RemoveSync");
            items.Append("|");

            foreach (var item in SelectedItemPaths)
            {
                if (!string.IsNullOrEmpty(item))
                {
                    items.Append("\"" + item + "\"" + "|");
                }
            }

            Process.Start(launchStr, items.ToString());
        }

        /// <summary>
        /// Unlock and lock carry no path; the bare command is all that is sent.
        /// </summary>
        private void SendUnlockCrypto()
        {
            try
            {
                PipeClient pc = new PipeClient();
                pc.Send("UnlockCrypto", "briviTecPipe", 1000);
            }
            catch (Exception)
            {
                // do nothing
            }
        }

        private void SendLockCrypto()
        {
            try
            {
                PipeClient pc = new PipeClient();
                pc.Send("LockCrypto", "briviTecPipe", 1000);
            }
            catch (Exception)
            {
                // do nothing
            }
        }
        private void SendEditDoc(string fileName)
        {
            try
            {
                PipeClient pc = new PipeClient();
                pc.Send("EditDoc" + "|" + fileName, "briviTecPipe", 1000);
            }
            catch (Exception)
            {
                // do nothing
            }
        }
        /// <summary>
        /// Returns the raw reply, or "" when the pipe call fails, which CheckDocumentExtention
        /// treats as not editable.
        /// </summary>
        private string SendCheckExtention(string ext)
        {
            string stringReceivd = string.Empty;

            try
            {
                PipeClient pc = new PipeClient();
                stringReceivd = pc.Send("CheckExt" + "|" + ext, "briviTecPipe", 1000);
            }
            catch (Exception)
            {
                // do nothing
            }

            return stringReceivd;
        }

        /// <summary>
        /// Same argument shape as removeItem_Click but with remote paths: the UNC root becomes
        /// syncDrive and two characters are dropped, so "X:\Docs\Sub" is sent as "/Docs/Sub" in
        /// quotes. Unlike NormalizeRemotePath, no '|' is added inside the quotes.
        /// </summary>
        private void removeRemote_Click(string syncDrive)
        {
            var launchStr = RegistryHelper.ReadRegistryCurrentUser("Software\\briviTec", "AppPath");
            StringBuilder items = new StringBuilder();
            items.Append("RemoveRemoteSync");
            items.Append("|");

            foreach (var item in SelectedItemPaths)
            {
                if (!string.IsNullOrEmpty(item))
                {
                    string itemSync;

                    if (item.StartsWith("\\\\briviTec\\briviTec Drive"))
                    {
                        itemSync = item.Replace("\\\\briviTec\\briviTec Drive", syncDrive);
                    }
                    else
                    {
                        itemSync = item;
                    }

                    items.Append("\"" + itemSync.Substring(2).Replace("\\", "/").Replace("//", "/") + "\"" + "|");
                }
            }
            Process.Start(launchStr, items.ToString());
        }

        /// <summary>
        /// Starts the client with the bare CopyRequest command.
        /// </summary>
        private void LoginRequest()
        {
            var launchStr = RegistryHelper.ReadRegistryCurrentUser("Software\\briviTec", "AppPath");
            Process.Start(launchStr, "CopyRequest" + "|");
        }

        /// <summary>
        /// Builds AddShare arguments the same way as removeRemote_Click, without skipping empty
        /// paths.
        /// </summary>
        private void AddShare(string syncDrive)
        {
            var launchStr = RegistryHelper.ReadRegistryCurrentUser("Software\\briviTec", "AppPath");
            StringBuilder items = new StringBuilder();
            items.Append("AddShare");
            items.Append("|");

            foreach (var item in SelectedItemPaths)
            {
                string itemSync;

                if (item.StartsWith("\\\\briviTec\\briviTec Drive"))
                {
                    itemSync = item.Replace("\\\\briviTec\\briviTec Drive", syncDrive);
                }
                else
                {
                    itemSync = item;
                }

                items.Append("\"" + itemSync.Substring(2).Replace("\\", "/").Replace("//", "/") + "\"" + "|");
            }
            Process.Start(launchStr, items.ToString());
        }

        /// <summary>
        /// Copies the selection into folder: each directory recursively into a subfolder of the
        /// same name, each file overwriting any existing copy.
        /// </summary>
        private void Folder_Click(string folder)
        {
            foreach (var item in SelectedItemPaths)
            {
                if (File.GetAttributes(item).HasFlag(FileAttributes.Directory))
                {
                    DirectoryInfo dir = new DirectoryInfo(item);
                    DirectoryCopy(item, folder + "\\" + dir.Name, true);
                }
                else
                {
                    var lastPart = item.LastIndexOf("\\");
                    var fileName = item.Substring(lastPart + 1, item.Length - lastPart - 1);

                    File.Copy(item, Path.Combine(folder, fileName), true);
                }
            }
        }

        /// <summary>
        /// Recursive copy that creates the destination when missing; files already present at the
        /// destination are not overwritten, so CopyTo throws for them.
        /// </summary>
        private static void DirectoryCopy(string sourceDirName, string destDirName, bool copySubDirs)
        {
            // Get the subdirectories for the specified directory.
            DirectoryInfo dir = new DirectoryInfo(sourceDirName);
            DirectoryInfo[] dirs = dir.GetDirectories();

            if (!dir.Exists)
            {
                throw new DirectoryNotFoundException(
                    "Source directory does not exist or could not be found: "
                    + sourceDirName);
            }

            // If the destination directory doesn't exist, create it. 
            if (!Directory.Exists(destDirName))
            {
                Directory.CreateDirectory(destDirName);
            }

            // Get the files in the directory and copy them to the new location.
            FileInfo[] files = dir.GetFiles();
            foreach (FileInfo file in files)
            {
                string temppath = Path.Combine(destDirName, file.Name);
                file.CopyTo(temppath, false);
            }

            // If copying subdirectories, copy them and their contents to new location. 
            if (copySubDirs)
            {
                foreach (DirectoryInfo subdir in dirs)
                {
                    string temppath = Path.Combine(destDirName, subdir.Name);
                    DirectoryCopy(subdir.FullName, temppath, copySubDirs);
                }
            }
        }

        /// <summary>
        /// AddSync here and AddBackUp below pass the local paths unchanged in quotes, since these
        /// folders lie outside the client's drive.
        /// </summary>
        private void AddFolderToSync()
        {
            var launchStr = RegistryHelper.ReadRegistryCurrentUser("Software\\briviTec", "AppPath");

            StringBuilder items = new StringBuilder();
            items.Append("AddSync" + "|");

            foreach (var item in SelectedItemPaths)
            {
                if (!string.IsNullOrEmpty(item))
                {
                    items.Append("\"" + item + "\"" + "|");
                }
            }

            Process.Start(launchStr, items.ToString());
        }

        private void AddBackUpFolder()
        {
            var launchStr = RegistryHelper.ReadRegistryCurrentUser("Software\\briviTec", "AppPath");

            StringBuilder items = new StringBuilder();
            items.Append("AddBackUp" + "|");

            foreach (var item in SelectedItemPaths)
            {
                if (!string.IsNullOrEmpty(item))
                {
                    items.Append("\"" + item + "\"" + "|");
                }
            }

            Process.Start(launchStr, items.ToString());
        }

        /// <summary>
        /// Converts each path like removeRemote_Click and starts the client with AddRemoteSync.
        /// </summary>
        private void AddRemoteFolderToSync(string syncDrive)
        {
            var launchStr = RegistryHelper.ReadRegistryCurrentUser("Software\\briviTec", "AppPath");

            StringBuilder items = new StringBuilder();
            items.Append("AddRemoteSync" + "|");

            foreach (var item in SelectedItemPaths)
            {
                if (!string.IsNullOrEmpty(item))
                {
                    string itemSync;

                    if (item.StartsWith("\\\\briviTec\\briviTec Drive"))
                    {
                        itemSync = item.Replace("\\\\briviTec\\briviTec Drive", syncDrive);
                    }
                    else
                    {
                        itemSync = item;
                    }

                    items.Append("\"" + itemSync.Substring(2).Replace("\\", "/").Replace("//", "/") + "\"" + "|");
                }
            }

            Process.Start(launchStr, items.ToString());
        }


    }
 
}

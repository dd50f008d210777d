/*
 * Provides sort comparers and one-way WPF value converters for the share, link, bookmark and
 * sync-error views. Every sorter takes a ListSortDirection at construction and compares two
 * objects of one expected model type, treating any other pair as equal. Most sorters negate their
 * ascending result when the direction is Descending. Several sorters and converters read the live
 * global state at call time (current user email, teams, contacts, the MyShares collection), so
 * their results change when that state changes. ShortenPath is public and static, so it can be
 * used outside bindings.
 */
using System;
using System.Windows.Data;
using WpfpCloud.Models;
using System.Linq;
using System.Collections;
using System.Globalization;
using System.ComponentModel;
using WpfpCloud.ViewModels;
using WpfpCloud.Helpers.Enums;

namespace WpfpCloud.Common
{
    /// <summary>
    /// Orders MyShareModel rows by a display string for the sender, which GetEmail resolves. When
    /// two rows resolve to the same string, ShareName decides the order, and both levels follow the
    /// direction.
    /// </summary>
    public class SharedWithMeEmailSorter : IComparer
    {
        /// <summary>
        /// Set once in the constructor; Descending negates both the address comparison and the name
        /// tiebreak.
        /// </summary>
        private ListSortDirection direction;

        public SharedWithMeEmailSorter(ListSortDirection direction)
        {
            this.direction = direction;
        }

        public int Compare(object x, object y)
        {
            // A pair that is not two MyShareModel objects compares as equal, so such items keep no
            // defined order relative to the shares.
            if (!(x is MyShareModel sh1) || !(y is MyShareModel sh2)) return 0;

            // Resolved again on every comparison, so a sort of n rows runs GetEmail roughly n log
            // n times against the current contacts and teams.
            string sh1Email = this.GetEmail(sh1, "from");
            string sh2Email = this.GetEmail(sh2, "from");

            // The == check is ordinal, so strings differing only in case go on to string.Compare
            // below rather than to the name tiebreak.
            if (sh1Email == sh2Email)
            {
                if (this.direction == ListSortDirection.Descending)
                    return -sh1.ShareName.CompareTo(sh2.ShareName);

                return sh1.ShareName.CompareTo(sh2.ShareName);
            }

            // string.Compare orders a null address, a share with no sender and no contact, first.
            if (this.direction == ListSortDirection.Descending)
                return -string.Compare(sh1Email, sh2Email);                        

            // Culture-sensitive comparison of the resolved strings. For example, "a@x" sorts
            // before "b@x" ascending and after it descending.
            return string.Compare(sh1Email, sh2Email);
        }

        /// <summary>
        /// Picks one ShareDataModel out of myShare.Shares and turns it into a display string. With
        /// par "from" it matches shares whose recipient is the user or a team and returns the
        /// sender side; any other par matches on the sender and returns the recipient side.
        /// Contacts supply a preferred label: Email for regular contacts, Name otherwise.
        /// </summary>
        private string GetEmail(MyShareModel myShare, string par)
        {
            ShareDataModel share = null;

            // A share with no entries resolves to the empty string, which places it before any
            // named sender in ascending order.
            if (myShare.Shares.Count <= 0) return "";

            // With exactly one entry, that entry is used without checking it against the current
            // user.
            if (myShare.Shares.Count == 1)
            {
                share = myShare.Shares.FirstOrDefault();
            }
            else
            {
                // With several entries, the one whose opposite address equals the signed-in user's
                // email is preferred. The match is ordinal, so it is case-sensitive.
                string user = NotifyIconViewModel.AppVM.UserCredentials.Email;

                if (par == "from")
                    share = myShare.Shares.FirstOrDefault(s => !string.IsNullOrWhiteSpace(s.ToEmail) && s.ToEmail.Equals(user, StringComparison.Ordinal));
                else
                    share = myShare.Shares.FirstOrDefault(s => !string.IsNullOrWhiteSpace(s.FromEmail) && s.FromEmail.Equals(user, StringComparison.Ordinal));

                // When no entry targets the user directly, team membership is tried next; with no
                // teams at all, the first entry is taken.
                if (share == null)
                {
                    // Each MyTeams entry is compared as a string to the entry's address.
                    var teams = NotifyIconViewModel.AppVM.SharesVM.MyTeams;
                    if (teams != null && teams.Count > 0)
                    {
                        var teamShares = new System.Collections.Generic.List<ShareDataModel>();
                        // Collects every entry addressed to, or for other par sent from, any of
                        // the user's teams.
                        if (par == "from")
                            teamShares = myShare.Shares.Where(s => !string.IsNullOrWhiteSpace(s.ToEmail) && teams.Any(mt => s.ToEmail.Equals(mt, StringComparison.Ordinal))).ToList();
                        else
                            teamShares = myShare.Shares.Where(s => !string.IsNullOrWhiteSpace(s.FromEmail) && teams.Any(mt => s.FromEmail.Equals(mt, StringComparison.Ordinal))).ToList();
                        if (teamShares != null && teamShares.Count > 0)
                        {
                            // Among team matches, an entry with CanManage wins; otherwise the
                            // first team match is used.
                            share = teamShares.FirstOrDefault(s => s.CanManage) ?? teamShares.FirstOrDefault();
                        }
                    }
                    else
                        share = myShare.Shares.FirstOrDefault();
                }
            }

            // Covers the case where teams exist but none matched any entry.
            if (share == null) share = myShare.Shares.FirstOrDefault();

            // Reached only when the chosen first element of Shares is itself null.
            if (share == null) return "";

            // A team entry with UserId 0 sorts under the literal label "Everyone".
            if (share.IsTeam && share.UserId == 0) return "Everyone";
            else if (share.IsTeam)
            {
                // Team entries are looked up by Teamid equal to the entry's UserId, not by
                // address.
                ContactsModel cM = SharesViewModel.Contacts.FirstOrDefault(c => c.Teamid == share.UserId);
                if (cM != null)
                {
                    if (cM.ContactType == ContactTypeEnum.RegularContact)
                        return cM.Email;
                    else
                        return cM.Name;
                }
                else
                {
                    if (share.UserId == 0) return "Everyone";
                    // With no matching contact, the raw address from the side that par selects is
                    // used.
                    if (par == "from") return share.FromEmail;
                    else return share.ToEmail;
                }
            }

            // An entry with no sender address falls back to a contact lookup by Teamid, the same
            // way team entries do.
            if (par == "from")
            {
                if (string.IsNullOrEmpty(share.FromEmail))
                {
                    ContactsModel cM = SharesViewModel.Contacts.FirstOrDefault(c => c.Teamid == share.UserId);
                    if (cM != null)
                    {
                        if (cM.ContactType == ContactTypeEnum.RegularContact)
                            return cM.Email;
                        else
                            return cM.Name;
                    }
                    else
                    {
                        // Inside this branch par is "from", so this returns the empty or null
                        // FromEmail, and the row sorts first ascending.
                        if (par == "from") return share.FromEmail;
                        else return share.ToEmail;
                    }
                }
            }
            else
            {
                // Mirror of the branch above for an empty recipient address when par is not
                // "from".
                if (string.IsNullOrEmpty(share.ToEmail))
                {
                    ContactsModel cM = SharesViewModel.Contacts.FirstOrDefault(c => c.Teamid == share.UserId);
                    if (cM != null)
                    {
                        if (cM.ContactType == ContactTypeEnum.RegularContact)
                            return cM.Email;
                        else
                            return cM.Name;
                    }
                    else
                    {
                        if (par == "from") return share.FromEmail;
                        else return share.ToEmail;
                    }
                }
            }

            // From here the address on the selected side is non-empty, and the contact is found by
            // exact Email equality.
            ContactsModel cModel = null;

            // The empty-address guard inside the lambda makes an empty address match no contact,
            // even one with an empty Email.
            if (par == "from")
                cModel = SharesViewModel.Contacts.FirstOrDefault(c => !string.IsNullOrEmpty(share.FromEmail) && c.Email == share.FromEmail);
            else
                cModel = SharesViewModel.Contacts.FirstOrDefault(c => !string.IsNullOrEmpty(share.ToEmail) && c.Email == share.ToEmail);

            if (cModel != null)
            {
                if (cModel.ContactType == ContactTypeEnum.RegularContact)
                    return cModel.Email;
                else
                    return cModel.Name;
            }
            else
            {
                // No contact for the address: the raw address is the sort key.
                if (par == "from") return share.FromEmail;
                else return share.ToEmail;
            }
        }
    }

    /// <summary>
    /// Orders MyShareModel rows by ShareName alone, using string.CompareTo, which is
    /// culture-sensitive.
    /// </summary>
    public class SharedWithMeNameSorter : IComparer
    {
        private ListSortDirection direction;

        public SharedWithMeNameSorter(ListSortDirection direction)
        {
            this.direction = direction;
        }

        public int Compare(object x, object y)
        {
            if (!(x is MyShareModel sh1) || !(y is MyShareModel sh2)) return 0;

            if (this.direction == ListSortDirection.Descending)
                return -sh1.ShareName.CompareTo(sh2.ShareName);

            return sh1.ShareName.CompareTo(sh2.ShareName);
        }
    }

    /// <summary>
    /// Orders ShareDataModel rows by the rights CheckPermissionsForShareRequest reports with "to",
    /// then by ShareName when the rights are equal.
    /// </summary>
    public class SharedWithMePendingPermSorter : IComparer
    {
        private ListSortDirection direction;

        public SharedWithMePendingPermSorter(ListSortDirection direction)
        {
            this.direction = direction;
        }

        public int Compare(object x, object y)
        {
            if (!(x is ShareDataModel sh1) || !(y is ShareDataModel sh2)) return 0;

            ShareRights rights1 = NotifyIconViewModel.CheckPermissionsForShareRequest(sh1, "to");
            ShareRights rights2 = NotifyIconViewModel.CheckPermissionsForShareRequest(sh2, "to");

            if (rights1 == rights2)
            {
                if (this.direction == ListSortDirection.Descending)
                    return -sh1.ShareName.CompareTo(sh2.ShareName);

                return sh1.ShareName.CompareTo(sh2.ShareName);
            }

            // Subtracts the underlying enum values. For example, rights worth 2 and 5 give -3, so
            // the first row comes earlier ascending and later descending.
            int difference = (int)rights1 - (int)rights2;

            if (this.direction == ListSortDirection.Descending)
                return -difference;

            return difference;
        }
    }

    /// <summary>
    /// Same rights-then-name ordering as SharedWithMePendingPermSorter, applied to MyShareModel
    /// rows.
    /// </summary>
    public class SharedWithMeSorter : IComparer
    {
        private ListSortDirection direction;

        public SharedWithMeSorter(ListSortDirection direction)
        {
            this.direction = direction;
        }

        public int Compare(object x, object y)
        {
            if (!(x is MyShareModel sh1) || !(y is MyShareModel sh2)) return 0;

            // Rights are computed on every comparison, so they reflect the current state at sort
            // time.
            ShareRights rights1 = NotifyIconViewModel.CheckPermissionsForShareRequest(sh1, "to");
            ShareRights rights2 = NotifyIconViewModel.CheckPermissionsForShareRequest(sh2, "to");
            
            if (rights1 == rights2)
            {                
               if (this.direction == ListSortDirection.Descending)
                    return -sh1.ShareName.CompareTo(sh2.ShareName);

                return sh1.ShareName.CompareTo(sh2.ShareName);
            }

            int difference = (int)rights1 - (int)rights2;

            if (this.direction == ListSortDirection.Descending)
                return -difference;

            return difference;                
        }
    }

    /// <summary>
    /// Maps a numeric icon type to a pack URI string for a 24x24 icon image.
    /// </summary>
    public class ShareIconToPathConverter : IValueConverter
    {
        /// <summary>
        /// TargetType:string
        /// </summary>        
        public object Convert(object value, Type targetType,
           object parameter, CultureInfo culture)
        {
            // Every result except the virtual-folder icon is a file name appended to this folder
            // URI.
            string baseUri = "pack://application:,,,/briviTec;component/Resources/24x24/";
            if (value == null) return baseUri + "unknown.png";

            byte iconType;
            // The value is formatted with ToString and parsed as a byte. A number outside 0 to
            // 255, or text that is not a number, yields the unknown icon.
            if (Byte.TryParse(value.ToString(), out iconType))
            {
                switch (iconType)
                {
                    case (byte)IconType.Unknown: return baseUri + "unknown.png";
                    case (byte)IconType.Image: return baseUri + "image.png";
                    case (byte)IconType.Video: return baseUri + "video.png";
                    case (byte)IconType.Audio: return baseUri + "audio.png";
                    case (byte)IconType.TXT: return baseUri + "document.png";
                    case (byte)IconType.Archive: return baseUri + "archive.png";
                    case (byte)IconType.Doc: return baseUri + "doc.png";
                    // WPML and PRESENTATION share presentation.png; CRYPTO_V1 and CRYPTO_V2 below
                    // share crypto-folder.png.
                    case (byte)IconType.WPML: return baseUri + "presentation.png";
                    case (byte)IconType.Xml: return baseUri + "exel.png";
                    case (byte)IconType.PAGES: return baseUri + "pages.png";
                    case (byte)IconType.KEYNOTE: return baseUri + "keynote.png";
                    case (byte)IconType.NUMBERS: return baseUri + "numbers.png";
                    case (byte)IconType.ODT: return baseUri + "odt.png";
                    case (byte)IconType.SHEET: return baseUri + "sheet.png";
                    case (byte)IconType.PRESENTATION: return baseUri + "presentation.png";
                    case (byte)IconType.Executable: return baseUri + "exe.png";
                    case (byte)IconType.Pdf: return baseUri + "pdf.png";
                    case (byte)IconType.Html: return baseUri + "html.png";
                    case (byte)IconType.Trash: return baseUri + "trash.png";
                    case (byte)IconType.Folder: return baseUri + "folder.png";
                    case (byte)IconType.Book: return baseUri + "ebook.png";
                    case (byte)IconType.APK: return baseUri + "app.png";
                    case (byte)IconType.DMG: return baseUri + "dmg.png";
                    // The only icon taken from the MySharesIcons folder instead of the 24x24
                    // folder.
                    case (byte)IconType.VIRTUAL_FOLDER: return "pack://application:,,,/briviTec;component/Resources/MySharesIcons/virtual-folder.png";
                    case (byte)IconType.CRYPTO_V1: return baseUri + "crypto-folder.png";
                    case (byte)IconType.CRYPTO_V2: return baseUri + "crypto-folder.png";
                    default: return baseUri + "unknown.png";
                }
            }
            else return baseUri + "unknown.png";
        }

        /// <summary>
        /// Bindings must be one-way; writing back throws.
        /// </summary>
        public object ConvertBack(object value, Type targetType,
            object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }

    /// <summary>
    /// Groups MyShareModel rows by the underlying ShareType value, then orders by ShareName within
    /// a group. Only the name order follows the direction.
    /// </summary>
    public class ShareNamesSorter : IComparer
    {
        private ListSortDirection direction;

        public ShareNamesSorter(ListSortDirection direction)
        {
            this.direction = direction;
        }

        public int Compare(object x, object y)
        {
            if (!(x is MyShareModel sh1) || !(y is MyShareModel sh2)) return 0;

            if (sh1.ShareType == sh2.ShareType)
            {
                if (this.direction == ListSortDirection.Descending)
                    return -sh1.ShareName.CompareTo(sh2.ShareName);

                return sh1.ShareName.CompareTo(sh2.ShareName);
            }

            // Groups always run in ascending type value: types 0 and 2 give -2 whichever direction
            // is set.
            return (int)sh1.ShareType - (int)sh2.ShareType;
        }
    }

    /// <summary>
    /// Orders ShareDataModel rows by ToEmail, the recipient address, not by share name.
    /// </summary>
    public class MyShareNamesSorter : IComparer
    {
        private ListSortDirection direction;

        public MyShareNamesSorter(ListSortDirection direction)
        {
            this.direction = direction;
        }

        public int Compare(object x, object y)
        {
            if (!(x is ShareDataModel sh1) || !(y is ShareDataModel sh2)) return 0;

            if (this.direction == ListSortDirection.Descending)
                return -sh1.ToEmail.CompareTo(sh2.ToEmail);

            return sh1.ToEmail.CompareTo(sh2.ToEmail);
        }
    }

    /// <summary>
    /// Orders LinkModel rows by Name with culture-sensitive string comparison.
    /// </summary>
    public class LinkNameSorter : IComparer
    {
        private ListSortDirection direction;

        public LinkNameSorter(ListSortDirection direction)
        {
            this.direction = direction;
        }

        public int Compare(object x, object y)
        {
            if (!(x is LinkModel sh1) || !(y is LinkModel sh2)) return 0;

            if (this.direction == ListSortDirection.Descending)
                return -sh1.Name.CompareTo(sh2.Name);

            return sh1.Name.CompareTo(sh2.Name);
        }
    }

    /// <summary>
    /// Orders LinkModel rows using Trafic's own CompareTo.
    /// </summary>
    public class LinkTrafficSorter : IComparer
    {
        private ListSortDirection direction;

        public LinkTrafficSorter(ListSortDirection direction)
        {
            this.direction = direction;
        }

        public int Compare(object x, object y)
        {
            if (!(x is LinkModel sh1) || !(y is LinkModel sh2)) return 0;

            if (this.direction == ListSortDirection.Descending)
                return -sh1.Trafic.CompareTo(sh2.Trafic);

            return sh1.Trafic.CompareTo(sh2.Trafic);
        }
    }

    /// <summary>
    /// Orders LinkModel rows by the sign of the Downloads difference cast to int.
    /// </summary>
    public class LinkDownloadsSorter : IComparer
    {
        private ListSortDirection direction;

        public LinkDownloadsSorter(ListSortDirection direction)
        {
            this.direction = direction;
        }

        public int Compare(object x, object y)
        {
            if (!(x is LinkModel sh1) || !(y is LinkModel sh2)) return 0;

            if (this.direction == ListSortDirection.Descending)
                return -(int)(sh1.Downloads - sh2.Downloads);

            // For example, 10 and 4 downloads give 6, so the 4-download link comes first
            // ascending.
            return (int)(sh1.Downloads - sh2.Downloads);
        }
    }

    /// <summary>
    /// Orders LinkModel rows by Created using its CompareTo; descending puts the newest first when
    /// Created is a date.
    /// </summary>
    public class LinkCreatedSorter : IComparer
    {
        private ListSortDirection direction;

        public LinkCreatedSorter(ListSortDirection direction)
        {
            this.direction = direction;
        }

        public int Compare(object x, object y)
        {
            if (!(x is LinkModel sh1) || !(y is LinkModel sh2)) return 0;

            if (this.direction == ListSortDirection.Descending)
                return -(sh1.Created.CompareTo(sh2.Created));

            return sh1.Created.CompareTo(sh2.Created);
        }
    }

    /// <summary>
    /// Orders BookmarksDataModel rows by Name.
    /// </summary>
    public class BookmarksNameSorter : IComparer
    {
        private ListSortDirection direction;

        public BookmarksNameSorter(ListSortDirection direction)
        {
            this.direction = direction;
        }

        public int Compare(object x, object y)
        {
            if (!(x is BookmarksDataModel sh1) || !(y is BookmarksDataModel sh2)) return 0;

            if (this.direction == ListSortDirection.Descending)
                return -sh1.Name.CompareTo(sh2.Name);

            return sh1.Name.CompareTo(sh2.Name);
        }
    }

    /// <summary>
    /// Orders BookmarksDataModel rows by Description.
    /// </summary>
    public class BookmarksDescriptionSorter : IComparer
    {
        private ListSortDirection direction;

        public BookmarksDescriptionSorter(ListSortDirection direction)
        {
            this.direction = direction;
        }

        public int Compare(object x, object y)
        {
            if (!(x is BookmarksDataModel sh1) || !(y is BookmarksDataModel sh2)) return 0;

            if (this.direction == ListSortDirection.Descending)
                return -sh1.Description.CompareTo(sh2.Description);

            return sh1.Description.CompareTo(sh2.Description);
        }
    }

    /// <summary>
    /// Orders BookmarksDataModel rows by Created, reversed for Descending.
    /// </summary>
    public class BookmarksCreatedSorter : IComparer
    {
        private ListSortDirection direction;

        public BookmarksCreatedSorter(ListSortDirection direction)
        {
            this.direction = direction;
        }

        public int Compare(object x, object y)
        {
            if (!(x is BookmarksDataModel sh1) || !(y is BookmarksDataModel sh2)) return 0;

            if (this.direction == ListSortDirection.Descending)
                return -(sh1.Created.CompareTo(sh2.Created));

            return sh1.Created.CompareTo(sh2.Created);
        }
    }

    /// <summary>
    /// Chooses an active or inactive MySharesIcons URI, and the binding parameter selects which
    /// icon pair. "f" treats the value as a count; "d" and any other parameter only test the value
    /// for null. The parameter must be non-null, since it is formatted with ToString.
    /// </summary>
    public class SharesCountToImageSourceConvertor : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            string param = parameter.ToString();

            if (param.CompareTo("f") == 0)
            {
                int count;
                // A count above zero gives the active user icon; zero or a negative count gives
                // the inactive one.
                if (Int32.TryParse(value.ToString(), out count))
                {
                    if (count > 0)
                        return "pack://application:,,,/briviTec;component/Resources/MySharesIcons/shares-user-active.png";
                    else
                        return "pack://application:,,,/briviTec;component/Resources/MySharesIcons/shares-user-nonactive.png";
                }
            }
            else if (param.CompareTo("d") == 0)
            {
                // Any non-null value, even an empty string, counts as present for the down-link
                // icon.
                if (value != null)
                    return "pack://application:,,,/briviTec;component/Resources/MySharesIcons/down-link-active.png";
                else
                    return "pack://application:,,,/briviTec;component/Resources/MySharesIcons/down-link-nonactive.png";
            }
            else
            {
                // Every parameter other than "f" and "d" lands here and drives the up-link icon.
                if (value != null)
                    return "pack://application:,,,/briviTec;component/Resources/MySharesIcons/up-link-active.png";
                else
                    return "pack://application:,,,/briviTec;component/Resources/MySharesIcons/up-link-nonactive.png";
            }

            // Reached only with "f" when the value does not parse as an integer; null leaves the
            // image source empty.
            return null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }

    /// <summary>
    /// Returns a bool that enables the control for a ShareDataModel, evaluated against the current
    /// user. Any other value enables it.
    /// </summary>
    public class ShareToEnabledStopConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is ShareDataModel share)
            {
                string user = NotifyIconViewModel.AppVM.UserCredentials.Email;

                // A folder that appears in the user's own shares collection enables the control
                // before any address rule is applied.
                if (NotifyIconViewModel.AppVM.SharesVM.MySharesCompositeCollection.Any(s => s.FolderId == share.FolderId)) return true;

                // A share addressed to the current user disables the control. The address
                // comparison is ordinal, so a case difference counts as another user.
                if (share.ToEmail.Equals(user, StringComparison.Ordinal)) return false;

                // When the user is not the sender, the control stays enabled only if sender and
                // recipient match. For example, with user a@x, b@x to c@x gives false and b@x to
                // b@x gives true.
                if (!share.FromEmail.Equals(user, StringComparison.Ordinal) && !share.ToEmail.Equals(share.FromEmail, StringComparison.Ordinal)) return false;
            }

            return true;
        }

        public object ConvertBack(object value, Type targetType,
            object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }

    /// <summary>
    /// Same enablement rules as ShareToEnabledStopConverter, but a pending request is always
    /// disabled, before the own-shares check.
    /// </summary>
    public class ShareToPermisionsEnabledConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is ShareDataModel share)
            {
                if (share.IsRequest) return false;

                if (NotifyIconViewModel.AppVM.SharesVM.MySharesCompositeCollection.Any(s => s.FolderId == share.FolderId)) return true;

                string user = NotifyIconViewModel.AppVM.UserCredentials.Email;

                // Read after the own-shares check, so the user email is only fetched when that
                // check fails.
                if (share.ToEmail.Equals(user, StringComparison.Ordinal)) return false;

                if (!share.FromEmail.Equals(user, StringComparison.Ordinal) && !share.ToEmail.Equals(share.FromEmail, StringComparison.Ordinal)) return false;
            }

            return true;
        }

        public object ConvertBack(object value, Type targetType,
            object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }

    /// <summary>
    /// Applies the ShareToPermisionsEnabledConverter rules as visibility: Visible where that
    /// converter enables and Hidden where it disables, so the hidden image keeps its layout space.
    /// Non-share values are Visible.
    /// </summary>
    public class ShareToPermissionsImgIsVisibleConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is ShareDataModel share)
            {
                if (share.IsRequest) return System.Windows.Visibility.Hidden;

                if (NotifyIconViewModel.AppVM.SharesVM.MySharesCompositeCollection.Any(s => s.FolderId == share.FolderId)) return System.Windows.Visibility.Visible;

                string user = NotifyIconViewModel.AppVM.UserCredentials.Email;

                if (share.ToEmail.Equals(user, StringComparison.Ordinal)) return System.Windows.Visibility.Hidden;
                
                if (!share.FromEmail.Equals(user, StringComparison.Ordinal) && !share.ToEmail.Equals(share.FromEmail, StringComparison.Ordinal)) return System.Windows.Visibility.Hidden;                
            }

            return System.Windows.Visibility.Visible;
        }

        public object ConvertBack(object value, Type targetType,
            object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }

    /// <summary>
    /// Maps a share type and a parameter to Visibility. With "d", regular and crypto shares are
    /// hidden and other types are visible; with "m", regular shares are hidden and crypto shares
    /// visible; with no parameter, both are visible and other types are hidden.
    /// </summary>
    public class ShareTypeToVisibilityConverter : IValueConverter
    {

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Used only for Visibility targets; any other target type gets null.
            if (targetType != typeof(System.Windows.Visibility)) return null;

            if (value == null) return System.Windows.Visibility.Hidden;

            //("d") //items from my devices to not hide for crypto share type
            //("m") //items from shares 

            if (Enum.TryParse<MySharesTypeEnum>(value.ToString(), out MySharesTypeEnum shareType))
            {                
                if (shareType == MySharesTypeEnum.REGULAR_SHARE)
                {
                    // don't show for UI icons
                    if(parameter != null)
                    {
                        // Any parameter other than "d" or "m" shows regular shares.
                        if(parameter.ToString() == "d" || parameter.ToString() == "m")                               
                            return System.Windows.Visibility.Hidden;                            
                    }                    

                    return System.Windows.Visibility.Visible;
                }
                if (shareType == MySharesTypeEnum.CRYPTO_SHARE)
                {
                    // Crypto shares are also hidden for "c" and any other non-"m" parameter.
                    if (parameter == null || parameter.ToString() == "m")
                        return System.Windows.Visibility.Visible;
                    else
                        return System.Windows.Visibility.Hidden;
                }                
            }

            // Reached for unparsable values and for enum members that are neither regular nor
            // crypto.
            if (parameter != null)
            {
                if (parameter.ToString() == "d" || parameter.ToString() == "c")
                    return System.Windows.Visibility.Visible;
            }           

            return System.Windows.Visibility.Hidden;
        }

        public object ConvertBack(object value, Type targetType,
            object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }

    public class ShortenPathConverter : IValueConverter
    {
        /// <summary>
        /// Shows a LibErrorModel's location, with the binding parameter giving the maximum
        /// character count. A null value or parameter, a value of another type, or a parameter that
        /// is not an integer gives the empty string.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null || parameter == null) return "";

            int maxLength;

            LibErrorModel error = value as LibErrorModel;

            if (error == null) return "";

            if (Int32.TryParse(parameter.ToString(), out maxLength))
            {
                // When Type equals 1, or the path already contains the file name, the path is
                // shortened as is; otherwise the file name is joined on with a backslash first.
                if (error.Type == 1 || error.Path.Contains(error.FileName)) return ShortenPath(error.Path, maxLength);

                return ShortenPath(error.Path + @"\" + error.FileName, maxLength);
            }
            return "";
        }

        public object ConvertBack(object value, Type targetType,
            object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Keeps whole segments alternately from the front and the back of the path until the next
        /// one would push the total, "..." included, past maxLength. For example,
        /// C:\Users\me\Docs\file.txt with maxLength 20 keeps "C:\" (3+0+3+3=6) and then "\file.txt"
        /// (3+9+3=15). "Users\" would make 21, so the loop stops and returns C:\...\file.txt.
        /// </summary>
        public static string ShortenPath(string path, int maxLength)
        {
            var ellipsis = "...";
            //used for the truncation
            char ds = System.IO.Path.DirectorySeparatorChar;
            var sep = ds.ToString();

            // A path that already fits is returned unchanged, with no ellipsis.
            if (path.Length <= maxLength) return path;

            var ellipsisLength = ellipsis.Length;

            if (maxLength <= ellipsisLength) return ellipsis; //if the ellipsis wont fit then we just return it           

            // True means the next segment is taken from the front; the flag flips after each
            // non-empty segment.
            var isEven = true;
            string pathFirst = "";
            string pathLast = "";
            int frontIndex = 0;
            int backIndex = 0;

            // Splitting on the separator yields empty tokens for leading or doubled separators.
            // The loop runs at most once per token, so the two sides cannot overlap.
            string[] pathToken = path.Split(ds);
            for (int j = 0; j < pathToken.Length; j++)
            {
                if (isEven)
                {
                    string currentToken = pathToken[frontIndex] + sep;
                    // The budget counts both kept parts, the candidate segment and the ellipsis.
                    if ((pathFirst.Length + pathLast.Length + currentToken.Length + ellipsisLength) > maxLength)
                        break;
                    pathFirst += currentToken;
                    // An empty token produces just the separator and is kept without switching
                    // sides, so a leading "\\" stays together at the front.
                    if (currentToken != sep)
                        isEven = false;
                    frontIndex++;
                }
                else
                {
                    // backIndex counts segments already taken from the end, so this walks leftward
                    // from the last token.
                    int index = pathToken.Length - backIndex - 1;
                    string currentToken = sep + pathToken[index];
                    if ((pathFirst.Length + pathLast.Length + currentToken.Length + ellipsisLength) > maxLength)
                        break;
                    pathLast = currentToken + pathLast;

                    // A bare separator on the back side also leaves the flag unchanged, so the
                    // next token is taken from the back as well.
                    if (currentToken != sep)
                        isEven = true;
                    backIndex++;
                }
            }
            if (pathLast == "")
            {
                //handle special paths with no separators
                pathLast = pathToken[pathToken.Length - 1];
                // When no back segment fit, the tail characters of the last token fill the
                // remaining budget. For example, "abcdefghij" with maxLength 8 gets start index
                // 10+3+0-8=5 and length 8-3-0=5, giving "...fghij".
                if ((pathLast.Length + ellipsisLength + pathFirst.Length) - maxLength >= 0)
                    pathLast = pathLast.Substring((pathLast.Length + ellipsisLength + pathFirst.Length) - maxLength, maxLength - ellipsisLength - pathFirst.Length);
            }

            // The ellipsis always sits between the kept front and back parts, even when the front
            // is empty.
            return pathFirst + ellipsis + pathLast;
        }
    }
}

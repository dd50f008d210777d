/*
 * Picks a user-icon pack URI (team, user or mail) for a share row. A ShareDataModel is used
 * directly, while a MyShareModel is narrowed to one of its Shares entries: first by the signed-in
 * user's email, then by the user's teams, then by taking its first entry. A team entry gets the
 * team icon; otherwise the entry's address is looked up in SharesViewModel.Contacts and the
 * contact type decides the icon. The parameter "from" selects which address is compared: ToEmail
 * while picking the entry and FromEmail during the contact lookup, with the two swapped otherwise.
 * Any exception is logged, and the mail icon is returned.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows.Data;
using WpfpCloud.Helpers.Enums;
using WpfpCloud.Models;
using WpfpCloud.ViewModels;

namespace WpfpCloud.Common
{
    public class UserTypeToIconSourceConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                // A null parameter leaves from empty, which selects the non-"from" branch at every
                // choice below.
                string from = string.Empty;
                if (parameter != null)
                {
                    from = parameter.ToString();
                }

                ShareDataModel userInfo = null;
                MyShareModel share;
                string iconBasePath = "pack://application:,,,/briviTec;component/Resources/UserIcon/";
                if (value is ShareDataModel)
                {
                    userInfo = value as ShareDataModel;
                }
                else
                {
                    // A value that is neither model, including null, gives a null share and so the
                    // mail icon.
                    share = value as MyShareModel;
                    if (share == null || share.Shares == null || share.Shares.Count <= 0)
                    {
                        return $"{iconBasePath}mail.png";
                    }

                    if (share.Shares.Count == 1)
                    {
                        userInfo = share.Shares.FirstOrDefault();
                    }
                    else
                    {
                        // With several entries, prefer the one whose recipient (for "from") or
                        // sender equals the signed-in user's email, compared ordinally and so
                        // case-sensitively.
                        var pUser = NotifyIconViewModel.AppVM.UserCredentials.Email;
                        if (from == "from")
                        {
                            userInfo = share.Shares.FirstOrDefault(s => !string.IsNullOrWhiteSpace(s.ToEmail) && s.ToEmail.Equals(pUser, StringComparison.Ordinal));
                        }
                        else
                        {
                            userInfo = share.Shares.FirstOrDefault(s => !string.IsNullOrWhiteSpace(s.FromEmail) && s.FromEmail.Equals(pUser, StringComparison.Ordinal));
                        }

                        if (userInfo == null)
                        {
                            // With no direct match, look for entries addressed to or from one of
                            // the user's teams and prefer one with CanManage; if no teams are
                            // known, take the first entry.
                            List<string> myTeams = NotifyIconViewModel.AppVM.SharesVM.MyTeams;
                            if (myTeams != null && myTeams.Count > 0)
                            {
                                List<ShareDataModel> teamShares = new List<ShareDataModel>();
                                if (from == "from")
                                {
                                    teamShares = share.Shares.Where(s => !string.IsNullOrWhiteSpace(s.ToEmail) && myTeams.Any(mt => s.ToEmail.Equals(mt, StringComparison.Ordinal))).ToList();
                                }
                                else
                                {
                                    teamShares = share.Shares.Where(s => !string.IsNullOrWhiteSpace(s.FromEmail) && myTeams.Any(mt => s.FromEmail.Equals(mt, StringComparison.Ordinal))).ToList();
                                }

                                if (teamShares != null && teamShares.Count > 0)
                                {
                                    userInfo = teamShares.FirstOrDefault(s => s.CanManage);
                                    if (userInfo == null)
                                    {
                                        userInfo = teamShares.FirstOrDefault();
                                    }
                                }
                            }
                            else
                            {
                                userInfo = share.Shares.FirstOrDefault();
                            }
                        }
                    }

                    // Also covers teams that exist but match no entry, so a share with entries
                    // falls back to its first one.
                    if (userInfo == null)
                    {
                        userInfo = share.Shares.FirstOrDefault();
                    }
                }

                if (userInfo != null)
                {
                    if (userInfo.IsTeam)
                    {
                        return $"{iconBasePath}team.png";
                    }
                    else
                    {
                        ContactsModel user = null;
                        if (from == "from")
                        {
                            // A contact matches when its Email or its Name equals the entry's
                            // FromEmail (ToEmail in the other branch); empty contact fields never
                            // match.
                            user = SharesViewModel.Contacts.FirstOrDefault(c => (!string.IsNullOrEmpty(c.Email) && c.Email == userInfo.FromEmail) || (!string.IsNullOrEmpty(c.Name) && c.Name == userInfo.FromEmail));
                        }
                        else
                        {
                            user = SharesViewModel.Contacts.FirstOrDefault(c => (!string.IsNullOrEmpty(c.Email) && c.Email == userInfo.ToEmail) || (!string.IsNullOrEmpty(c.Name) && c.Name == userInfo.ToEmail));
                        }

                        if (user != null)
                        {
                            // A Team contact gets the team icon and a BisnessMember contact gets
                            // the user icon; any other contact type, or no matching contact at
                            // all, ends with the mail icon.
                            if (user.ContactType == ContactTypeEnum.Team)
                            {
                                return $"{iconBasePath}team.png";
                            }
                            else if (user.ContactType == ContactTypeEnum.BisnessMember)
                            {
                                return $"{iconBasePath}user.png";
                            }
                            else
                            {
                                return $"{iconBasePath}mail.png";
                            }
                        }
                    }
                }

                return $"{iconBasePath}mail.png";
            }
            catch (Exception ex)
            {
                // Only the exception message is logged; the method then falls through to the mail
                // icon.
                NotifyIconViewModel.log.Error(ex.Message);
            }

            return $"pack://application:,,,/briviTec;component/Resources/UserIcon/mail.png";
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}

/*
 * Code-behind for the About view, bound to the shared app view model. The hyperlink handlers look
 * up a target URL through SettingsViewModel.GetLanguageResource, open it with ProcessStartHelper
 * and mark the event handled. The combo box handler stores the chosen reminder and saves it, along
 * with a computed next-notify time, through SyncWrapper.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using WpfpCloud.Helpers;
using WpfpCloud.ViewModels;
using System.Windows.Documents;
using System.Windows.Navigation;

namespace WpfpCloud.Views
{
    /// <summary>
    /// Interaction logic for About.xaml
    /// </summary>
    public partial class About : UserControl
    {
        private static readonly log4net.ILog log = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        public About()
        {
            InitializeComponent();
            // Bindings read and write the shared NotifyIconViewModel.AppVM, not a view-specific
            // model.
            this.DataContext = NotifyIconViewModel.AppVM;
        }

        private void Hyperlink_RequestNavigate(object sender, RequestNavigateEventArgs e)
        {

            Uri uri;
            // The hyperlink's NavigateUri is not opened directly: its text is used as a resource
            // key, and the looked-up string is opened only if it parses as an absolute URI.
            if (!Uri.TryCreate(SettingsViewModel.GetLanguageResource(((Hyperlink)sender).NavigateUri.ToString()), UriKind.Absolute, out uri))
            {
                // An unknown key or a relative or malformed result stops here, and the event is
                // marked handled so it routes no further.
                e.Handled = true;
                return;
            }

            try
            {
                ProcessStartHelper.OpenUrlInDefaultBrowserNoLID(uri.AbsoluteUri);
            }
            catch(Exception ex)
            {
                // Browser launch failures are logged by message only and not rethrown, so a click
                // never raises an exception.
                log.Error(ex.Message);
            }
            e.Handled = true;
        }

        private void ComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // AddedItems can be empty, for example when the selection is cleared; the current
            // Reminder is then kept and saved again below.
            if (e.AddedItems != null && e.AddedItems.Count > 0)
            {

                // Each item must be a boxed RemindLaterEnum value, otherwise this cast throws.
                var option = (RemindLaterEnum)e.AddedItems[0];
                NotifyIconViewModel.AppVM.Reminder = option;
            }


            if (NotifyIconViewModel.AppVM.Reminder == RemindLaterEnum.Never)
            {
                SyncWrapper.Instance.SetStringValue("NotifySchedule", "");
                log.Info("NotifySchedule empty");
            }
            else
            {

                // The enum's numeric value is read as a count of hours: a value of 24 chosen at
                // 10:00 gives a schedule of 10:00 the next day.
                var hours = (int)NotifyIconViewModel.AppVM.Reminder;
                string notifySchedule;
                var schedule = DateTime.Now;
                schedule = schedule.AddHours(hours);
                // DateTime.ToString() uses the current culture's format, so the stored text
                // depends on regional settings.
                notifySchedule = schedule.ToString();
                SyncWrapper.Instance.SetStringValue("NotifySchedule", notifySchedule);
                log.Info("NotifySchedule " + hours);
            }
            // The reminder is stored as its integer value in text form, whichever branch ran.
            var result = ((int)NotifyIconViewModel.AppVM.Reminder).ToString();
            SyncWrapper.Instance.SetStringValue("Reminder", result);
            log.Info("Reminder " + result);
        }

        private void Button_MouseDoubleClick(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // Handling the double-click stops it from bubbling to parent elements.
            e.Handled = true;
        }

        private void Hyperlink_RequestNavigate2(object sender, RequestNavigateEventArgs e)
        {

            Uri uri;
            // Same flow as Hyperlink_RequestNavigate, but with a fixed resource key instead of one
            // taken from the hyperlink.
            if (!Uri.TryCreate(SettingsViewModel.GetLanguageResource("OnlineHelpUrl"), UriKind.Absolute, out uri))
            {
                e.Handled = true;
                return;
            }

            try
            {
                ProcessStartHelper.OpenUrlInDefaultBrowserNoLID(uri.AbsoluteUri);
            }
            catch (Exception ex)
            {
                log.Error(ex.Message);
            }
            e.Handled = true;
        }

        private void Hyperlink_RequestNavigate3(object sender, RequestNavigateEventArgs e)
        {
            Uri uri;
            // Another fixed-key variant of the same flow.
            if (!Uri.TryCreate(SettingsViewModel.GetLanguageResource("VisitOurBlogUrl"), UriKind.Absolute, out uri))
            {
                e.Handled = true;
                return;
            }

            try
            {
                ProcessStartHelper.OpenUrlInDefaultBrowserNoLID(uri.AbsoluteUri);
            }
            catch (Exception ex)
            {
                log.Error(ex.Message);
            }
            e.Handled = true;
        }

        private void Hyperlink_RequestNavigate4(object sender, RequestNavigateEventArgs e)
        {
            Uri uri;
            // Another fixed-key variant of the same flow.
            if (!Uri.TryCreate(SettingsViewModel.GetLanguageResource("ContactUsUrl"), UriKind.Absolute, out uri))
            {
                e.Handled = true;
                return;
            }

            try
            {
                ProcessStartHelper.OpenUrlInDefaultBrowserNoLID(uri.AbsoluteUri);
            }
            catch (Exception ex)
            {
                log.Error(ex.Message);
            }
            e.Handled = true;
        }
    }
}

/*
 * Code-behind for a settings panel that switches the app's UI language and opens the Screenshots
 * folder on the mounted drive. The constructor caches the shared settings view model, and the
 * language handler reads its SelectedLanguage and PreviousLanguage. The handler swaps the matching
 * resource dictionaries in the application's merged dictionaries and sets the thread cultures. It
 * then saves the new culture and refreshes the tray menu. The link handler polls the sync layer
 * for a drive letter before opening a path.
 */
using log4net;
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Navigation;
using WpfpCloud.ViewModels;

namespace WpfpCloud.Views
{
    /// <summary>
    /// Interaction logic for GeneralSettingsSubTab.xaml
    /// </summary>
    public partial class GeneralSettingsSubTab : UserControl
    {
        #region Private members

        /// <summary>
        /// Our logger for interacting with the Log4Net library
        /// </summary>
        private static readonly log4net.ILog log = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Shared settings view model taken once from NotifyIconViewModel.AppVM; both handlers rely
        /// on its language pair staying in step with the merged dictionaries.
        /// </summary>
        private SettingsViewModel vm;
        #endregion

        public GeneralSettingsSubTab()
        {
            InitializeComponent();
            vm = NotifyIconViewModel.AppVM.SettingsVM;
        }

        #region Event handlers

        /// <summary>
        /// A null selection falls back to "en-US". Nothing changes unless dictionaries tagged with
        /// both the new and previous "Culture" codes are found and they differ.
        /// </summary>
        private void LanguageComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                var code = vm.SelectedLanguage != null ? vm.SelectedLanguage.Code : "en-US";
                // Takes the first dictionary whose "Culture" metadata equals the code; if none
                // matches, only the menu refresh below runs.
                var selected = BaseModel.Instance.ImportCatalog.ResourceDictionaryList.Where(d => d.Metadata.ContainsKey("Culture") && d.Metadata["Culture"].ToString().Equals(code)).FirstOrDefault();
                if (selected != null)
                {
                    var previousCode = vm.PreviousLanguage != null ? vm.PreviousLanguage.Code : "en-US";
                    var previous = BaseModel.Instance.ImportCatalog.ResourceDictionaryList
                                       .Where(d => d.Metadata.ContainsKey("Culture") && d.Metadata["Culture"].ToString().Equals(previousCode))
                                       .FirstOrDefault();
                    // When the previous dictionary can't be found, the new one is not added
                    // either, so the language stays as it was.
                    if (previous != null)
                    {
                        if (previous != selected)
                        {
                            // Removing the old dictionary before adding the new one stops the old
                            // language's keys from still answering lookups.
                            Application.Current.Resources.MergedDictionaries.Remove(previous.Value);
                            Application.Current.Resources.MergedDictionaries.Add(selected.Value);
                            // An unknown code makes CultureInfo throw; the catch below logs it,
                            // but the dictionaries have already been swapped by then.
                            var provider = new CultureInfo(code);
                            Thread.CurrentThread.CurrentCulture = provider;
                            Thread.CurrentThread.CurrentUICulture = provider;

                            if (Application.Current.MainWindow != null)
                            {
                                // Setting the window's Language makes its bindings format values
                                // with the new culture rather than the default.
                                Application.Current.MainWindow.Language = XmlLanguage.GetLanguage(System.Globalization.CultureInfo.CurrentCulture.IetfLanguageTag);
                            }

                            // Recorded only after a successful swap, so the next change removes
                            // the dictionary that is merged now.
                            vm.PreviousLanguage = vm.SelectedLanguage;

                            // Saves the culture name, for example "en-US", under the "language"
                            // key.
                            SyncWrapper.Instance.SetStringValue("language", provider.Name);
                        }
                    }
                }

                // Runs whether or not a swap happened; the null checks skip it when there is no
                // tray icon or its DataContext is another type.
                NotifyIconViewModel? notifyIconViewModel = App.notifyIcon?.DataContext as NotifyIconViewModel;
                notifyIconViewModel?.UpdateMenu();
            }
            catch (Exception ex)
            {
                // Errors are only logged, so a failure can leave the swap partly done.
                log.Error(ex.ToString());
            }
        }

        /// <summary>
        /// Opens the Screenshots folder on the mounted drive, or the drive root if that folder does not exist.
        /// </summary>
        /// <param name="sender">The hyperlink.</param>
        /// <param name="e">Event args</param>
        private async void Hyperlink_RequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            // '\0' means no mount point is known yet.
            char driveLetter = '\0';
            bool isFSStarted = await SyncWrapper.Instance.IsFSStarted();
            int cnt = 0;
            // At most five passes, each followed by a 100 ms delay. A pass that only re-checks
            // whether the file system has started still uses up one of the five.
            while (driveLetter == '\0' && cnt < 5)
            {
                if (isFSStarted)
                {

                    driveLetter = await SyncWrapper.Instance.GetMountPoint();
                }
                else
                {
                    isFSStarted = await SyncWrapper.Instance.IsFSStarted();
                }
                cnt++;
                await Task.Delay(100);
            }
            if (driveLetter != '\0')
            {
                string folderName = "Screenshots";
                string folderPath = driveLetter.ToString() + ":\\";
                // UInt64.MaxValue is treated as "folder not found", so the root, for example
                // "E:\", is opened instead.
                if (await SyncWrapper.Instance.GetFolderId("/" + folderName) != UInt64.MaxValue)
                {
                    folderPath += folderName;
                }
                try
                {
                    ProcessStartHelper.OpenFileLocation(folderPath);

                }
                catch (Exception ex)
                {
                    log.Error(ex.ToString());
                }
            }
            // Marked handled even when no drive letter was found, so the hyperlink never navigates
            // on its own.
            e.Handled = true;
        }

        #endregion
    }
}

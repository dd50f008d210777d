/*
 * Settings view model. It builds the language list from the catalog's resource dictionaries and
 * loads four numeric engine settings plus the screenshot-upload flag. Each public setter marks its
 * index in changedSettings and sets IsSettingsChanged. SaveSettingsCommand writes only the marked
 * settings and then clears the marks, and it is enabled only while there are changes and HasError
 * is false. Loading writes the backing fields directly, so values read from the engine never count
 * as edits. GetLanguageResource is static and is used across the application for translated texts.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using WpfpCloud.Models;

namespace WpfpCloud.ViewModels
{
    public class SettingsViewModel : ViewModelBase
    {
        private LanguageModel selectedLanguage;
        private bool hasError;
        private bool isSettingsChanged;
        private bool isUploadScreenshotsActivated;
        private long uploadSpeedLimit;
        private long downloadSpeedLimit;
        private long cacheSize;
        private long minimumDiskSpace;
        private ICommand saveSettingsCommand;

        /// <summary>
        /// The engine's settings the Speed and Usage sub-tabs edit, by the index of their flag in
        /// changedSettings.
        /// </summary>
        private static readonly string[] settingNames = { "uploadspeedlimit", "downloadspeedlimit", "cachesize", "minimumdiskspace" };

        /// <summary>
        /// One flag per setting edited in the settings view; index 10 is the screenshot upload.
        /// </summary>
        public bool[] changedSettings = new bool[11];

        public SettingsViewModel()
        {
            // One entry per language dictionary in the catalog; the merged one is the current.
            foreach (var dictionary in BaseModel.Instance.ImportCatalog.ResourceDictionaryList)
            {
                // Each dictionary's "Culture" metadata is a culture code; for example "de-DE"
                // gives the native name "Deutsch (Deutschland)". A code that CultureInfo does not
                // know throws here.
                string code = dictionary.Metadata["Culture"].ToString();
                LanguageModel language = new LanguageModel() { Code = code, Name = new CultureInfo(code).NativeName };
                Languages.Add(language);
                // Contains compares dictionary instances. If none is merged, selectedLanguage and
                // PreviousLanguage stay null; if several are merged, the last one listed wins.
                if (Application.Current.Resources.MergedDictionaries.Contains(dictionary.Value))
                {
                    selectedLanguage = language;
                }
            }
            // Keeps the starting language so that a later change can be compared with it.
            PreviousLanguage = selectedLanguage;
            // Written to the backing field, so the loaded value does not mark the setting changed.
            isUploadScreenshotsActivated = SyncWrapper.Instance.GetBoolValue("upscreens");
            // LoadSettings is async void, so the constructor returns while the four fields are
            // still 0.
            LoadSettings();
        }

        /// <summary>
        /// Reads the engine's settings into the view's fields.
        /// </summary>
        private async void LoadSettings()
        {
            // The four reads run one after another, straight into the fields, so no
            // changedSettings flag is set; the notifications that follow update the bound
            // controls.
            uploadSpeedLimit = await SyncWrapper.Instance.GetIntSettings(settingNames[0]);
            downloadSpeedLimit = await SyncWrapper.Instance.GetIntSettings(settingNames[1]);
            cacheSize = await SyncWrapper.Instance.GetIntSettings(settingNames[2]);
            minimumDiskSpace = await SyncWrapper.Instance.GetIntSettings(settingNames[3]);
            OnPropertyChanged("UploadSpeedLimit");
            OnPropertyChanged("DownloadSpeedLimit");
            OnPropertyChanged("CacheSize");
            OnPropertyChanged("MinimumDiskSpace");
        }

        /// <summary>
        /// Writes every setting whose changedSettings flag is set, then clears the flags.
        /// </summary>
        public ICommand SaveSettingsCommand
        {
            get
            {
                if (saveSettingsCommand == null)
                {
                    // DelegateCommand ties CanExecute to RequerySuggested, so the Save button
                    // re-evaluates IsSettingsChanged and HasError on WPF's requery.
                    saveSettingsCommand = new DelegateCommand()
                    {
                        CommandAction = async () =>
                        {
                            // The values follow the order of settingNames. For example, if only
                            // CacheSize was edited, only flag 2 is set and only "cachesize" is
                            // written.
                            long[] values = { UploadSpeedLimit, DownloadSpeedLimit, CacheSize, MinimumDiskSpace };
                            for (int i = 0; i < settingNames.Length; i++)
                            {
                                if (changedSettings[i])
                                {
                                    await SyncWrapper.Instance.SetIntSettings(settingNames[i], values[i]);
                                    changedSettings[i] = false;
                                }
                            }
                            // Index 10 lies outside the 0–3 loop, so the screenshot flag is
                            // written through its own bool setting.
                            if (changedSettings[10])
                            {
                                await SyncWrapper.Instance.SetBoolValue("upscreens", IsUploadScreenshotsActivated);
                                changedSettings[10] = false;
                            }
                            IsSettingsChanged = false;
                        },
                        CanExecuteFunc = () => IsSettingsChanged && !HasError
                    };
                }
                return saveSettingsCommand;
            }
        }

        /// <summary>
        /// The text of the key in the merged language dictionary, or "" when it has none.
        /// </summary>
        public static string GetLanguageResource(string key)
        {
            return Application.Current.Resources[key] as string ?? string.Empty;
        }

        public List<LanguageModel> Languages { get; } = new List<LanguageModel>();

        public LanguageModel SelectedLanguage
        {
            get { return selectedLanguage; }
            set
            {
                // Compared by reference; setting a language here only stores it and does not swap
                // the merged dictionary.
                if (selectedLanguage != value)
                {
                    selectedLanguage = value;
                    OnPropertyChanged("SelectedLanguage");
                }
            }
        }

        public LanguageModel PreviousLanguage { get; set; }

        public bool HasError
        {
            get { return hasError; }
            // While true, SaveSettingsCommand cannot execute.
            set
            {
                if (hasError != value)
                {
                    hasError = value;
                    OnPropertyChanged("HasError");
                }
            }
        }

        public bool IsSettingsChanged
        {
            get { return isSettingsChanged; }
            set
            {
                if (isSettingsChanged != value)
                {
                    isSettingsChanged = value;
                    OnPropertyChanged("IsSettingsChanged");
                }
            }
        }

        public bool IsUploadScreenshotsActivated
        {
            get { return isUploadScreenshotsActivated; }
            set
            {
                if (isUploadScreenshotsActivated != value)
                {
                    isUploadScreenshotsActivated = value;
                    changedSettings[10] = true;
                    IsSettingsChanged = true;
                    OnPropertyChanged("IsUploadScreenshotsActivated");
                }
            }
        }

        public long UploadSpeedLimit
        {
            get { return uploadSpeedLimit; }
            set
            {
                // Example: changing 0 to 500 sets flag 0 and IsSettingsChanged; setting it back to
                // 0 keeps the flag, so 0 is written on save.
                if (uploadSpeedLimit != value)
                {
                    uploadSpeedLimit = value;
                    changedSettings[0] = true;
                    IsSettingsChanged = true;
                    OnPropertyChanged("UploadSpeedLimit");
                }
            }
        }

        public long DownloadSpeedLimit
        {
            get { return downloadSpeedLimit; }
            set
            {
                if (downloadSpeedLimit != value)
                {
                    downloadSpeedLimit = value;
                    changedSettings[1] = true;
                    IsSettingsChanged = true;
                    OnPropertyChanged("DownloadSpeedLimit");
                }
            }
        }

        public long CacheSize
        {
            get { return cacheSize; }
            set
            {
                if (cacheSize != value)
                {
                    cacheSize = value;
                    changedSettings[2] = true;
                    IsSettingsChanged = true;
                    OnPropertyChanged("CacheSize");
                }
            }
        }

        public long MinimumDiskSpace
        {
            get { return minimumDiskSpace; }
            set
            {
                if (minimumDiskSpace != value)
                {
                    minimumDiskSpace = value;
                    changedSettings[3] = true;
                    IsSettingsChanged = true;
                    OnPropertyChanged("MinimumDiskSpace");
                }
            }
        }

        /// <summary>
        /// The mounted drive's root, such as "X:\", read when the view binds it; null while no
        /// drive is mounted.
        /// </summary>
        public string DrivePath
        {
            get
            {
                // Both engine tasks are waited on through Result, blocking the caller. The mount
                // point is asked for only when the file system is started, and a '\0' letter from
                // either branch gives null.
                char driveLetter = SyncWrapper.Instance.IsFSStarted().Result ? SyncWrapper.Instance.GetMountPoint().Result : '\0';
                return driveLetter == '\0' ? null : driveLetter + ":\\";
            }
        }
    }
}

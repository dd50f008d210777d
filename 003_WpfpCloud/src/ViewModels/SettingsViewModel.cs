using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using WpfpCloud.Models;

namespace WpfpCloud.ViewModels
{
    public class SettingsViewModel : ViewModelBase
    {
        private LanguageModel selectedLanguage;
        private bool hasError;
        private bool isSettingsChanged;
        private bool isUploadScreenshotsActivated;

        /// <summary>
        /// One flag per setting edited in the settings view; index 10 is the screenshot upload.
        /// </summary>
        public bool[] changedSettings = new bool[11];

        public SettingsViewModel()
        {
            // One entry per language dictionary in the catalog; the merged one is the current.
            foreach (var dictionary in BaseModel.Instance.ImportCatalog.ResourceDictionaryList)
            {
                string code = dictionary.Metadata["Culture"].ToString();
                LanguageModel language = new LanguageModel() { Code = code, Name = new CultureInfo(code).NativeName };
                Languages.Add(language);
                if (Application.Current.Resources.MergedDictionaries.Contains(dictionary.Value))
                {
                    selectedLanguage = language;
                }
            }
            PreviousLanguage = selectedLanguage;
            isUploadScreenshotsActivated = SyncWrapper.Instance.GetBoolValue("upscreens");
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
    }
}

/*
 * Code-behind for the crypto setup control that rates the typed password, shows the rating as a
 * row of six images with a localized, colored label, and shows a match indicator when the
 * confirmation box equals the first box. Each change to the first box awaits a quality score from
 * SyncWrapper, maps it to a filled-image count and level name for DrawCustomProgress, and then
 * stores the raw score on the application-wide crypto view model. The confirmation box's handler
 * repeats only the match check.
 */
namespace WpfpCloud.Views
{
    using System.Security.Principal;
    using System.Text;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media;
    using System.Windows.Media.Imaging;
    using WpfpCloud;
    using WpfpCloud.ViewModels;

    /// <summary>
    /// Interaction logic for V2CryptoOwnerSetup.xaml.
    /// </summary>
    public partial class V2CryptoOwnerSetup : UserControl
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="V2CryptoOwnerSetup"/> class.
        /// </summary>
        public V2CryptoOwnerSetup()
        {
            this.InitializeComponent();
        }

        private async void CryptoBox_PasswordChanged(object sender, System.Windows.RoutedEventArgs e)
        {
            // The password is passed as UTF-8 bytes; awaiting keeps the UI thread free while the
            // score is computed.
            int passwordQuality = await SyncWrapper.Instance.GetPasswordQuality(Encoding.UTF8.GetBytes(this.cryptoBox.Password));

            System.Windows.Controls.UIElementCollection children = this.customProgress.Children;
            // Clearing passwordLevel first lets DrawCustomProgress add customProgress back, since
            // WPF throws when the same element is added twice to one panel.
            this.passwordLevel.Children.Clear();
            // Every 5000 points adds one filled image out of six. For example, 21000 passes the
            // 19999 test and gives five Strong images and one None image. A score of zero or below
            // gives none.
            if (passwordQuality > 24999)
            {
                this.DrawCustomProgress(children, 6, "Strong");
            }
            else if (passwordQuality > 19999)
            {
                this.DrawCustomProgress(children, 5, "Strong");
            }
            else if (passwordQuality > 14999)
            {
                this.DrawCustomProgress(children, 4, "Medium");
            }
            else if (passwordQuality > 9999)
            {
                this.DrawCustomProgress(children, 3, "Medium");
            }
            else if (passwordQuality > 4999)
            {
                this.DrawCustomProgress(children, 2, "Weak");
            }
            else if (passwordQuality > 0)
            {
                this.DrawCustomProgress(children, 1, "Weak");
            }
            else
            {
                this.DrawCustomProgress(children, 0, "None");
            }

            // A non-empty confirmation is required so that two empty boxes are not shown as
            // matching.
            if (this.cryptoBox.Password == this.reCryptoBox.Password && this.reCryptoBox.Password.Length > 0)
            {
                this.isSame.Visibility = Visibility.Visible;
            }
            else
            {
                this.isSame.Visibility = Visibility.Hidden;
            }

            // The raw score, not the drawn level, is stored, and only after the images and match
            // indicator are updated.
            NotifyIconViewModel.AppVM.CryptoVM.PasswordQuality = passwordQuality;
        }

        /// <summary>
        /// Adds levelcnt images with the level's picture, then None pictures until the row holds
        /// six. The level name selects both the resource file and the label color.
        /// </summary>
        private void DrawCustomProgress(UIElementCollection progressImages, int levelcnt, string level)
        {
            this.tbLevel.Text = SettingsViewModel.GetLanguageResource(level);
            progressImages.Clear();
            int counter;
            for (counter = 0; counter < levelcnt; counter++)
            {
                progressImages.Add(new Image()
                {
                    Source = new BitmapImage(new System.Uri(
                        "pack://application:,,,/briviTec;component/Resources/"
                        + level
                        + "11.png")),
                });
            }

            for (; counter < 6; counter++)
            {
                progressImages.Add(new Image()
                {
                    Source = new BitmapImage(new System.Uri(
                        "pack://application:,,,/briviTec;component/Resources/"
                        + "None"
                        + "11.png")),
                });
            }

            this.passwordLevel.Children.Add(this.customProgress);
            switch (level)
            {
                case "Weak":
                    this.tbLevel.Foreground = new SolidColorBrush(Color.FromRgb(255, 77, 77));
                    break;
                case "Medium":
                    this.tbLevel.Foreground = new SolidColorBrush(Color.FromRgb(255, 147, 38));
                    break;
                case "Strong":
                    this.tbLevel.Foreground = new SolidColorBrush(Color.FromRgb(131, 192, 0));
                    break;
                // Typed text scored as None is labelled Weak in the Weak color. With an empty box,
                // the label keeps the None resource text set at the start of this method.
                case "None":
                    if (this.cryptoBox.Password.Length > 0)
                    {
                        this.tbLevel.Text = SettingsViewModel.GetLanguageResource("Weak");
                        this.tbLevel.Foreground = new SolidColorBrush(Color.FromRgb(255, 77, 77));
                    }

                    break;
            }
        }

        /// <summary>
        /// Runs the same match check when only the confirmation box changes.
        /// </summary>
        private void reCryptoBox_PasswordChanged(object sender, RoutedEventArgs e)
        {
            if (this.cryptoBox.Password == this.reCryptoBox.Password && this.reCryptoBox.Password.Length > 0)
            {
                this.isSame.Visibility = Visibility.Visible;
            }
            else
            {
                this.isSame.Visibility = Visibility.Hidden;
            }
        }
    }
}

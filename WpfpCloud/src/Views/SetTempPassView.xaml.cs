/*
 * Code-behind for a password-entry control that rates the typed password, shows the rating as a
 * row of six images with a localized, colored label, and shows a match indicator when the
 * confirmation box equals the first box. Each change to the first box asks SyncWrapper for a
 * numeric quality score, maps it to a count of filled images and a level name, and hands both to
 * DrawCustomProgress, which rebuilds the customProgress panel inside passwordLevel. Both
 * password-changed handlers run the same match check, so the indicator follows edits to either
 * box.
 */
namespace WpfpCloud.Views
{
    using System.Text;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media;
    using System.Windows.Media.Imaging;
    using WpfpCloud;
    using WpfpCloud.ViewModels;

    /// <summary>
    /// Interaction logic for SetTempPassView.xaml.
    /// </summary>
    public partial class SetTempPassView : UserControl
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SetTempPassView"/> class.
        /// </summary>
        public SetTempPassView()
        {
            this.InitializeComponent();
        }

        private async void CryptoBox_PasswordChanged(object sender, System.Windows.RoutedEventArgs e)
        {
            // The password is sent as UTF-8 bytes, and the score is awaited so the UI thread stays
            // free until drawing starts.
            int passwordQuality = await SyncWrapper.Instance.GetPasswordQuality(Encoding.UTF8.GetBytes(this.cryptoBox.Password));

            System.Windows.Controls.UIElementCollection children = this.customProgress.Children;
            // Emptying passwordLevel first lets DrawCustomProgress add customProgress back; WPF
            // throws if an element is added to a panel that already holds it.
            this.passwordLevel.Children.Clear();
            // Each 5000 points fills one more of the six images. For example, a score of 12000
            // passes the 9999 test and draws three Medium images followed by three None images. A
            // score of zero or below draws no filled images.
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

            // Requiring a non-empty confirmation keeps two empty boxes from showing as matching.
            if (this.cryptoBox.Password == this.reCryptoBox.Password && this.reCryptoBox.Password.Length > 0)
            {
                this.isSame.Visibility = Visibility.Visible;
            }
            else
            {
                this.isSame.Visibility = Visibility.Hidden;
            }
        }

        /// <summary>
        /// Adds levelcnt images using the level's picture and pads the row with None pictures up to
        /// six. The level name picks both the resource file name and the label color.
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
                // A None score with typed text is still labelled Weak, in the Weak color; an empty
                // box clears the label.
                case "None":
                    if (this.cryptoBox.Password.Length > 0)
                    {
                        this.tbLevel.Text = SettingsViewModel.GetLanguageResource("Weak");
                        this.tbLevel.Foreground = new SolidColorBrush(Color.FromRgb(255, 77, 77));
                    }
                    else
                    {
                        this.tbLevel.Text = string.Empty;
                    }

                    break;
            }
        }

        /// <summary>
        /// Repeats the match check for the case where only the confirmation box changes.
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

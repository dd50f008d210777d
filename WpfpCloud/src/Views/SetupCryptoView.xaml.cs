/*
 * Shows a live strength rating for the new crypto password and whether the repeated entry matches.
 * The constructor binds the view to the shared crypto view model and starts with a blank label.
 * Each edit of cryptoBox awaits a score from SyncWrapper, converts it to a filled-image count and
 * a level name, and hands them to DrawCustomProgress, which rebuilds six images and recolours the
 * label. The score is then written back to the view model.
 */
using System;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using WpfpCloud.Helpers;
using WpfpCloud.ViewModels;

namespace WpfpCloud.Views
{
    /// <summary>
    /// Interaction logic for SetupCryptoView.xaml
    /// </summary>
    public partial class SetupCryptoView : UserControl
    {
        public SetupCryptoView()
        {
            InitializeComponent();
            this.DataContext = NotifyIconViewModel.AppVM.CryptoVM;
            tbLevel.Text = "";
        }

        /// <summary>
        /// Triggered per keystroke. The UTF-8 encoding of the password is what gets scored, and the
        /// UI is updated only after that await completes.
        /// </summary>
        private async void CryptoBox_PasswordChanged(object sender, RoutedEventArgs e)
        {

            var qualityValue = await SyncWrapper.Instance.GetPasswordQuality(Encoding.UTF8.GetBytes(cryptoBox.Password));
            var progressImages = customProgress.Children;
            // Cleared so that customProgress can be added to passwordLevel again without already
            // having a parent.
            passwordLevel.Children.Clear();

            // Scores above 24999 give six Strong images, 20000 to 24999 give five, and so on down
            // to 1 to 4999, which gives one Weak image. For example, 9000 passes only the >4999
            // test and yields two Weak images and four empty ones.
            if (qualityValue > 24999)
                DrawCustomProgress(progressImages, 6, "Strong");
            else if (qualityValue > 19999)
                DrawCustomProgress(progressImages, 5, "Strong");
            else if (qualityValue > 14999)
                DrawCustomProgress(progressImages, 4, "Medium");
            else if (qualityValue > 9999)
                DrawCustomProgress(progressImages, 3, "Medium");
            else if (qualityValue > 4999)
                DrawCustomProgress(progressImages, 2, "Weak");
            else if (qualityValue > 0)
                DrawCustomProgress(progressImages, 1, "Weak");
            else
                DrawCustomProgress(progressImages, 0, "None");

            if (cryptoBox.Password == reCryptoBox.Password && reCryptoBox.Password.Length > 0)
            {
                isSame.Visibility = Visibility.Visible;

            }
            else
            {
                isSame.Visibility = Visibility.Hidden;
            }


            // Keeps the view model's PasswordQuality equal to the score behind the rating now on
            // screen.
            WpfpCloud.ViewModels.NotifyIconViewModel.AppVM.CryptoVM.PasswordQuality = qualityValue;
        }

        /// <summary>
        /// Fills progressImages with levelcnt images for the level followed by None images until
        /// the count reaches six. levelcnt above six would give more than six images.
        /// </summary>
        private void DrawCustomProgress(UIElementCollection progressImages, int levelcnt, string level)
        {

            tbLevel.Text = WpfpCloud.ViewModels.SettingsViewModel.GetLanguageResource(level);
            progressImages.Clear();
            var i = 0;
            while (i < levelcnt)
            {
                i++;
                progressImages.Add(
                    new Image()
                    {
                        Source = new BitmapImage(
                        new Uri(string.Concat(@"pack://application:,,,/briviTec;component/Resources/", level, "11.png"))
                        )
                    });
            }

            while (i < 6)
            {
                i++;
                progressImages.Add(
                    new Image()
                    {
                        Source = new BitmapImage(
                        new Uri(string.Concat(@"pack://application:,,,/briviTec;component/Resources/None11.png")))
                    });
            }



            passwordLevel.Children.Add(customProgress);

            switch (level)
            {
                case "Weak":
                    tbLevel.Foreground = new SolidColorBrush(Color.FromRgb(255, 77, 77));
                    break;
                case "Medium":
                    tbLevel.Foreground = new SolidColorBrush(Color.FromRgb(255, 147, 38));
                    break;
                case "Strong":
                    tbLevel.Foreground = new SolidColorBrush(Color.FromRgb(131, 192, 0));
                    break;
                // A typed password with no positive score is shown as Weak in red despite having
                // no filled images. When the box is empty, the label is taken from the resource
                // lookup with an empty key and its colour is left unchanged.
                case "None":
                    if (cryptoBox.Password.Length > 0)
                    {
                        tbLevel.Text = WpfpCloud.ViewModels.SettingsViewModel.GetLanguageResource("Weak");
                        tbLevel.Foreground = new SolidColorBrush(Color.FromRgb(255, 77, 77));
                    }
                    else
                    {
                        tbLevel.Text = WpfpCloud.ViewModels.SettingsViewModel.GetLanguageResource("");
                    }
                    break;
            }
        }

        /// <summary>
        /// Same check as in the strength handler, so the indicator updates when only the repeated
        /// entry changes.
        /// </summary>
        private void reCryptoBox_PasswordChanged(object sender, RoutedEventArgs e)
        {
            if (cryptoBox.Password == reCryptoBox.Password && reCryptoBox.Password.Length > 0)
            {
                isSame.Visibility = Visibility.Visible;

            }
            else
            {
                isSame.Visibility = Visibility.Hidden;
            }
        }
    }
}

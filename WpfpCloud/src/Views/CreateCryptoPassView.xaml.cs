/*
 * Rates the password typed into cryptoBox and shows the rating as a row of six images with a
 * coloured, localized label, and also shows whether the confirmation box matches. Each edit of
 * cryptoBox asks SyncWrapper for a numeric quality score. The score is mapped to a count of filled
 * images and a level name, and both go to DrawCustomProgress, which rebuilds the images in
 * customProgress and attaches that panel to passwordLevel again. The score is then stored on the
 * shared crypto view model. Both password boxes run the same match check, so the indicator follows
 * whichever box was edited last.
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
    /// Interaction logic for CreateCryptoPassView.xaml
    /// </summary>
    public partial class CreateCryptoPassView : UserControl
    {
        public CreateCryptoPassView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Runs on every edit of cryptoBox. The score is computed from the UTF-8 bytes of the
        /// password, and the drawing below runs only once the awaited score has arrived.
        /// </summary>
        private async void CryptoBox_PasswordChanged(object sender, RoutedEventArgs e)
        {
            var qualityValue = await SyncWrapper.Instance.GetPasswordQuality(Encoding.UTF8.GetBytes(cryptoBox.Password));
            var progressImages = customProgress.Children;
            // Emptied before drawing because DrawCustomProgress adds customProgress back to
            // passwordLevel, and a WPF element can have only one parent.
            passwordLevel.Children.Clear();

            // Each band of 5000 points fills one more image, up to six. For example, a score of
            // 17000 fails the first three tests and passes the >14999 test, giving four Medium
            // images followed by two empty ones. A score of zero or less fills none.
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

            // An empty confirmation never counts as a match, so two empty boxes leave the
            // indicator hidden.
            if (cryptoBox.Password == reCryptoBox.Password && reCryptoBox.Password.Length > 0)
            {
                isSame.Visibility = Visibility.Visible;
            }
            else
            {
                isSame.Visibility = Visibility.Hidden;
            }

            // Set after drawing, so the view model holds the score of the password now shown.
            WpfpCloud.ViewModels.NotifyIconViewModel.AppVM.CryptoVM.PasswordQuality = qualityValue;
        }

        /// <summary>
        /// Always leaves exactly six images in progressImages: the first levelcnt use the image
        /// named after level and the rest use the None image, so levelcnt is expected to be between
        /// 0 and 6.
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
                // A non-empty password that scored zero or less is still labelled Weak in red,
                // with no filled images. Only an empty password blanks the label.
                case "None":
                    if (cryptoBox.Password.Length > 0)
                    {
                        tbLevel.Text = WpfpCloud.ViewModels.SettingsViewModel.GetLanguageResource("Weak");
                        tbLevel.Foreground = new SolidColorBrush(Color.FromRgb(255, 77, 77));
                    }
                    else
                    {
                        tbLevel.Text = "";
                    }
                    break;
            }
        }

        /// <summary>
        /// Repeats the match check so that typing in the confirmation box alone also updates the
        /// indicator.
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

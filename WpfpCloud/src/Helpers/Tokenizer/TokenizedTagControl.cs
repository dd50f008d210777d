/*
 * Tokens and the panel's token views are kept in step. AddToken adds to both, the x button removes
 * from both, and the text box always stays the panel's last child.
 */
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace WpfpCloud.Helpers.Tokenizer
{
    /// <summary>
    /// E-mail entry as tokens: an address typed in the box becomes a token on Enter, space, comma,
    /// semicolon or leaving the box; the x of a token removes it. Tokens holds the addresses.
    /// </summary>
    public class TokenizedTagControl : UserControl
    {
        private readonly WrapPanel panel = new WrapPanel();
        private readonly TextBox input = new TextBox { MinWidth = 120, BorderThickness = new Thickness(0) };

        public ObservableCollection<string> Tokens { get; } = new ObservableCollection<string>();

        public TokenizedTagControl()
        {
            panel.Children.Add(input);
            Content = new Border { BorderBrush = Brushes.Gray, BorderThickness = new Thickness(1), Child = panel };
            // Marking Enter handled keeps the key from travelling further once the token is made.
            input.PreviewKeyDown += (s, e) =>
            {
                if (e.Key == Key.Enter)
                {
                    AddToken();
                    e.Handled = true;
                }
            };
            input.PreviewTextInput += (s, e) =>
            {
                // Handled drops the separator, so it never lands in the box and the next address
                // starts empty.
                if (e.Text == " " || e.Text == "," || e.Text == ";")
                {
                    AddToken();
                    e.Handled = true;
                }
            };
            // Leaving the box also commits the text, so an address typed without a separator is
            // not lost.
            input.LostFocus += (s, e) => AddToken();
        }

        private void AddToken()
        {
            var mail = input.Text.Trim();
            // The box is cleared before the checks, so rejected text is dropped as well.
            input.Clear();
            // Skips empty text, text without @, and an address already in Tokens. The duplicate
            // test is case-sensitive, so A@x and a@x can both stay.
            if (mail.Length == 0 || !mail.Contains("@") || Tokens.Contains(mail))
            {
                return;
            }

            Tokens.Add(mail);
            var remove = new Button { Content = "x", Margin = new Thickness(4, 0, 0, 0), Padding = new Thickness(2, 0, 2, 0) };
            var token = new Border
            {
                Background = Brushes.LightSteelBlue,
                CornerRadius = new CornerRadius(3),
                Margin = new Thickness(2),
                Padding = new Thickness(4, 1, 2, 1),
                Child = new StackPanel { Orientation = Orientation.Horizontal, Children = { new TextBlock { Text = mail }, remove } }
            };
            remove.Click += (s, e) =>
            {
                Tokens.Remove(mail);
                panel.Children.Remove(token);
            };
            // Count - 1 is the text box's index, so the token lands right before it.
            panel.Children.Insert(panel.Children.Count - 1, token);
        }
    }
}

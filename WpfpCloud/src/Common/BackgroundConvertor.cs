/*
 * Gives ListView rows alternating backgrounds: the row container is bound in, its position comes
 * from the owning ListView's generator, even positions get lavender and everything else gets
 * white. Conversion runs one way only.
 */
using System;
using System.Globalization;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;

namespace WpfpCloud.Common
{
    public sealed class BackgroundConvertor : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var item = (ListViewItem) value;
            if (item == null)
                return Brushes.White;

            var listView = (ItemsControl.ItemsControlFromItemContainer(item) as ListView);
            if (listView == null || listView.ItemContainerGenerator == null)
                return Brushes.White;

            // IndexFromContainer returns -1 for a container it does not know, and -1 % 2 is -1, so
            // that case falls through to white.
            int index = listView.ItemContainerGenerator.IndexFromContainer(item);
            if (index%2 == 0)
                return Brushes.Lavender;

            return Brushes.White;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}

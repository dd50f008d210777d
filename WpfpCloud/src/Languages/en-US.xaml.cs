using System.ComponentModel.Composition;
using System.Windows;

namespace WpfpCloud.Languages
{
    /// <summary>
    /// The English texts, found by composition through the "Culture" metadata.
    /// </summary>
    [Export(typeof(ResourceDictionary))]
    [ExportMetadata("Culture", "en-US")]
    public partial class EnglishDictionary : ResourceDictionary
    {
        public EnglishDictionary()
        {
            InitializeComponent();
        }
    }
}

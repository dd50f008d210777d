using log4net.Util;
using System;
using System.IO;

namespace WpfpCloud.Helpers
{
    /// <summary>
    /// log4net pattern converter that ignores its state and writes the current user's local
    /// application-data folder path wherever its pattern token appears.
    /// </summary>
    public class SpecialFolderPatternConverter : PatternConverter
    {
        protected override void Convert(TextWriter writer, object state)
        {
            writer.Write(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData));
        }
    }
}

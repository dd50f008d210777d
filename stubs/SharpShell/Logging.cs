// Stand-in for SharpShell's diagnostics logging: appends errors to SharpShell.log in the
// temporary folder.
using System;
using System.IO;

namespace SharpShell.Diagnostics
{
    public static class Logging
    {
        public static void Error(string message, Exception exception)
        {
            File.AppendAllText(Path.Combine(Path.GetTempPath(), "SharpShell.log"),
                DateTime.Now.ToString("s") + " ERROR " + message + Environment.NewLine + exception + Environment.NewLine);
        }
    }
}

using Microsoft.Win32;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ContextMenuHandler.Tests
{
    public class ShellExtTests
    {
        [Theory]
        [InlineData(null, false)]
        [InlineData("False", false)]
        [InlineData("True", true)]
        public void MenuIsShownOnlyWhileShellExtIsOn(string shellExt, bool shown)
        {
            using (var key = Registry.CurrentUser.CreateSubKey("Software\\briviTec"))
            {
                if (shellExt == null)
                {
                    key.DeleteValue("ShellExt", false);
                }
                else
                {
                    key.SetValue("ShellExt", shellExt);
                }
            }

            var menu = new ContextMenuExtension().QueryContextMenu(new[] { "/tmp" });

            Assert.Equal(shown, menu != null);
        }
    }
}

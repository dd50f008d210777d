/*
 * Tests against the real per-user registry that the context menu appears only when the ShellExt
 * value reads "True", and that a setting under an absent key reads as the given default until it
 * is set. Parallel runs are disabled because every test shares these keys.
 */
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
                    // Passing false makes a missing value no error, so this case covers "never
                    // set".
                    key.DeleteValue("ShellExt", false);
                }
                else
                {
                    key.SetValue("ShellExt", shellExt);
                }
            }

            var menu = new ContextMenuExtension().QueryContextMenu(new[] { "/tmp" });

            // A null result means no menu was offered.
            Assert.Equal(shown, menu != null);
        }

        [Fact]
        public void ASettingUnderAMissingKeyReadsAsTheDefaultAndIsStoredWhenSet()
        {
            // Passing false tolerates an already absent key, so the first read always starts from
            // no key at all.
            Registry.CurrentUser.DeleteSubKeyTree("Software\\briviTec\\New", false);

            Assert.Equal("en", RegistryHelper.ReadRegistryCurrentUser("Software\\briviTec\\New", "lang", "en"));
            RegistryHelper.SetRegistryCurrentUser("Software\\briviTec\\New", "lang", "de");
            Assert.Equal("de", RegistryHelper.ReadRegistryCurrentUser("Software\\briviTec\\New", "lang", "en"));
        }
    }
}

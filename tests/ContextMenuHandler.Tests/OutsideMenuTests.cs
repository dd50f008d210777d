using Xunit;
using static ContextMenuHandler.Tests.Shell;

namespace ContextMenuHandler.Tests
{
    /// <summary>
    /// Items outside the drive: Upload while logged in, and the sync folders decide the rest.
    /// </summary>
    public class OutsideMenuTests
    {
        [Fact]
        public void LoggedInGetsUploadOfTheSelection()
        {
            Client();
            var a = Item("out/a.txt");
            var b = Item("out/b.txt");
            var menu = Menu(a, b);

            Assert.Equal("Upload to briviTec", Tree(menu.Items));
            Click(menu, "Upload to briviTec");
            Assert.Equal(new[] { "Upload|" + a + "|" + b }, Commands());
        }

        [Theory]
        [InlineData("Sync to briviTec", "AddSync|{0}|")]
        [InlineData("Back Up Folder", "AddBackUp|{0}|")]
        public void WithNoSyncFoldersAFolderCanBeSyncedOrBackedUp(string item, string launched)
        {
            Client(logged: "False");
            var folder = Item("out/f", true);
            var menu = Menu(folder);

            Assert.Equal("Sync to briviTec;Back Up Folder", Tree(menu.Items));
            Click(menu, item);
            Assert.Equal(string.Format(launched, folder), Launched());
        }

        [Fact]
        public void SyncRootCanBeRemovedAndAFolderInsideItGetsNothing()
        {
            var root = Item("out/root", true);
            Client(logged: "False", allFolders: root + "|");
            var menu = Menu(root);

            Assert.Equal("Remove from briviTec Sync", Tree(menu.Items));
            Click(menu, "Remove from briviTec Sync");
            Assert.Equal("RemoveSync|" + root + "|", Launched());
            Assert.Empty(Menu(Item("out/root/sub", true).Replace("/sub", "\\sub")).Items);
        }
    }
}

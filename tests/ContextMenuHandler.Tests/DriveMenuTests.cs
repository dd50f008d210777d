using System.Linq;
using Xunit;
using static ContextMenuHandler.Tests.Shell;

namespace ContextMenuHandler.Tests
{
    /// <summary>
    /// Items in the client's drive: the menu follows the client's answers on the pipe.
    /// </summary>
    public class DriveMenuTests
    {
        [Theory]
        [InlineData("false", "Share[Copy Download Link]")]
        [InlineData("true", "Edit document;Share[Copy Download Link]")]
        public void SingleFileGetsShareAndEditWhenTheClientCanEditIt(string editable, string tree)
        {
            Client();
            Answer = request => request.StartsWith("CheckExt|") ? editable : "false";
            var menu = Menu(Item("P:/Docs/a.docx"));

            Assert.Equal(tree, Tree(menu.Items));
            Assert.Contains("CheckExt|docx|", Requests);
            Click(menu, "Share", "Copy Download Link");
            Assert.Equal(new[] { "DownloadLink|/Docs/a.docx|" }, Commands());
        }

        [Fact]
        public void AnswersThatArriveInPiecesAreReadWhole()
        {
            Client();
            Split = true;
            Answer = request => request.StartsWith("CheckExt|") ? "true" : "false";

            Assert.Equal("Edit document;Share[Copy Download Link]", Tree(Menu(Item("P:/Docs/a.docx")).Items));
        }

        [Theory]
        [InlineData("Locked", "Unlock Crypto", "UnlockCrypto")]
        [InlineData("Unlocked", "Lock Crypto", "LockCrypto")]
        [InlineData("UnlockedV2", "Lock Crypto;Share", "ShareCryptoFolder|/Secret|")]
        [InlineData("null", "", null)]
        [InlineData("", "Offline Access", null)]
        public void CryptoFolderGetsTheMenuOfItsState(string state, string tree, string sent)
        {
            Client();
            Answer = request => request.StartsWith("GetIsCrypto|") ? state : "true";
            var menu = Menu(Item("P:/Secret", true));

            Assert.Equal(tree, Tree(menu.Items));
            Assert.Contains("GetIsCrypto|/Secret|", Requests);
            if (sent != null)
            {
                Click(menu, tree.Split(';').Last());
                Assert.Equal(new[] { sent }, Commands());
            }
        }

        [Theory]
        [InlineData("", "Offline Access", "AddRemoteSync|/Docs|")]
        [InlineData("/Docs|/Other|", "Remove Offline Access", "RemoveRemoteSync|/Docs|")]
        public void PlainFolderGetsShareUploadLinkAndOfflineAccessByRemoteFolders(string remoteFolders, string offline, string launched)
        {
            Client(remoteFolders: remoteFolders);
            var menu = Menu(Item("P:/Docs", true));

            Assert.Equal("Share[Copy Download Link;Invite to Folder];Copy Upload Link;" + offline, Tree(menu.Items));
            Click(menu, "Copy Upload Link");
            Assert.Equal(new[] { "UploadLink|/Docs|" }, Commands());
            Click(menu, "Share", "Invite to Folder");
            Assert.Equal("AddShare|/Docs|", Launched());
            Client(remoteFolders: remoteFolders);
            Click(menu, offline);
            Assert.Equal(launched, Launched());
        }

        [Fact]
        public void SeveralFilesGetOneShareWithAllPaths()
        {
            Client();
            var menu = Menu(Item("P:/Docs/a.txt"), Item("P:/Docs/b.txt"));

            Assert.Equal("Share[Copy Download Link]", Tree(menu.Items));
            Click(menu, "Share", "Copy Download Link");
            Assert.Equal(new[] { "DownloadLink|/Docs/a.txt|/Docs/b.txt|" }, Commands());
        }

        [Theory]
        [InlineData("", "Offline Access;Share[Copy Download Link]")]
        [InlineData("/A|/B|", "Remove Offline Access;Share[Copy Download Link]")]
        [InlineData("/A|", "Share[Copy Download Link]")]
        public void SeveralFoldersGetOfflineAccessByRemoteFolders(string remoteFolders, string tree)
        {
            Client(remoteFolders: remoteFolders);
            var menu = Menu(Item("P:/A", true), Item("P:/B", true));

            Assert.Equal(tree, Tree(menu.Items));
            Click(menu, "Share", "Copy Download Link");
            Assert.Equal(new[] { "DownloadLink|/A|/B|" }, Commands());
        }

        [Fact]
        public void MixOfDriveAndOutsideItemsGetsNoMenu()
        {
            Client();

            Assert.Empty(Menu(Item("P:/Docs/a.txt"), Item("out/b.txt")).Items);
            Assert.Empty(Requests);
        }
    }
}

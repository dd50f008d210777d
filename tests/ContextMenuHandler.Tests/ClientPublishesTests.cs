using WpfpCloud.Helpers;
using WpfpCloud.Models;
using WpfpCloud.ViewModels;
using Xunit;
using static ContextMenuHandler.Tests.Shell;

namespace ContextMenuHandler.Tests
{
    /// <summary>
    /// The WPF client publishes its syncs where the context-menu extension reads them.
    /// </summary>
    public class ClientPublishesTests
    {
        [Fact]
        public void SyncsTheClientPublishesDecideTheMenu()
        {
            var root = Item("out/synced", true);
            Client(logged: "False");
            SyncViewModel.SyncCollection.Clear();
            SyncViewModel.SyncCollection.Add(new SyncDataModel { LocalFolderPath = root, RemoteFolderPath = "/Docs", Mode = SyncMode.TwoWay });

            SyncViewModel.UpdateFolderLists();

            Assert.Equal("Remove from briviTec Sync", Tree(Menu(root).Items));
            Assert.Equal("Share[Copy Download Link;Invite to Folder];Copy Upload Link;Remove Offline Access", Tree(Menu(Item("P:/Docs", true)).Items));
        }
    }
}

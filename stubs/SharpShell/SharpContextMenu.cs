// Stand-in for SharpShell's SharpContextMenu base class. Windows Explorer is not here, so the
// part Explorer plays (handing in the selection, asking CanShowMenu, then CreateMenu) is the
// public QueryContextMenu method, called by the example or a test.
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace SharpShell.SharpContextMenu
{
    public abstract class SharpContextMenu
    {
        /// <summary>
        /// The paths of the items the shell's selection holds.
        /// </summary>
        public IEnumerable<string> SelectedItemPaths { get; private set; } = Enumerable.Empty<string>();

        protected abstract bool CanShowMenu();

        protected abstract ContextMenuStrip CreateMenu();

        /// <summary>
        /// Explorer's side: hands in the selection and returns the menu, or null when the
        /// extension does not want to show one.
        /// </summary>
        public ContextMenuStrip QueryContextMenu(IEnumerable<string> selectedItemPaths)
        {
            SelectedItemPaths = selectedItemPaths.ToList();
            return CanShowMenu() ? CreateMenu() : null;
        }
    }
}

// Does Windows Explorer's part for the context-menu extension and no more: hands it the paths
// given on the command line, shows the menu it builds, prints the menu tree, and with
// --click "Item text" performs that item's click.
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using ContextMenuHandler;

namespace ExplorerExample
{
    static class Program
    {
        [STAThread]
        static void Main(string[] args)
        {
            var at = Array.IndexOf(args, "--click");
            var click = at >= 0 && at + 1 < args.Length ? args[at + 1] : null;
            var paths = args.Where((arg, i) => at < 0 || (i != at && i != at + 1)).ToArray();

            var menu = new ContextMenuExtension().QueryContextMenu(paths);
            if (menu == null)
            {
                Console.WriteLine("(no menu)");
                return;
            }

            menu.Show(Point.Empty);
            Application.DoEvents();
            Print(menu.Items, "");

            if (click != null)
            {
                var item = Find(menu.Items, click);
                Console.WriteLine(item == null ? "no item \"" + click + "\"" : "clicked \"" + click + "\"");
                item?.PerformClick();
            }
            menu.Close();
        }

        static void Print(ToolStripItemCollection items, string indent)
        {
            foreach (var item in items.OfType<ToolStripMenuItem>())
            {
                Console.WriteLine(indent + item.Text);
                Print(item.DropDownItems, indent + "  ");
            }
        }

        static ToolStripMenuItem Find(ToolStripItemCollection items, string text)
        {
            foreach (var item in items.OfType<ToolStripMenuItem>())
            {
                var found = item.Text == text ? item : Find(item.DropDownItems, text);
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }
    }
}

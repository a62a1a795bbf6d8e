// A stand-in for Windows Explorer, which hands a selection to the context-menu extension: it asks
// the extension for its menu, prints the entries and clicks the one named on the command line.
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using MisaLin;

namespace Explorer
{
    internal static class Program
    {
        [STAThread]
        private static int Main(string[] args)
        {
            if (args.Length < 2 || !Enum.TryParse(args[0], true, out ContextMenuItem entry))
            {
                Console.Error.WriteLine("usage: Explorer <entry> <path>...  (entry: Lock, Unlock, Hint, Shred, About or Settings)");
                return 2;
            }

            var menu = new ContextMenuExtension().GetMenu(args.Skip(1).Select(Path.GetFullPath).ToList());
            if (menu == null)
            {
                Console.WriteLine("no menu");
                return 1;
            }

            var item = Print(menu.Items, "", entry);
            if (item == null)
            {
                Console.WriteLine($"{entry} is not in the menu");
                return 1;
            }

            Console.WriteLine($"clicking {entry}");
            item.PerformClick();
            return 0;
        }

        /// <summary>
        /// Prints the entries, nested ones indented, and returns the one tagged with the entry.
        /// </summary>
        private static ToolStripMenuItem Print(ToolStripItemCollection items, string indent, ContextMenuItem entry)
        {
            ToolStripMenuItem found = null;
            foreach (ToolStripMenuItem item in items)
            {
                Console.WriteLine($"{indent}{item.Text}");
                if (item.Tag is ContextMenuItem tag && tag == entry)
                    found = item;
                found = Print(item.DropDownItems, indent + "  ", entry) ?? found;
            }

            return found;
        }
    }
}

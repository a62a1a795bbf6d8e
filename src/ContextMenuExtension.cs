using System;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Forms;
using MisaLin.App.About.View;
using MisaLin.App.View;
using MisaLin.App.ViewModel;
using MisaLin.Controllers;
using MisaLin.Properties;
using SharpShell.Attributes;
using SharpShell.SharpContextMenu;
using Application = System.Windows.Application;

namespace MisaLin
{
    /// <summary>
    /// The Explorer context menu for the selected files and folders: a main entry whose sub-entries
    /// open the lock, unlock, hint, shred, about and settings windows, as far as they apply.
    /// </summary>
    [ComVisible(true)]
    [COMServerAssociation(AssociationType.AllFiles)]
    [COMServerAssociation(AssociationType.Directory)]
    public class ContextMenuExtension : SharpContextMenu
    {
        private ContextItemParser _parser;
        private ContextActions _actions;

        protected override bool CanShowMenu()
        {
            _parser = new ContextItemParser(SelectedItemPaths);
            _actions = new ContextActions(_parser);
            return _actions.CanShowContextMenu;
        }

        protected override ContextMenuStrip CreateMenu()
        {
            var main = new ToolStripMenuItem(Resources.MisaLin) { Tag = ContextMenuItem.Main };
            if (_actions.LockFiles || _actions.HasFolders)
                Add(main, ContextMenuItem.Lock, Resources.Lock, () => new LockWindow(new LockViewModel(_parser)).ShowDialog());
            if (_actions.UnlockFiles || _actions.HasFolders)
                Add(main, ContextMenuItem.Unlock, Resources.Unlock, () => new UnlockWindow(new UnlockViewModel(_parser)).ShowDialog());
            if (_actions.UnlockFiles)
                Add(main, ContextMenuItem.Hint, Resources.Hint, () => UnlockViewModel.ShowHint(_parser.LockedFiles[0].Filename, null));
            if (_actions.ShredFiles)
                Add(main, ContextMenuItem.Shred, Resources.Shred, () => new ShredWindow(new ShredViewModel(_parser)).ShowDialog());
            Add(main, ContextMenuItem.About, Resources.About, () => new AboutView().ShowDialog());
            Add(main, ContextMenuItem.Settings, Resources.Settings, () =>
            {
                var options = new OptionsViewModel();
                options.Load();
                new OptionsWindow(options).ShowDialog();
            });

            var menu = new ContextMenuStrip();
            menu.Items.Add(main);
            return menu;
        }

        /// <summary>
        /// Adds a sub-entry whose click first makes sure the windows have a WPF application holding
        /// the theme, since Explorer provides none and their static resources come from it. The pack
        /// URI is built only once the application exists, which registers the pack scheme.
        /// </summary>
        private static void Add(ToolStripMenuItem parent, ContextMenuItem item, string text, Action show)
        {
            parent.DropDownItems.Add(new ToolStripMenuItem(text, null, (s, e) =>
            {
                if (Application.Current == null)
                    new Application { ShutdownMode = ShutdownMode.OnExplicitShutdown };
                var theme = new Uri("pack://application:,,,/MisaLin;component/UI/Theme.xaml");
                var dictionaries = Application.Current.Resources.MergedDictionaries;
                if (!dictionaries.Any(d => d.Source == theme))
                    dictionaries.Add(new ResourceDictionary { Source = theme });
                show();
            }) { Tag = item });
        }
    }
}

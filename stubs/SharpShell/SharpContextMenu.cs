// A small stand-in for the SharpShell library, which is not served here. It holds only what the
// extension uses, written from its callers: the context-menu base class and the association attribute.
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace SharpShell.SharpContextMenu
{
    /// <summary>
    /// Base of a shell context-menu extension: the host hands it the selection and asks for its menu.
    /// </summary>
    public abstract class SharpContextMenu
    {
        protected IEnumerable<string> SelectedItemPaths { get; private set; }

        protected abstract bool CanShowMenu();

        protected abstract ContextMenuStrip CreateMenu();

        /// <summary>
        /// Returns the menu for the selected paths, or null when the extension shows none.
        /// </summary>
        public ContextMenuStrip GetMenu(IEnumerable<string> selectedItemPaths)
        {
            SelectedItemPaths = selectedItemPaths;
            return CanShowMenu() ? CreateMenu() : null;
        }
    }
}

namespace SharpShell.Attributes
{
    public enum AssociationType
    {
        AllFiles,
        Directory,
    }

    /// <summary>
    /// Names the kinds of shell item the extension is registered for.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class COMServerAssociationAttribute : Attribute
    {
        public COMServerAssociationAttribute(AssociationType associationType, params string[] associations)
        {
        }
    }
}

/*
 * Names the context menu entries, from main and lock to settings.
 */
namespace MisaLin
{
    public enum ContextMenuItem
    {
        Main,
        Lock,
        Unlock,
        Hint,
        Shred,
        About,
        Settings,
    }
}

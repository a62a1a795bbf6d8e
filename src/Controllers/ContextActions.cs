/*
 * Works out which context-menu actions apply from an IContextItemParser's lists, computing the
 * flags once in the constructor. ParseActions resets and recomputes the flags, and
 * CanShowContextMenu reads them.
 */
namespace MisaLin.Controllers
{
    internal class ContextActions
    {
        private readonly IContextItemParser _itemParser;

        public bool CanLockFiles { get; set; }
        public bool CanUnlockFiles { get; set; }
        public bool CanLockFolders { get; set; }
        public bool CanUnlockFolders { get; set; }
        public bool CanShowContextMenu
        {
            get
            {
                // The menu shows when there is anything to lock or unlock, or any folder; this is
                // the same test that sets ShredFiles.
                if (LockFiles || UnlockFiles || HasFolders) return true;

                return false;
            }
        }

        public ContextActions(IContextItemParser contextItemParser)
        {
            _itemParser = contextItemParser;
            ParseActions();
        }

        private void ParseActions()
        {
            HasFolders = false;
            LockFiles = false;
            UnlockFiles = false;
            ShredFiles = false;

            // Each list enables the opposite action: locked files can be unlocked and unlocked
            // files can be locked. For example, a selection of one locked file gives UnlockFiles
            // and ShredFiles true, and LockFiles and HasFolders false.
            if (_itemParser.LockedFiles.Count > 0) UnlockFiles = true;
            if (_itemParser.UnlockedFiles.Count > 0) LockFiles = true;
            HasFolders = _itemParser.Folders.Count > 0;
            ShredFiles = LockFiles || UnlockFiles || HasFolders;

        }

        public bool LockFiles { get; set; }

        public bool UnlockFiles { get; set; }

        public bool HasFolders { get; set; }

        public bool ShredFiles { get; set; }
    }
}

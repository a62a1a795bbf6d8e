/*
 * View model that fills Files once, in the constructor, from a ContextItemParser's results and
 * chooses the list by mode. TitleText tells bound views when it changes.
 */
using System.Collections.Generic;
using MisaLin.Controllers;
using MisaLin.Framework;

namespace MisaLin.App.ViewModel
{
    public class FileDrillViewModel : ObservableObject
    {
        public enum Mode { Lock,Unlock,Both}
        private string _titleText;
        private readonly ContextItemParser _contextItemParser;
        private readonly Mode _mode;
        public string TitleText
        {
            get => _titleText;
            set
            {
                _titleText = value;
                RaisePropertyChangedEvent("TitleText");
            }
        }

        /// <summary>
        /// A plain List raises no change events, so the items must be in place before a view binds;
        /// the constructor fills the list before any view receives this model.
        /// </summary>
        public List<FileItem> Files { get; set; } = new List<FileItem>();

        public FileDrillViewModel(Mode mode, ContextItemParser contextItemParser)
        {
            _mode = mode;
            _contextItemParser = contextItemParser;
            ParseFilesAndBuildItemSource();
        }

        private void ParseFilesAndBuildItemSource()
        {
            // Lock mode lists the unlocked files, since those are what can be locked, and Unlock
            // mode lists the locked files.
            if (_mode == Mode.Lock)
            {
                foreach (var fileItem in _contextItemParser.UnlockedFiles)
                {
                    Files.Add(fileItem);
                }
            }
            else if (_mode == Mode.Unlock)
            {
                foreach (var fileItem in _contextItemParser.LockedFiles)
                {
                    Files.Add(fileItem);
                }
            }
        }
    }
}

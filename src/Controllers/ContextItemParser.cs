/*
 * Sorts a set of selected paths into folders, locked files and unlocked files, adds up the file
 * sizes and attaches a shell icon to each file. The constructor runs the deep parse, which also
 * walks the selected folders recursively. Both parse methods first reset the three lists and
 * SizeOnDisk, then pass each file to AddFile. AddFile classifies the file by extension and gets
 * its icon from FindAssociatedIcon, which caches icons per extension across all instances.
 * FileItem holds one file's path parts, size, icon, and the processing status that views observe.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Interop;
using System.Windows.Media.Imaging;
using MisaLin.Framework;
using MisaLin.Utils;
using Microsoft.Win32;

namespace MisaLin.Controllers
{
    public class ContextItemParser : IContextItemParser
    {
        /// <summary>
        /// Kept so that a later call to either parse method reparses the same selection.
        /// </summary>
        private IEnumerable<string> _sourcePaths;
        /// <summary>
        /// Static, so the cache is shared by every parser and lasts for the whole process.
        /// </summary>
        private static readonly Dictionary<string, BitmapSource> _icons = new Dictionary<string, BitmapSource>();
        public long SizeOnDisk { get; set; }
        public List<FileItem> UnlockedFiles { get; set; } = new List<FileItem>();
        public List<FileItem> LockedFiles { get; set; } = new List<FileItem>();
        public List<string> Folders { get; set; } = new List<string>();

        public ContextItemParser(IEnumerable<string> itemPaths)
        {
            _sourcePaths = itemPaths;
            DeepParseSelectedItems();
        }

        /// <summary>
        /// Lists only the selected items themselves; folders are not walked.
        /// </summary>
        public void ShallowParseSelectedItems()
        {
            // Clearing first lets this run after the constructor's deep parse without doubling
            // entries.
            Folders.Clear();
            UnlockedFiles.Clear();
            LockedFiles.Clear();
            SizeOnDisk = 0;


            foreach (var path in _sourcePaths)
            {
                // File.GetAttributes throws for a path that doesn't exist, and nothing here
                // catches it, so one vanished selection ends the parse with an exception.
                var attr = File.GetAttributes(path);

                if (attr.HasFlag(FileAttributes.Directory))
                {
                    Folders.Add(path);
                    continue;
                }

                AddFile(path);

            }
        }

        public void DeepParseSelectedItems()
        {
            Folders.Clear();
            UnlockedFiles.Clear();
            LockedFiles.Clear();
            SizeOnDisk = 0;

            foreach (var path in _sourcePaths)
            {
                var attr = File.GetAttributes(path);

                if (attr.HasFlag(FileAttributes.Directory))
                {
                    if (Directory.Exists(path))
                    {
                        // Only the selected top-level folders go into Folders; subfolders found
                        // later are walked but not listed.
                        Folders.Add(path);
                    }

                    continue;
                }

                AddFile(path);

            }

            // Folders are walked after all directly selected files are added, so those files come
            // first in each list.
            foreach (var folder in Folders)
            {
                GetAllFilesFromFolder(folder);
            }
        }

        private void AddFile(string path)
        {
            // A path that isn't an existing file is skipped without logging.
            if (!File.Exists(path)) return;
            try
            {
                var fileInfo = new FileInfo(path);
                var size = fileInfo.Length;
                // The icon is fetched before the size is added, so if the icon lookup throws, the
                // file is only logged, and neither counted nor listed.
                var icon = FindAssociatedIcon(fileInfo);
                SizeOnDisk += size;
                // The end of the full path is matched against the resource extension with a
                // case-sensitive comparison, so a file whose extension differs only in case counts
                // as unlocked.
                if (path.EndsWith(Properties.Resources.GVExtension))
                {
                    LockedFiles.Add(new FileItem() { Filename = path, Size = size, ItemIcon = icon });
                    return;
                }

                UnlockedFiles.Add(new FileItem() { Filename = path, Size = size, ItemIcon = icon });
            }
            catch (Exception ex)
            {
                Logger.Instance.Log(ex);
            }
        }

        private BitmapSource FindAssociatedIcon(FileInfo file)
        {
            // Keyed by the extension as written, so different casing makes separate entries, and
            // every file with the same extension gets the icon of the first such file seen.
            var key = file.Extension;
            if (_icons.ContainsKey(key))
            {
                return _icons[key];
            }

            var icon = System.Drawing.Icon.ExtractAssociatedIcon(file.FullName);

            var imgSource = Imaging.CreateBitmapSourceFromHIcon(
                icon.Handle,
                System.Windows.Int32Rect.Empty,
                BitmapSizeOptions.FromEmptyOptions());

            // The GDI icon is disposed once converted; the cached BitmapSource is what the items
            // keep.
            icon.Dispose();

            _icons[key] = imgSource;

            return imgSource;
        }

        private void GetAllFilesFromFolder(string folder)
        {
            try
            {
                // Files in a folder are added before its subfolders are walked; a selected folder
                // holding a.txt and sub\b.txt lists a.txt, then b.txt.
                foreach (var file in Directory.GetFiles(folder))
                {
                    AddFile(file);
                }

                foreach (var subFolder in Directory.GetDirectories(folder))
                {
                    GetAllFilesFromFolder(subFolder);
                }
            }
            catch (Exception ex)
            {
                // An error listing this folder's files or subfolders is logged and ends the walk
                // of this folder only. Sibling and parent folders go on, because each recursive
                // call has its own catch.
                Logger.Instance.Log(ex);
            }
        }
    }

    public class FileItem : ObservableObject
    {
        public string Filename
        {
            get => _filename;
            set
            {
                _filename = value;
                // Setting Filename also derives the folder and the name; for example,
                // C:\docs\a.txt gives FilePath C:\docs and Name a.txt.
                FilePath = Path.GetDirectoryName(value);
                Name = Path.GetFileName(value);
            }
        }
        public string FilePath { get; set; }
        public string Name { get; set; }

        public long Size { get; set; }
        /// <summary>
        /// Formatted from Size on each read.
        /// </summary>
        public string SizeAsString => Security.Tools.ByteSize.FromBytes(Size).ToString();

        private string _filename;
        private bool _succeeded;
        private bool _processed;
        private bool _processing;
        /// <summary>
        /// Unlike the path parts and Size, these status properties raise change events, so list
        /// rows update while processing runs.
        /// </summary>
        public bool Succeeded { get => _succeeded; set { _succeeded = value; RaisePropertyChangedEvent("Succeeded"); } }
        public bool Processed { get => _processed; set { _processed = value; RaisePropertyChangedEvent("Processed"); } }
        public bool Processing { get => _processing; set { _processing = value; RaisePropertyChangedEvent("Processing"); } }
        private string _message;
        public string Message { get => _message; set { _message = value; RaisePropertyChangedEvent("Message"); } }

        public BitmapSource ItemIcon { get; set; }
        private FileAttributes Attributes { get; set; }
    }
}

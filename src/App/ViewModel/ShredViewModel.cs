/*
 * Drives the shred dialog over the lock-state files found by the parser, grouped by folder for
 * display. Items can be removed before shredding, which keeps the remaining count, the overview
 * text and HasFilesToProcess in step. ShredCommand overwrites each existing file on a worker
 * thread, updating each item's flags as it goes; if every listed file is gone it also deletes
 * selected folders that hold no files. A message window then reports stop, full success or the
 * failure count, and HasFilesToProcess is recomputed so a retry covers only unfinished items.
 */
using MisaLin.Controllers;
using MisaLin.App.Messages;
using MisaLin.Framework;
using System.Windows.Input;
using System.Windows;
using System.Windows.Data;
using System.Linq;
using System;
using MisaLin.Security.Shredder;
using System.Threading.Tasks;
using System.IO;
using System.Collections.ObjectModel;
using MisaLin.Properties;
using MisaLin.Utils;

namespace MisaLin.App.ViewModel
{
    public class ShredViewModel : ObservableObject
    {
        private bool _processing;
        private int _numberOfFilesToShred;
        private bool _hasFilesToProcess;
        private string _overviewText;
        /// <summary>
        /// Supplies the file lists and selected folders; it is read in the constructor and again
        /// when deleting folders.
        /// </summary>
        protected ContextItemParser _contextItemParser;

        public bool Processing
        {
            get
            {
                return _processing;
            }

            set
            {
                _processing = value;
                RaisePropertyChangedEvent(nameof(Processing));
            }
        }

        /// <summary>
        /// Starts as the item count and is decremented per successful shred and per unshredded
        /// item removed, so it shows what remains.
        /// </summary>
        public int NumberOfFilesToShred
        {
            get
            {
                return _numberOfFilesToShred;
            }

            set
            {
                _numberOfFilesToShred = value;
                RaisePropertyChangedEvent(nameof(NumberOfFilesToShred));
            }
        }

        public bool HasFilesToProcess
        {
            get
            {
                return _hasFilesToProcess;
            }

            set
            {
                _hasFilesToProcess = value;
                RaisePropertyChangedEvent(nameof(HasFilesToProcess));
            }
        }

        public string OverviewText
        {
            get
            {
                return _overviewText;
            }

            set
            {
                _overviewText = value;
                RaisePropertyChangedEvent(nameof(OverviewText));
            }
        }

        public ObservableCollection<FileItem> ShredItems { get; set; }
        public FileItem SelectedItem { get; set; }

        public ICommand ShredCommand { get; set; }
        public ICommand RemoveFileCommand { get; set; }
        public ProgressViewModel Progress { get; set; } = new ProgressViewModel();
        /// <summary>
        /// Passed to FileDestroyer for progress within a single file, while Progress tracks the
        /// count of files.
        /// </summary>
        public ProgressViewModel LongRunningProgressViewModel { get; set; } = new ProgressViewModel();

        public ShredViewModel(ContextItemParser contextItemParser)
        {
            // Both unlocked and locked files are shredded alike, so they share one collection.
            ShredItems = new ObservableCollection<FileItem>();

            _contextItemParser = contextItemParser;
            ShredCommand = new RelayCommand(param => OnShredCommand(param));
            RemoveFileCommand = new RelayCommand(param => OnRemoveFileCommand(param));

            // Add unlocked files
            foreach (var file in _contextItemParser.UnlockedFiles)
            {
                ShredItems.Add(file);
            }

            // Add locked files
            foreach (var file in _contextItemParser.LockedFiles)
            {
                ShredItems.Add(file);
            }

            // Both depend on ShredItems, so they run after it is filled.
            UpdateOverviewText();
            SeeIfThereIsSomethingToDo();

            // Add the grouping
            var collectionView = CollectionViewSource.GetDefaultView(ShredItems);
            // Groups the default view by each item's FilePath value, one group per folder.
            var groupDescription = new PropertyGroupDescription("FilePath");
            collectionView.GroupDescriptions.Add(groupDescription);

            NumberOfFilesToShred = ShredItems.Count;
        }

        /// <summary>
        /// Takes the FileItem from the command parameter, for the per-row remove button.
        /// </summary>
        private void OnRemoveFileCommand(object param)
        {
            // Blocked while shredding, like RemoveSelectedItem below.
            if (param is FileItem item && !Processing)
            {
                ShredItems.Remove(item);
                if (!item.Succeeded)
                    NumberOfFilesToShred--;
                // Raised so views bound to SelectedItem re-read it after the collection changed.
                RaisePropertyChangedEvent(nameof(SelectedItem));
                UpdateOverviewText();

                SeeIfThereIsSomethingToDo();
            }
        }

        /// <summary>
        /// Same bookkeeping as OnRemoveFileCommand, but for the item selected in the list.
        /// </summary>
        public void RemoveSelectedItem()
        {
            if (SelectedItem != null && !Processing)
            {
                // Read before Remove, while SelectedItem still refers to the item being removed.
                if (!SelectedItem.Succeeded)
                    NumberOfFilesToShred--;
                ShredItems.Remove(SelectedItem);
                RaisePropertyChangedEvent(nameof(SelectedItem));
                UpdateOverviewText();

                SeeIfThereIsSomethingToDo();
            }
        }

        private void UpdateOverviewText()
        {
            OverviewText = $"{ShredItems.Count} {Resources.Files.ToLower()}";
        }

        private void SeeIfThereIsSomethingToDo()
        {
            // False for an empty list or when every item has succeeded, which leaves nothing to
            // shred.
            HasFilesToProcess = ShredItems.Any(p => !p.Succeeded);
        }

        /// <summary>
        /// The parameter is expected to be the dialog window, used as message owner and refocused
        /// afterwards.
        /// </summary>
        private async void OnShredCommand(object param)
        {
            var numberOfFilesShredded = 0;
            var numberOfFilesFailed = 0;
            var parent = param as Window;

            // Reset before the run so the per-file bar starts empty.
            LongRunningProgressViewModel.Reset();
            try
            {
                await Task.Run(() =>
                {
                    using (Progress.CancellationTokenSource = new System.Threading.CancellationTokenSource())
                    {
                        // Set inside the worker so removals are blocked for the whole loop.
                        Processing = true;

                        Progress.Reset();
                        // The maximum counts every listed item, including ones already gone from
                        // disk.
                        Progress.ProgressMax = ShredItems.Count;

                        foreach (var file in ShredItems)
                        {
                            // A file already missing, e.g. shredded in an earlier run, counts as
                            // shredded so that later run can still reach the all-done branch.
                            if (!File.Exists(file.Filename))
                            {
                                numberOfFilesShredded++;
                                continue;
                            }

                            file.Processing = true;
                            Progress.ProgressLabel = $"{Resources.Shredding}: {Path.GetFileName(file.Filename)}";
                            // Runs synchronously on the worker thread, so file.Processing stays
                            // true for the whole overwrite.
                            var shredResult = FileDestroyer.Instance.Destroy(file.Filename, DestructionType.DoD, LongRunningProgressViewModel);

                            file.Processed = true;
                            if (shredResult == DestroyResult.Success)
                            {
                                file.Succeeded = true;
                                numberOfFilesShredded++;
                                // Only a success lowers the remaining count; failures stay
                                // counted.
                                NumberOfFilesToShred--;
                            }
                            else
                            {
                                file.Succeeded = false;
                                // The failure shown beside the item is the result's enum name.
                                file.Message = shredResult.ToString();
                                numberOfFilesFailed++;
                            }

                            file.Processing = false;

                            // Checked after the item's flags are set, so a cancel always leaves
                            // the current file fully recorded.
                            if (Progress.CancellationTokenSource.IsCancellationRequested)
                                throw new TaskCanceledException();

                            Progress.ProgressCurrent++;
                        }

                        // Folders are touched only when every listed file is gone. Example: 4
                        // items, 1 missing, 2 shredded, 1 failed gives 3 of 4, so all folders
                        // stay.
                        if (numberOfFilesShredded == ShredItems.Count)
                        {
                            // Remove folders
                            foreach (var folder in _contextItemParser.Folders)
                            {
                                // Only folders with no files anywhere inside are deleted, so a
                                // file the user took out of the list is kept; the recursive
                                // delete then removes the empty subfolders.
                                if (!System.IO.Directory.EnumerateFiles(folder, "*", SearchOption.AllDirectories).Any())
                                {
                                    System.IO.Directory.Delete(folder, recursive: true);
                                }
                            }
                        }
                    }
                });
            }
            catch (TaskCanceledException)
            {
                // Ending via cancel skips folder removal; the stop message comes from the finally
                // block through Progress.Cancelled.
                Progress.Reset();
            }
            catch (Exception ex)
            {
                // Any other error, for example from folder deletion, is logged and the finally
                // block still reports.
                Logger.Instance.Log(ex, true);
            }
            finally
            {
                Processing = false;
                // Clears the busy mark left on an item when the loop ended by an exception.
                foreach (var file in ShredItems)
                    file.Processing = false;

                // Checked first because a cancelled run also has fewer shredded than listed files.
                if (Progress.Cancelled)
                {
                    var messageWindow = new MessageWindow(new MessageWindowViewModel() { Message = Resources.FileShredderWasStopped, IsError = true })
                    {
                        Owner = parent
                    };
                    messageWindow.ShowDialog();
                    // Cleared so the next run does not report a stop again.
                    Progress.Cancelled = false;
                }
                else if (numberOfFilesShredded == ShredItems.Count)
                {
                    var messageWindow = new MessageWindow(new MessageWindowViewModel() { Message = Resources.AllFilesShredded, IsError = false })
                    {
                        Owner = parent
                    };
                    messageWindow.ShowDialog();
                    parent.Focus();
                }
                else
                {
                    var failedText = numberOfFilesFailed == 1 ? Resources.FileFailedToShred : Resources.FilesFailedToShred;
                    var messageWindow = new MessageWindow(new MessageWindowViewModel() { Message = $"{numberOfFilesFailed} {failedText}", IsError = true })
                    {
                        Owner = parent
                    };
                    messageWindow.ShowDialog();
                    parent.Focus();
                }

                // After a partial run only failed items keep the shred action enabled.
                SeeIfThereIsSomethingToDo();
            }
        }
    }
}

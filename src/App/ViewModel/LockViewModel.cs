/*
 * Drives the lock dialog: the constructor loads saved options and builds a summary line, and
 * LockCommand validates the password, expands the selection and encrypts each pending file on a
 * worker thread. Progress and cancellation go through the shared ProgressViewModel, whose token
 * source lives only for the loop. Outcomes are gathered into Result rows; any failure opens a
 * ResultsWindow with them, otherwise a MessageWindow reports the count. The owning window closes
 * afterwards unless some file failed, so failed files can be retried while earlier successes stay
 * marked.
 */
using MisaLin.App.ViewModel;
using MisaLin.App.Messages;
using MisaLin.Controllers;
using MisaLin.Framework;
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using MisaLin.Security.Enums;
using MisaLin.Security;
using MisaLin.Security.Tools;
using MisaLin.Properties;
using MisaLin.App.Model;
using MisaLin.App.View;

namespace MisaLin.App.ViewModel
{
    public class LockViewModel : ViewModelBase
    {
        public ICommand LockCommand { get; set; }
        /// <summary>
        /// Load is called in the constructor, so the encryption flags reflect the saved options
        /// when LockCommand runs.
        /// </summary>
        public OptionsViewModel OptionsViewModel{ get; set; } = new OptionsViewModel();

        public LockViewModel(ContextItemParser contextItemParser)
        {
            _contextItemParser = contextItemParser;
            OptionsViewModel.Load();
            LockCommand = new RelayCommand(param => OnLockCommand(param));

            // Produces e.g. "size(12 MB)", with the formatting left to ByteSize.
            var size = Resources.Size.ToLower() + "(" + ByteSize.FromBytes(_contextItemParser.SizeOnDisk).ToString() + ")";

            // Counts come from the parser before DeepParseSelectedItems runs, so they describe the
            // selection as first parsed.
            OverviewText = $"{_contextItemParser.UnlockedFiles.Count} {Resources.Files.ToLower()}, {_contextItemParser.Folders.Count} {Resources.Folders.ToLower()}, {size}";
            TitleText = Resources.Lock;
        }

        /// <summary>
        /// The command parameter is expected to be the dialog window; it becomes the owner of every
        /// message shown and is closed at the end.
        /// </summary>
        private async void OnLockCommand(object param)
        {
            _parentWindow = param as Window;

            // Locking checks Password against ConfirmPassword; on failure a message has already
            // been shown, so nothing else happens.
            if (!ValidatePassword(true, _parentWindow))
                return;

            // Expands the selected items so UnlockedFiles holds every file to encrypt before the
            // progress maximum is taken from its count.
            _contextItemParser.DeepParseSelectedItems();

            var results = new List<Model.Result>();

            ProgressViewModel.ProgressMax = _contextItemParser.UnlockedFiles.Count;
            ProgressViewModel.ProgressCurrent = 0;

            Processing = true;
            int numberOfErrors = 0;
            int numberOfSucceeded = 0;
            try
            {
                // The counters and the results list are written only inside this lambda and read
                // after the await, so the summary sees the final values.
                await Task.Run(() =>
                {
                    // The source is disposed when the loop ends or throws, so Cancelled on
                    // ProgressViewModel only reaches it while encryption is running.
                    using (ProgressViewModel.CancellationTokenSource = new System.Threading.CancellationTokenSource())
                    {
                        foreach (var unlockedFile in _contextItemParser.UnlockedFiles)
                        {
                            // Files that succeeded in an earlier run of this dialog are counted
                            // again without being re-encrypted. Example: 3 files, 1 done before, 2
                            // now succeed gives numberOfSucceeded 3.
                            if (unlockedFile.Succeeded)
                            {
                                numberOfSucceeded++;
                                continue;
                            }

                            ProgressViewModel.ProgressLabel = $"{Resources.Locking}: {System.IO.Path.GetFileName(unlockedFile.Filename)}";

                            // The source file is kept unless DeleteSourceFile is on; newFileName
                            // is not used here, and ex carries the error text for the results row.
                            var result = SecurityContext.Instance.EncryptFile(Password, PasswordHint, unlockedFile.Filename, OptionsViewModel.EncryptFilename, OptionsViewModel.KeepFileExtension, !OptionsViewModel.DeleteSourceFile, out string newFileName, out string ex);

                            if (result == FileEncryptionResult.Success)
                            {
                                numberOfSucceeded++;
                                unlockedFile.Succeeded = true;

                                results.Add(new Model.Result()
                                {
                                    Status = Resources.OK,
                                    Asset = unlockedFile.Filename,
                                    IsSuccess = true,
                                    Description = EncryptionResultConverter.EncryptionResultToString(result)
                                });
                            }
                            else
                            {
                                numberOfErrors++;
                                unlockedFile.Succeeded = false;
                                results.Add(new Model.Result()
                                {
                                    IsSuccess = false,
                                    Status = Resources.Error,
                                    Asset = unlockedFile.Filename,
                                    Description = EncryptionResultConverter.EncryptionResultToString(result),
                                    ExceptionMessage = ex
                                });
                            }

                            // Cancellation is checked only after a file finishes, so the current
                            // file is always completed and recorded before the loop stops.
                            if (ProgressViewModel.CancellationTokenSource.IsCancellationRequested)
                                throw new TaskCanceledException();

                            ProgressViewModel.ProgressCurrent++;
                        }
                    }
                });

                // With mixed results the subtitle reads e.g. "2 files successfully locked 1 file
                // failed to lock"; the trailing space below separates the two parts.
                if (numberOfErrors > 0)
                {
                    var message = string.Empty;
                    if (numberOfSucceeded > 0)
                    {
                        message = numberOfSucceeded == 1 ? $"{numberOfSucceeded} {Resources.FileSuccessfullyLocked} " : $"{numberOfSucceeded} {Resources.FilesSuccessfullyLocked} ";
                    }

                    string failedText = numberOfErrors == 1 ? Resources.FileFailedToLock : Resources.FilesFailedToLock;
                    message += $"{numberOfErrors} {failedText}";

                    var resultsWindow = new ResultsWindow(new ResultsViewModel()
                    {
                        Results = results,
                        Title = Resources.Error,
                        SubTitle = message
                    })
                    {
                        Owner = _parentWindow
                    };
                    resultsWindow.ShowDialog();
                }
                else
                {
                    // Zero files also takes the plural form, e.g. "0 files successfully locked".
                    var message = numberOfSucceeded == 1 ? $"{numberOfSucceeded} {Resources.FileSuccessfullyLocked}" : $"{numberOfSucceeded} {Resources.FilesSuccessfullyLocked}";

                    var messageWindow = new MessageWindow(new MessageWindowViewModel() { Message = message })
                    {
                        Owner = _parentWindow
                    };
                    messageWindow.ShowDialog();
                }
            }
            catch (TaskCanceledException)
            {
                // The finally block also calls Reset; this one clears the bar before the stop
                // message is shown modally.
                ProgressViewModel.Reset();

                var messageWindow = new MessageWindow(new MessageWindowViewModel() { Message = Resources.LockingWasStopped, IsError = true })
                {
                    Owner = _parentWindow
                };
                messageWindow.ShowDialog();
            }
            finally
            {
                Processing = false;
                ProgressViewModel.Reset();

                // A cancelled run with no failures also closes the window after the stop message.
                if (numberOfErrors == 0)
                {
                    _parentWindow.Close();
                }
            }
        }

        /// <summary>
        /// Opens the per-file view in Lock mode over the same parser, so it shows the same file
        /// items as this dialog.
        /// </summary>
        protected override void OnDrillToFilesCommand(object param)
        {
            var fileDrillView = new FileDrillView(new FileDrillViewModel(FileDrillViewModel.Mode.Lock, _contextItemParser) { TitleText = TitleText })
            {
                Owner = param as Window
            };
            fileDrillView.ShowDialog();
        }
    }
}

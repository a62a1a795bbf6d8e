/*
 * Drives the unlock dialog, mirroring locking: the constructor loads saved options and builds a
 * summary of the locked files, and UnlockCommand checks the password, expands the selection and
 * decrypts each pending file on a worker thread with shared progress and cancellation. Outcomes
 * become Result rows shown in a ResultsWindow when any file failed, otherwise a count appears in a
 * MessageWindow. The window closes unless some file failed. ShowHint reads the hint stored in a
 * locked file and can be used from other views since it is static.
 */
using MisaLin.Security;
using MisaLin.App.Messages;
using MisaLin.Controllers;
using MisaLin.Framework;
using MisaLin.Properties;
using MisaLin.Security.Enums;
using MisaLin.Security.Tools;
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Input;
using System.Threading.Tasks;
using MisaLin.App.Model;
using MisaLin.App.View;

namespace MisaLin.App.ViewModel
{
    public class UnlockViewModel : ViewModelBase
    {
        public ICommand UnlockCommand { get; set; }
        public ICommand ShowHintCommand { get; set; }

        public OptionsViewModel OptionsViewModel { get; set; } = new OptionsViewModel();

        public UnlockViewModel(ContextItemParser contextItemParser)
        {
            _contextItemParser = contextItemParser;
            // Loaded here so UnlockToCopy reflects saved options when decrypting.
            OptionsViewModel.Load();

            var size = Resources.Size.ToLower() + "(" + ByteSize.FromBytes(_contextItemParser.SizeOnDisk).ToString() + ")";

            UnlockCommand = new RelayCommand(param => OnUnlockCommand(param));
            ShowHintCommand = new RelayCommand(param => OnShowHintCommand());

            // Counts the locked files and folders from the initial parse, before any deep parse.
            OverviewText = $"{_contextItemParser.LockedFiles.Count} {Resources.Files.ToLower()}, {_contextItemParser.Folders.Count} {Resources.Folders.ToLower()}, {size}";
            TitleText = Resources.Unlock;
        }

        /// <summary>
        /// The parameter is expected to be the dialog window, which owns messages and is closed at
        /// the end.
        /// </summary>
        private async void OnUnlockCommand(object param)
        {
            var numberOfErrors = 0;
            var numberOfSucceeded = 0;
            _parentWindow = param as Window;

            // Unlocking has no confirmation field, so the password is checked only against the
            // general rules.
            if (!ValidatePassword(false, _parentWindow))
                return;

            // Fills LockedFiles with every file under the selection before its count becomes the
            // progress maximum.
            _contextItemParser.DeepParseSelectedItems();

            var results = new List<Model.Result>();
            // Collects the decrypted file names reported back by DecryptFile.
            List<string> succeeded = new List<string>();

            ProgressViewModel.ProgressMax = _contextItemParser.LockedFiles.Count;
            ProgressViewModel.ProgressCurrent = 0;

            Processing = true;


            try
            {
                await Task.Run(() =>
                {
                    // The token source exists only for this loop and is disposed on completion or
                    // cancel.
                    using (ProgressViewModel.CancellationTokenSource = new System.Threading.CancellationTokenSource())
                    {
                        foreach (var lockedFile in _contextItemParser.LockedFiles)
                        {
                            // Files unlocked in an earlier run are counted but not decrypted
                            // again.
                            if (lockedFile.Succeeded)
                            {
                                numberOfSucceeded++;
                                continue;
                            }

                            ProgressViewModel.ProgressLabel = $"{Resources.Unlocking}: {System.IO.Path.GetFileName(lockedFile.Filename)}";

                            // With UnlockToCopy the decrypted output goes to a new file whose name
                            // comes back in newFileName.
                            var result = SecurityContext.Instance.DecryptFile(Password, lockedFile.Filename, OptionsViewModel.UnlockToCopy, out string newFileName, out string ex);

                            if (result == FileEncryptionResult.Success)
                            {
                                numberOfSucceeded++;
                                lockedFile.Succeeded = true;
                                succeeded.Add(newFileName);

                                results.Add(new Model.Result()
                                {
                                    Status = Resources.OK,
                                    Asset = lockedFile.Filename,
                                    IsSuccess = true,
                                    Description = EncryptionResultConverter.EncryptionResultToString(result)
                                });
                            }
                            else
                            {
                                numberOfErrors++;
                                lockedFile.Succeeded = false;

                                results.Add(new Model.Result()
                                {
                                    IsSuccess = false,
                                    Status = Resources.Error,
                                    Asset = lockedFile.Filename,
                                    Description = EncryptionResultConverter.EncryptionResultToString(result),
                                    ExceptionMessage = ex
                                });
                            }

                            // Polled after each file, so the current file is always decrypted and
                            // recorded before stopping.
                            if (ProgressViewModel.CancellationTokenSource.IsCancellationRequested)
                                throw new TaskCanceledException();

                            ProgressViewModel.ProgressCurrent++;
                        }
                    }
                });

                // Example: 4 files, 3 unlocked and 1 failed gives the subtitle "3 files
                // successfully unlocked 1 file failed to unlock".
                if (numberOfErrors > 0)
                {
                    var message = string.Empty;
                    // The count includes files unlocked in earlier runs, as in the message below.
                    if (numberOfSucceeded > 0)
                    {
                        message = numberOfSucceeded == 1 ? $"{numberOfSucceeded} {Resources.FileSuccessfullyUnlocked} " : $"{numberOfSucceeded} {Resources.FilesSuccessfullyUnlocked} ";
                    }

                    string failedText = numberOfErrors == 1 ? Resources.FileFailedToUnlock : Resources.FilesFailedToUnlock;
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
                    // Only exactly one file uses the singular text; zero uses the plural.
                    var message = numberOfSucceeded == 1 ? $"{numberOfSucceeded} {Resources.FileSuccessfullyUnlocked}" :
                        $"{numberOfSucceeded} {Resources.FilesSuccessfullyUnlocked}";

                    var messageWindow = new MessageWindow(new MessageWindowViewModel() { Message = message })
                    {
                        Owner = _parentWindow
                    };
                    messageWindow.ShowDialog();
                }
            }
            catch (TaskCanceledException)
            {
                // Clears the bar before the modal stop message; the finally block resets it again.
                ProgressViewModel.Reset();

                var messageWindow = new MessageWindow(new MessageWindowViewModel() { Message = Resources.UnlockingWasStopped, IsError = true })
                {
                    Owner = _parentWindow
                };
                messageWindow.ShowDialog();
            }
            finally
            {
                Processing = false;
                ProgressViewModel.Reset();

                // Any failure keeps the dialog open so the user can retry with another password;
                // cancellation without failures still closes it.
                if(numberOfErrors == 0)
                {
                    _parentWindow.Close();
                }
            }
        }

        private void OnShowHintCommand()
        {
            // Uses the first locked file's hint, so LockedFiles must not be empty; no owner is set
            // for this window.
            ShowHint(_contextItemParser.LockedFiles[0].Filename, null);
        }

        /// <summary>
        /// Shows the hint stored in a locked file, or NoHint when none was given.
        /// </summary>
        public static void ShowHint(string filename, Window owner)
        {
            // An empty hint string, i.e. Length 0, shows the NoHint text instead.
            var hint = SecurityContext.Instance.GetPasswordHint(filename);
            new MessageWindow(new MessageWindowViewModel() { Message = hint.Length > 0 ? hint : Resources.NoHint }) { Owner = owner }.ShowDialog();
        }

        protected override void OnDrillToFilesCommand(object param)
        {
            // Opens the per-file view in Unlock mode over the same parser and title.
            var fileDrillView = new FileDrillView(new FileDrillViewModel(FileDrillViewModel.Mode.Unlock, _contextItemParser) { TitleText = TitleText })
            {
                Owner = param as Window
            };
            fileDrillView.ShowDialog();
        }
    }
}

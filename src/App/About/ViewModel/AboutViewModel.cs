/*
 * Backs the About screen by showing a version string and offering a command that asks for a newer
 * release and reports the answer in a modal message window. The constructor wires the command and
 * builds Version once. During a check, CheckingForUpdate is true and raises a change notice so
 * bindings can react. The same flag stops a second check from starting while one is running.
 */
using MisaLin.App.Messages;
using MisaLin.Framework;
using MisaLin.Properties;
using MisaLin.Settings;
using MisaLin.Updates;

using System;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;

namespace MisaLin.App.About.ViewModel
{
    public class AboutViewModel : ObservableObject
    {
        private string _version;
        public ICommand CheckForUpdateCommand { get; set; }
        public string Version
        {
            get => _version;
            set
            {
                _version = value;
                RaisePropertyChangedEvent("Version");
            }
        }
        private bool _checkingForUpdate;
        public bool CheckingForUpdate
        {
            get => _checkingForUpdate;
            set
            {
                _checkingForUpdate = value;
                RaisePropertyChangedEvent("CheckingForUpdate");
            }
        }
        public AboutViewModel()
        {
            // The command parameter is passed through and becomes the dialog owner, so a binding
            // that passes anything other than a Window leaves Owner null.
            CheckForUpdateCommand = new RelayCommand(param => OnCheckForUpdateCommand(param));
            Version = Resources.Version + " " + Assembly.GetExecutingAssembly().GetName().Version.ToString();
        }
        private async void OnCheckForUpdateCommand(object param)
        {
            // A check already in progress makes this call return at once, with no dialog.
            if (CheckingForUpdate)
                return;
            CheckingForUpdate = true;
            var newVersionAvailable = false;
            try
            {
                // The update query runs on a thread-pool thread so the UI stays responsive. The
                // captured flag is read only after the await completes.
                await Task.Run(() =>
                {
                    var updateManager = new UpdateManager();
                    newVersionAvailable = updateManager.IsNewerVersionAvailable();
                });
                // Cleared before either dialog opens, because ShowDialog blocks until the window
                // closes. The finally block covers the path where the query throws.
                CheckingForUpdate = false;
                if (newVersionAvailable)
                {
                    var dialog = new MessageWindow(new MessageWindowViewModel()
                    {
                        Message = Resources.NewVersionAvailable,
                        HasLink = true,
                        LinkText = Resources.DownloadLinkText,
                        LinkUrl = SystemPaths.DownloadPage,
                    });
                    dialog.Owner = param as Window;
                    dialog.ShowDialog();
                    return;
                }
                var noUpdatesDialog = new MessageWindow(new MessageWindowViewModel()
                {
                    Message = Resources.NoUpdatesAvailable
                });
                noUpdatesDialog.Owner = param as Window;
                noUpdatesDialog.ShowDialog();
            }
            finally
            {
                CheckingForUpdate = false;
            }
        }
    }
}

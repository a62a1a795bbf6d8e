/*
 * Base for the lock and unlock dialogs, holding the bound password fields, the summary and title
 * texts, a busy flag and a shared ProgressViewModel. Subclasses assign _contextItemParser and
 * _parentWindow themselves; ValidatePassword reads the password fields and shows any failure in an
 * error MessageWindow owned by _parentWindow. DrillToFilesCommand is created here but dispatches
 * to a virtual method each subclass overrides.
 */
using MisaLin.App.Messages;
using MisaLin.Controllers;
using MisaLin.Security;
using MisaLin.Framework;
using MisaLin.Security.Enums;
using System.Windows;
using System.Windows.Input;

namespace MisaLin.App.ViewModel
{
    public class ViewModelBase : ObservableObject
    {
        private string _password;
        private string _confirmPassword;
        private string _passwordHint;
        private string _overviewText;
        private string _titleText;
        private bool _processing;

        /// <summary>
        /// Not set here; each subclass constructor assigns it before use.
        /// </summary>
        protected ContextItemParser _contextItemParser;
        /// <summary>
        /// Set by each command handler from its parameter before ValidatePassword runs, since the
        /// error window's owner comes from this field.
        /// </summary>
        protected Window _parentWindow;

        public string Password
        {
            get
            {
                return _password;
            }

            set
            {
                _password = value;
                RaisePropertyChangedEvent(nameof(Password));
            }
        }

        public string ConfirmPassword
        {
            get
            {
                return _confirmPassword;
            }

            set
            {
                _confirmPassword = value;
                RaisePropertyChangedEvent(nameof(ConfirmPassword));
            }
        }

        public string PasswordHint
        {
            get
            {
                return _passwordHint;
            }

            set
            {
                _passwordHint = value;
                RaisePropertyChangedEvent(nameof(PasswordHint));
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

        public string TitleText
        {
            get
            {
                return _titleText;
            }

            set
            {
                _titleText = value;
                RaisePropertyChangedEvent(nameof(TitleText));
            }
        }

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
        /// Subclasses point its CancellationTokenSource at the token source of their current run,
        /// so CancelCommand reaches that run.
        /// </summary>
        public ProgressViewModel ProgressViewModel { get; set; } = new ProgressViewModel();

        public ICommand DrillToFilesCommand { get; set; }

        public ViewModelBase()
        {
            // The lambda calls the virtual method, so the override in the runtime type handles the
            // command.
            DrillToFilesCommand = new RelayCommand(param => OnDrillToFilesCommand(param));
        }

        /// <summary>
        /// Default does nothing, so a subclass without an override gets a command that has no
        /// effect.
        /// </summary>
        protected virtual void OnDrillToFilesCommand(object param)
        {

        }

        /// <summary>
        /// Returns true when the password passes SecurityContext checks; otherwise shows the
        /// converted failure text modally and returns false. The window owner comes from
        /// _parentWindow, which both callers assign to the same window just before calling.
        /// </summary>
        protected bool ValidatePassword(bool locking, Window parent)
        {
            if (locking)
            {
                // Locking compares the entry with its confirmation, so a mismatch is reported
                // through the same result.
                var validationResult = SecurityContext.Instance.ValidatePassword(Password, ConfirmPassword);
                if (validationResult != PasswordValidationResult.Success)
                {
                    // Report as message window
                    var messageWindow = new MessageWindow(new MessageWindowViewModel() { IsError = true, Message = PasswordResultConverter.ToString(validationResult) })
                    {
                        Owner = _parentWindow
                    };

                    messageWindow.ShowDialog();

                    return false;
                }
            }
            else
            {
                // Passing Password twice makes any confirmation comparison match, so only the
                // other rules can fail when unlocking.
                var validationResult = SecurityContext.Instance.ValidatePassword(Password, Password);
                if (validationResult != PasswordValidationResult.Success)
                {
                    // Report as message window
                    var messageWindow = new MessageWindow(new MessageWindowViewModel() { IsError = true, Message = PasswordResultConverter.ToString(validationResult) })
                    {
                        Owner = _parentWindow
                    };

                    messageWindow.ShowDialog();

                    return false;
                }
            }

            return true;
        }
    }
}

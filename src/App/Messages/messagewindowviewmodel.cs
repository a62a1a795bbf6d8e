/*
 * Backs the frameless MessageWindow with a message, an error flag and an optional link, each
 * raising a change notification when set. ClickLinkCommand hands LinkUrl to the operating system
 * through Process.Start. Callers fill the properties in an object initializer, so LinkUrl must be
 * set before the link can be clicked, and HasLink and LinkText are set separately from it.
 */
using MisaLin.Framework;
using MisaLin.Properties;
using System.Diagnostics;
using System.Windows.Input;

namespace MisaLin.App.Messages
{
    public class MessageWindowViewModel : ObservableObject
    {
        private string _message;
        private bool _isError;
        private bool _hasLink;
        private string _linkText;
        private string _linkurl;

        public string Message
        {
            get
            {
                return _message;
            }

            set
            {
                _message = value;
                RaisePropertyChangedEvent(nameof(Message));
            }
        }

        public bool IsError
        {
            get
            {
                return _isError;
            }

            set
            {
                _isError = value;
                RaisePropertyChangedEvent(nameof(IsError));
            }
        }

        public bool HasLink
        {
            get
            {
                return _hasLink;
            }

            set
            {
                _hasLink = value;
                RaisePropertyChangedEvent(nameof(HasLink));
            }
        }

        public string LinkText
        {
            get
            {
                return _linkText;
            }

            set
            {
                _linkText = value;
                RaisePropertyChangedEvent(nameof(LinkText));
            }
        }

        public string LinkUrl
        {
            get
            {
                return _linkurl;
            }

            set
            {
                _linkurl = value;
                RaisePropertyChangedEvent(nameof(LinkUrl));
            }
        }

        public ICommand ClickLinkCommand { get; set; }

        public MessageWindowViewModel()
        {
            // The command ignores its parameter and always opens whatever LinkUrl currently holds.
            ClickLinkCommand = new RelayCommand(param => OnClickLinkCommand());
        }

        private void OnClickLinkCommand()
        {
            // Process.Start with a URL string lets the shell pick the handler, for example the
            // default browser for a web address.
            Process.Start(LinkUrl);
        }
    }
}

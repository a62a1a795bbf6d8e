using MisaLin.App.Messages;
using System.Windows;
using System.Windows.Input;

namespace MisaLin.App.Messages
{
    /// <summary>
    /// Interaction logic for MessageWindow.xaml
    /// </summary>
    public partial class MessageWindow : Window
    {
        /// <summary>
        /// The window only displays the given view model; callers set Owner and call ShowDialog
        /// themselves.
        /// </summary>
        public MessageWindow(MessageWindowViewModel messageWindowViewModel)
        {
            DataContext = messageWindowViewModel;

            InitializeComponent();
        }

        /// <summary>
        /// The window has no frame: clicking the image in its corner closes it.
        /// </summary>
        private void CloseImage_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            Close();
        }
    }
}

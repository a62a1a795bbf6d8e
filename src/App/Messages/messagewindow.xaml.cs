using MisaLin.App.Messages;
using System.Windows;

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
    }
}

/*
 * Code-behind for the lock dialog, bound to a LockViewModel. It blocks closing while the model
 * reports Processing. On button click it copies the password, confirmation and hint from the input
 * controls into the model, then runs LockCommand with this window as the parameter.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;
using MisaLin.App.ViewModel;

namespace MisaLin.App.View
{
    /// <summary>
    /// Interaction logic for LockWindow.xaml
    /// </summary>
    public partial class LockWindow : Window
    {
        public LockWindow(LockViewModel lockViewModel)
        {
            DataContext = lockViewModel;
            InitializeComponent();
        }



        private void Window_Closing(object sender, CancelEventArgs e)
        {
            var model = DataContext as LockViewModel;

            if (model != null && model.Processing)
            {
                e.Cancel = true;
            }
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            var model = DataContext as LockViewModel;
            if (model != null)
            {
                // The values are copied at click time, so the command runs on what is typed at
                // that moment.
                model.Password = PasswordControl.Text;
                model.ConfirmPassword = ConfirmPasswordControl.Text;
                model.PasswordHint = PasswordHintControl.Text;
                model.LockCommand.Execute(this);
            }
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Puts focus in the inner password box on load, so typing goes straight into it.
            PasswordControl.PasswordBoxControl.Focus();
            Keyboard.Focus(PasswordControl.PasswordBoxControl);
        }
    }
}

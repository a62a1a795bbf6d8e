/*
 * Code-behind for the unlock dialog, bound to an UnlockViewModel. While the model is Processing,
 * closing is refused with a message. The button copies the typed password into the model and runs
 * UnlockCommand with this window as the parameter. On load, keyboard focus goes to the password
 * box.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;
using MisaLin.App.ViewModel;

namespace MisaLin.App.View
{
    /// <summary>
    /// Interaction logic for UnlockWindow.xaml
    /// </summary>
    public partial class UnlockWindow : Window
    {
        public UnlockWindow(UnlockViewModel unlockViewModel)
        {
            DataContext = unlockViewModel;
            InitializeComponent();
        }



        private void Window_Closing(object sender, CancelEventArgs e)
        {
            var model = DataContext as UnlockViewModel;

            if (model != null && model.Processing)
            {
                // The message tells the user why the close was refused.
                MessageBox.Show("Hold on!");
                e.Cancel = true;
            }
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            var model = DataContext as UnlockViewModel;
            if (model != null)
            {
                model.Password = PasswordControl.Text;
                model.UnlockCommand.Execute(this);
            }
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            PasswordControl.PasswordBoxControl.Focus();
            Keyboard.Focus(PasswordControl.PasswordBoxControl);
        }
    }
}

using System.Windows.Controls;

namespace MisaLin.UI.Controls
{
    /// <summary>
    /// A password box whose Text is the password typed into it.
    /// </summary>
    public class PasswordControl : UserControl
    {
        public PasswordBox PasswordBoxControl { get; } = new PasswordBox();

        public string Text => PasswordBoxControl.Password;

        public PasswordControl()
        {
            Content = PasswordBoxControl;
        }
    }
}

using System.Windows;
using MisaLin.App.ViewModel;

namespace MisaLin.App.View
{
    /// <summary>
    /// Shows the options; each change is saved by the view model as soon as it is made.
    /// </summary>
    public partial class OptionsWindow : Window
    {
        public OptionsWindow(OptionsViewModel optionsViewModel)
        {
            DataContext = optionsViewModel;
            InitializeComponent();
        }
    }
}

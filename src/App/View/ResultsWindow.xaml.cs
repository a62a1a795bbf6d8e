/*
 * Window code-behind that only sets a ResultsViewModel as its data context before loading its
 * XAML, so everything it shows comes from bindings.
 */
using System.Windows;
using MisaLin.App.ViewModel;

namespace MisaLin.App.View
{
    /// <summary>
    /// Interaction logic for ResultsWindow.xaml
    /// </summary>
    public partial class ResultsWindow : Window
    {
        public ResultsWindow(ResultsViewModel resultsViewModel)
        {
            DataContext = resultsViewModel;
            InitializeComponent();
        }
    }
}

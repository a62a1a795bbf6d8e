/*
 * Window whose constructor sets a new AboutViewModel as data context before loading its XAML, so
 * bindings resolve at load.
 */
using MisaLin.App.About.ViewModel;
using System.Windows;

namespace MisaLin.App.About.View
{
    /// <summary>
    /// Interaction logic for AboutView.xaml
    /// </summary>
    public partial class AboutView : Window
    {
        public AboutView()
        {
            DataContext = new AboutViewModel();

            InitializeComponent();
        }
    }
}

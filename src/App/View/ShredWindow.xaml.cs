/*
 * Code-behind for the shred window, bound to a ShredViewModel. It refuses to close while the model
 * is Processing, and it sorts ShredList by the clicked column header, with an adorner marking the
 * direction. The Delete key removes the selected item through the model. The two fields hold the
 * active header and adorner between clicks.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using MisaLin.App.ViewModel;
using MisaLin.UI.Controls.ListView;

namespace MisaLin.App.View
{
    /// <summary>
    /// Interaction logic for ShredWindow.xaml
    /// </summary>
    public partial class ShredWindow : Window
    {
        private GridViewColumnHeader _listViewSortColumn;
        private SortAdorner _listViewSortAdorner;
        public ShredWindow(ShredViewModel shredViewModel)
        {
            DataContext = shredViewModel;
            InitializeComponent();
            
        }

        private void ShredderView_Closing(object sender, CancelEventArgs e)
        {
            var model = DataContext as ShredViewModel;

            // Setting Cancel keeps the window open while the model is working, so it can't be
            // closed mid-run.
            if (model != null && model.Processing)
            {
                e.Cancel = true;
            }
        }

        private void GridViewColumnHeader_Click(object sender, RoutedEventArgs e)
        {
            var column = sender as GridViewColumnHeader;
            string sortBy = column.Tag.ToString();

            // Removing the old adorner and clearing the old descriptions first leaves only one
            // sort key and one marker in place.
            if (_listViewSortColumn != null)
            {
                AdornerLayer.GetAdornerLayer(_listViewSortColumn).Remove(_listViewSortAdorner);
                ShredList.Items.SortDescriptions.Clear();
            }

            // Clicking the same header while it is ascending gives descending, and every other
            // click gives ascending; for example, clicking A, then A, then B gives ascending,
            // descending, then ascending on B.
            var newDir = ListSortDirection.Ascending;
            if (_listViewSortColumn == column && _listViewSortAdorner.Direction == newDir)
                newDir = ListSortDirection.Descending;
            

            _listViewSortColumn = column;
            _listViewSortAdorner = new SortAdorner(_listViewSortColumn, newDir);
            AdornerLayer.GetAdornerLayer(_listViewSortColumn).Add(_listViewSortAdorner);
            ShredList.Items.SortDescriptions.Add(new SortDescription(sortBy, newDir));


        }

        private void ShredList_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Delete)
            {
                var model = DataContext as ShredViewModel;

                // The null-conditional call skips the removal when the data context isn't a
                // ShredViewModel.
                model?.RemoveSelectedItem();
            }

        }
    }
}

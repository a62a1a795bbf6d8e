/*
 * Window code-behind that takes a FileDrillViewModel as its data context and lets the user sort
 * FileList by clicking a column header, with an adorner on that header showing the sort. The two
 * fields hold the header and adorner of the active sort, so each click can undo the previous one
 * before applying the next.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using MisaLin.App.ViewModel;
using MisaLin.UI.Controls.ListView;

namespace MisaLin.App.View
{
    /// <summary>
    /// Interaction logic for FileDrillView.xaml
    /// </summary>
    public partial class FileDrillView : Window
    {
        private GridViewColumnHeader _listViewSortColumn;
        private SortAdorner _listViewSortAdorner;
        public FileDrillView(FileDrillViewModel fileDrillViewModel)
        {
            DataContext = fileDrillViewModel;
            InitializeComponent();
        }


        private void GridViewColumnHeader_Click(object sender, RoutedEventArgs e)
        {
            var column = sender as GridViewColumnHeader;
            // The header's Tag holds the property name that the sort description sorts by.
            string sortBy = column.Tag.ToString();

            if (_listViewSortColumn != null)
            {
                AdornerLayer.GetAdornerLayer(_listViewSortColumn).Remove(_listViewSortAdorner);
                FileList.Items.SortDescriptions.Clear();
            }

            // The first click on a header sorts ascending, and a click on the same header while it
            // is ascending switches to descending. Any other case starts ascending again, so
            // clicking A three times gives ascending, descending, ascending.
            var newDir = ListSortDirection.Ascending;
            if (_listViewSortColumn == column && _listViewSortAdorner.Direction == newDir)
                newDir = ListSortDirection.Descending;


            _listViewSortColumn = column;
            _listViewSortAdorner = new SortAdorner(_listViewSortColumn, newDir);
            AdornerLayer.GetAdornerLayer(_listViewSortColumn).Add(_listViewSortAdorner);
            FileList.Items.SortDescriptions.Add(new SortDescription(sortBy, newDir));


        }
    }
}

/*
 * Paints a small black triangle near the right edge of the adorned element, pointing up for
 * ascending and down for descending.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;

namespace MisaLin.UI.Controls.ListView
{
    /// <summary>
    /// Draws an up or down arrow on the sorted column's header.
    /// </summary>
    public class SortAdorner : Adorner
    {
        /// <summary>
        /// Both triangles are 7 units wide and 4 high; the ascending one has its tip at the top.
        /// </summary>
        private static readonly Geometry AscGeometry = Geometry.Parse("M 0 4 L 3.5 0 L 7 4 Z");
        private static readonly Geometry DescGeometry = Geometry.Parse("M 0 0 L 3.5 4 L 7 0 Z");

        public ListSortDirection Direction { get; private set; }

        public SortAdorner(UIElement element, ListSortDirection direction) : base(element)
        {
            Direction = direction;
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            base.OnRender(drawingContext);

            // Elements narrower than 20 units get no arrow.
            if (AdornedElement.RenderSize.Width < 20)
                return;

            // For an element 100 by 25, the triangle's top-left corner lands at (85, 10).
            var transform = new TranslateTransform(AdornedElement.RenderSize.Width - 15, (AdornedElement.RenderSize.Height - 5) / 2);
            drawingContext.PushTransform(transform);
            drawingContext.DrawGeometry(Brushes.Black, null, Direction == ListSortDirection.Ascending ? AscGeometry : DescGeometry);
            drawingContext.Pop();
        }
    }
}

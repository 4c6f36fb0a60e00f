/*
 * Grid that, on each measure, gives every column holding a visible child an equal star share and
 * sets columns with no visible children to Auto, so they take no room.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace Desktop.Common.DynGui
{
    public class FlagColumnGrid : Grid
    {
        protected override Size MeasureOverride(Size constraint)
        {
            var children = this.InternalChildren.OfType<UIElement>().ToList();
            // With four columns, each occupied column gets 25 stars, and because star widths are
            // relative the shares stay equal when some columns are Auto.
            var widthPerColumn = (double)100 / this.ColumnDefinitions.Count;
            for (int i = 0; i < this.ColumnDefinitions.Count; i++)
            {
                var addedAny = children.Where(child => GetColumn(child) == i && child.Visibility != Visibility.Collapsed).Select(child => children).Any();
                this.ColumnDefinitions[i].Width = addedAny ? new GridLength(widthPerColumn, GridUnitType.Star) : GridLength.Auto;
            }
            return base.MeasureOverride(constraint);
        }
    }
}

using Infrastructure.Extensions;
using Infrastructure.Helpers;
using Infrastructure.ORM.Attribute;
namespace Frontend.Controls.WPF.GridListView
{
    using System.ComponentModel;


    /// <summary>
    /// inspired from a blog post on flexible GridViewColumn sorting and adapted to our framwork
    /// </summary>
    public class GridListViewSorter : GridListViewSorterBase
    {
        /// <summary>
        /// The column definition
        /// </summary>
        private readonly IGridListViewColumnDefinition columnDefinition;

        /// <summary>
        /// Initializes a new instance of the <see cref="GridListViewSorter" /> class.
        /// </summary>
        /// <param name="def">The definition.</param>
        /// <param name="direction">The current sorting direction.</param>
        public GridListViewSorter(IGridListViewColumnDefinition def, ListSortDirection direction)
            : base(direction)
        {
            this.columnDefinition = def;
        }

        /// <summary>
        /// Actually compares the object x with object y, keeping the sort direction in mind.This is called from the Compare method and does not
        /// need to consider null values.
        /// </summary>
        /// <param name="x">The first object to compare.</param>
        /// <param name="y">The second object to compare.</param>
        /// <returns><see cref="Comparer{T}.Compare(T,T)" /></returns>
        protected override int DoCompareItems(object x, object y)
        {
            // A non-sortable data format makes every pair compare equal, so this column imposes no
            // order.
            if (!IsSortable(this.columnDefinition.DataFormat))
            {
                return 0;
            }

            // if we're reaching into the object (path), null-check the top-level object
            // primarily this is to avoid an error if the top-level object is null - it would give a "Error: Value does not fall within the expected range"
            int? nullCompare;
            object xValue, yValue;
            // With a method name, the method is invoked on the object reached by ObjectPath, or on
            // the row itself when there is no path.
            if (!string.IsNullOrEmpty(this.columnDefinition.MethodName))
            {
                var xLevel = this.columnDefinition.HasObjectPath ? ReflectionHelper.GetPropertyValueByPath(x, this.columnDefinition.ObjectPath) : x;
                var yLevel = this.columnDefinition.HasObjectPath ? ReflectionHelper.GetPropertyValueByPath(y, this.columnDefinition.ObjectPath) : y;

                // The intermediate objects are null-checked before invoking, so a null row or path
                // result is ranked instead of reaching the method call.
                nullCompare = this.NullCompareChecks(xLevel, yLevel);
                if (nullCompare.HasValue)
                {
                    return nullCompare.Value;
                }

                xValue = ReflectionHelper.InvokeMethod<object>(xLevel, this.columnDefinition.MethodName, this.columnDefinition.MethodParameter);
                yValue = ReflectionHelper.InvokeMethod<object>(yLevel, this.columnDefinition.MethodName, this.columnDefinition.MethodParameter);
            }
            else
            {
                // Without a method name, the value is read directly by BindingPath.
                xValue = ReflectionHelper.GetPropertyValueByPath(x, this.columnDefinition.BindingPath);
                yValue = ReflectionHelper.GetPropertyValueByPath(y, this.columnDefinition.BindingPath);
            }

            // The substitution happens before the null check. Only values that are still null
            // afterwards get the null ordering.
            xValue = this.CoalesceToDefault(xValue, this.columnDefinition.DataFormat);
            yValue = this.CoalesceToDefault(yValue, this.columnDefinition.DataFormat);

            // if we get a null value, treat it as smaller than any value
            nullCompare = this.NullCompareChecks(xValue, yValue);
            if (nullCompare.HasValue)
            {
                return nullCompare.Value;
            }

            // Both values are non-null at this point.
            return this.CompareObjects(xValue, yValue);
        }
    }
}


/*
 * Defines a grid column whose cell value comes from one of three sources: a property binding path,
 * a named method called with a parameter, or a display function. Every constructor chains to the
 * two-argument one. That constructor first applies the ColumnDefaultValues width, format and
 * inclusion, and the longer overloads then override them. The method and function constructors
 * pass an empty binding path and set the string id and object path themselves.
 */
namespace Frontend.Controls.WPF.GridListView
{
    /// <summary>
    /// Defines the characteristics a column needs.
    /// </summary>
    [System.Diagnostics.DebuggerDisplay("GridListColumnDefinition: Label = {Label}, StringId = {StringId}, DefaultPos: {DefaultPosition}, CurrentPos: {CurrentPosition}")]
    public class GridListColumnDefinition : GridListViewColumnDefinitionBase
    {
        public const string DefaultMethodName = "GetValue";
        private readonly string bindingPath;
        private readonly string methodName;
        private readonly string stringId;
        private readonly object methodParameter;
        private readonly GridListDisplayFunc func;

        public GridListColumnDefinition(string displayMemberPath, string headerLabel) : base(null)
        {
            // Defaults are applied before the path and label are stored, so the chained overloads
            // can replace them afterwards.
            DefaultWidth = ColumnDefaultValues.DefaultWidth;
            DataFormat = ColumnDefaultValues.DataFormat;
            IncludeOption = ColumnDefaultValues.IncludeOption;

            // For binding columns, StringId falls back to this path when no explicit id is given.
            // For example, ("Name", "Name") gives StringId "Name".
            bindingPath = displayMemberPath;
            Label = headerLabel;
        }

        public GridListColumnDefinition(string displayMemberPath, string headerLabel, ListViewColumnDataFormat dataFormat,
            int width, ListViewColumnIncludeOption includeOption) : this(displayMemberPath, headerLabel)
        {
            DataFormat = dataFormat;
            DefaultWidth = width;
            IncludeOption = includeOption;
        }

        /// <summary>
        /// A binding column with the default inclusion (ColumnDefaultValues.IncludeOption).
        /// </summary>
        public GridListColumnDefinition(string displayMemberPath, string headerLabel, ListViewColumnDataFormat dataFormat, int width)
            : this(displayMemberPath, headerLabel, dataFormat, width, ColumnDefaultValues.IncludeOption)
        {
        }

        /// <summary>
        /// The binding path here is the empty string, not null. StringId's fallback therefore stops
        /// at BindingPath, so a null stringId yields an empty StringId rather than the parameter's
        /// text.
        /// </summary>
        public GridListColumnDefinition(string methodName, object methodParameter, string headerLabel, string stringId,
            string objectPath = null) : this(string.Empty, headerLabel)
        {
            this.methodName = methodName;
            this.methodParameter = methodParameter;
            ObjectPath = objectPath;
            this.stringId = stringId;
        }

        public GridListColumnDefinition(string methodName, object methodParameter, string headerLabel,
            ListViewColumnDataFormat dataFormat, int width, ListViewColumnIncludeOption includeOption,
            string stringId, string objectPath = null) : this(string.Empty, headerLabel, dataFormat, width, includeOption)
        {
            this.methodName = methodName;
            this.methodParameter = methodParameter;
            ObjectPath = objectPath;
            this.stringId = stringId;
        }

        /// <summary>
        /// Function columns have no method name or parameter; the stored func is exposed through
        /// Function.
        /// </summary>
        public GridListColumnDefinition(GridListDisplayFunc func, string headerLabel,
            ListViewColumnDataFormat dataFormat, int width, ListViewColumnIncludeOption includeOption,
            string stringId, string objectPath = null) : this(string.Empty, headerLabel, dataFormat, width, includeOption)
        {
            this.func = func;
            ObjectPath = objectPath;
            this.stringId = stringId;
        }

        /// <summary>
        /// A string that uniquely identifies the column. It is used to find columns persisted to settings.
        /// </summary>
        public override string StringId => stringId ?? BindingPath ?? MethodParameter.ToString();

        /// <summary>
        /// The property path to use for data binding.
        /// </summary>
        public override string BindingPath => bindingPath;

        /// <summary>
        /// Create the cell columdata based on this property/type
        /// </summary>
        public override string MethodName => methodName;

        /// <summary>
        /// Null for columns built from a binding path or a display function.
        /// </summary>
        public override object MethodParameter => methodParameter;

        /// <summary>
        /// Set only by the display function constructor; null for every other column.
        /// </summary>
        public override GridListDisplayFunc Function => func;
    }
}

using Frontend.WPF.PropertyChanged;

namespace Frontend.Controls.WPF.GridListView
{
    /// <summary>
    /// A column of the column editor: the edited definition (Definition), whose settings it reads
    /// and writes, telling the view of each change.
    /// </summary>
    public class GridListViewAttributeDefinition : PropertyChangedImpl, IGridAttributeDefinition
    {
        public GridListViewAttributeDefinition(IGridAttributeDefinition definition)
        {
            Definition = definition;
        }

        public IGridAttributeDefinition Definition { get; }

        public int CurrentPosition
        {
            get { return Definition.CurrentPosition; }
            set { Definition.CurrentPosition = value; Notify(); }
        }

        public int DefaultPosition
        {
            get { return Definition.DefaultPosition; }
            set { Definition.DefaultPosition = value; Notify(); }
        }

        public string GroupName
        {
            get { return Definition.GroupName; }
            set { Definition.GroupName = value; Notify(); }
        }

        public string HelpText
        {
            get { return Definition.HelpText; }
            set { Definition.HelpText = value; Notify(); }
        }

        public ListViewColumnIncludeOption IncludeOption
        {
            get { return Definition.IncludeOption; }
            set { Definition.IncludeOption = value; Notify(); }
        }

        public bool IsIncluded
        {
            get { return Definition.IsIncluded; }
            set { Definition.IsIncluded = value; Notify(); }
        }

        public string Label
        {
            get { return Definition.Label; }
            set { Definition.Label = value; Notify(); }
        }

        /// <summary>
        /// A column the user may take out of the included ones (not a mandatory one).
        /// </summary>
        public bool IsRemovable => IncludeOption != ListViewColumnIncludeOption.MANDATORY && IncludeOption != ListViewColumnIncludeOption.MANDATORY_INTERNAL;

        public void Reset()
        {
            Definition.Reset();
            Notify(string.Empty);
        }

        public override string ToString() => Label;
    }
}

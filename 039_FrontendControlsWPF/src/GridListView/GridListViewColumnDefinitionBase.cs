using System;
using System.Windows;
using Frontend.Controls.WPF.GridListView.ColumnFilters;
using Frontend.WPF.PropertyChanged;

namespace Frontend.Controls.WPF.GridListView
{
    /// <summary>
    /// What every grid column shares: label, group, help text, positions, widths, data format, inclusion and
    /// the optional filters. The current width follows the default until set; a column counts as included
    /// by default unless it is optional and off by default, and a mandatory column can't be left out.
    /// Reset goes back to the default position, width and inclusion.
    /// </summary>
    public abstract class GridListViewColumnDefinitionBase : PropertyChangedImpl, IGridListViewColumnDefinition, IAttributeDefinition
    {
        private readonly Lazy<FiltersViewModel> filtersViewModel;
        private int? currentWidth;
        private bool? isIncluded;

        protected GridListViewColumnDefinitionBase(Lazy<FiltersViewModel> filtersViewModel)
        {
            this.filtersViewModel = filtersViewModel;
            DefaultWidth = ColumnDefaultValues.DefaultWidth;
            DataFormat = ColumnDefaultValues.DataFormat;
            IncludeOption = ColumnDefaultValues.IncludeOption;
        }

        public abstract string StringId { get; }

        public virtual string SortStringId => StringId;

        public abstract string BindingPath { get; }

        public abstract string MethodName { get; }

        public abstract object MethodParameter { get; }

        public abstract GridListDisplayFunc Function { get; }

        public string ObjectPath { get; set; }

        public bool HasObjectPath => !string.IsNullOrEmpty(ObjectPath);

        public string Label { get; set; }

        public string GroupName { get; set; }

        public string ColumnHelpText { get; set; }

        public string HelpText
        {
            get => ColumnHelpText;
            set => ColumnHelpText = value;
        }

        public string VisibilityPath { get; set; }

        public ListViewColumnDataFormat DataFormat { get; set; }

        public DataTemplate CustomTemplate { get; set; }

        public int DefaultWidth { get; set; }

        public int CurrentWidth
        {
            get => currentWidth ?? DefaultWidth;
            set
            {
                currentWidth = value;
                Notify();
            }
        }

        public int CurrentPosition { get; set; }

        public int DefaultPosition { get; set; }

        public ListViewColumnIncludeOption IncludeOption { get; set; }

        public bool IsIncluded
        {
            get => isIncluded ?? IncludeOption != ListViewColumnIncludeOption.OPTIONAL_DEFAULT_OFF;
            set
            {
                isIncluded = value || IncludeOption == ListViewColumnIncludeOption.MANDATORY;
                Notify();
            }
        }

        public FiltersViewModel FiltersViewModel => filtersViewModel?.Value;

        public bool HasFilters => filtersViewModel != null;

        public void Reset()
        {
            CurrentPosition = DefaultPosition;
            currentWidth = null;
            isIncluded = null;
            Notify(nameof(CurrentWidth));
            Notify(nameof(IsIncluded));
        }
    }
}

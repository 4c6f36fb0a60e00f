/*
 * Declares the plain data types used to describe grid columns. These are a column's property path,
 * width and template; a labelled group of attribute definitions; and a Columns element that ties a
 * target type and a key to a list of default columns. Columns stores ForType and Key in dependency
 * properties, while Default is an ordinary CLR property.
 */
using System.Collections.Generic;

using Frontend.WPF.Elements;
using Frontend.WPF.Framework.Values;

using Infrastructure.Extensions;

using JetBrains.Annotations;

namespace Frontend.Controls.WPF.GridListView
{
    public abstract class Column
    {
        public string PropertyPath { get; set; }
        public int Width { get; set; }
        public System.Windows.DataTemplate Template { get; set; }
    }

    public class ColumnDefinitionGroupsViewModel
    {
        public string Label { get; set; }
        public System.Collections.ObjectModel.ObservableCollection<IGridAttributeDefinition> ColumnDefinitions { get; set; }
    }

    public class Columns : DetachedFrameworkElement
    {
        public static readonly DependencyProperty<Columns, System.Type> ForTypeProperty =
            DependencyProperty<Columns, System.Type>.Register(c => c.ForType);

        public static readonly DependencyProperty<Columns, string> KeyProperty =
            DependencyProperty<Columns, string>.Register(c => c.Key);
        
        public System.Type ForType
        {
            get { return ForTypeProperty.GetValue(this); }
            set { ForTypeProperty.SetValue(this, value); }
        }

        public string Key
        {
            get { return KeyProperty.GetValue(this); }
            set { KeyProperty.SetValue(this, value); }
        }
      
        public DefaultColumns Default { get; set; }
    }

    /// <summary>
    /// Marked as used implicitly so tooling does not report this empty subclass. It adds nothing to
    /// Column.
    /// </summary>
    [UsedImplicitly]
    public class DefaultColumn : Column
    {
    }

    public class DefaultColumns : List<Column>
    {
    }
}

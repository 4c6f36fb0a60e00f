/*
 * Declares a hierarchical list: each row wraps a data object and has a parent, level, children,
 * icon and commands, and can be expanded or selected. A factory creates a row with its children
 * under a given parent, and a provider exposes the rows and loads, adds or removes them.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Input;
using System.Windows.Media;

namespace Frontend.Controls.WPF.HierarchicalListView
{
    public interface IListViewRowFactory
    {
        IListViewRow CreateWithChildren(object data, IListViewRow parent);
    }

    public interface IListViewRow
    {
    	object Data { get; }
    	bool IsExpanded { get; set; }
    	bool HasChildren { get; }
    	bool IsSelected { get; set; }
    	int Level { get; }
    	/// <summary>
    	/// Children cannot be edited through this read-only wrapper, so changes go through AddChild
    	/// and RemoveChild.
    	/// </summary>
    	ReadOnlyObservableCollection<IListViewRow> Children { get; }
    	ObservableCollection<IListViewRow> VisibleChildren { get; }
    	IListViewRow Parent { get; }
    	ImageSource Icon { get; }
    	IEnumerable<ICommand> Commands { get; }

    	void AddChild(IListViewRow child);
    	void RemoveChild(IListViewRow child);
    	void AddCommand(ICommand command); 
    }
    
    public interface IListViewRowProvider
    {
        ReadOnlyObservableCollection<IListViewRow> Rows { get; }
        void Load(IEnumerable<object> dataObjects);
        void AddRows(IEnumerable<object> dataObjects);
        void RemoveRows(IEnumerable<object> dataObjects);
        /// <summary>
        /// This overload removes rows by row instance, while the one above removes them by wrapped
        /// data object.
        /// </summary>
        void RemoveRows(IEnumerable<IListViewRow> rows);
    }
}

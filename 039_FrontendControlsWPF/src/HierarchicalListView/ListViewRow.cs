/*
 * Represents one node of a hierarchical list view, holding its data, icon, commands, parent and
 * children, and raising change notifications for bindings. Children sit in a private observable
 * list exposed read-only, while VisibleChildren is a separate list that is filled with every child
 * on expand and emptied on collapse. Load supplies data, parent, icon and commands after
 * construction, and AddChild and RemoveChild change only Children, not the child's Parent or
 * VisibleChildren.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows.Input;
using System.Windows.Media;
using Frontend.WPF.Framework.Values;
using Infrastructure.Extensions;

namespace Frontend.Controls.WPF.HierarchicalListView
{
	public class ListViewRow : IListViewRow, INotifyPropertyChanged
	{
		readonly ObservableCollection<IListViewRow> internalChildren;
		readonly ReadOnlyObservableCollection<IListViewRow> children;
		readonly ObservableCollection<IListViewRow> visibleChildren;
		bool isExpanded;
		bool isSelected;
		IList<ICommand> commands;

		public ListViewRow()
		{
			internalChildren = new ObservableCollection<IListViewRow>();

			children = new ReadOnlyObservableCollection<IListViewRow>(internalChildren);
			visibleChildren = new ObservableCollection<IListViewRow>();

			commands = new List<ICommand>();
		}

		public event PropertyChangedEventHandler PropertyChanged;

		public object Data { get; private set; }

		public IEnumerable<ICommand> Commands { get { return commands; } }

		public bool IsExpanded
		{
			get { return isExpanded; }
			set
			{
				// Skipping unchanged values matters here: setting true twice would otherwise add
				// every child to VisibleChildren a second time.
				if (isExpanded == value)
				{
					return;
				}

				isExpanded = value;
				OnChildrenVisibilityChanged();

				PropertyChanged.Notify(() => IsExpanded);
			}
		}

		public bool IsSelected
		{
			get { return isSelected; }
			set
			{
				if (isSelected == value)
				{
					return;
				}

				isSelected = value;

				PropertyChanged.Notify(() => IsSelected);
			}
		}

		public bool HasChildren { get { return Children.Count > 0; } }

		public IListViewRow Parent { get; private set; }

		public ReadOnlyObservableCollection<IListViewRow> Children { get { return children; } }

		public ObservableCollection<IListViewRow> VisibleChildren { get { return visibleChildren; } }

		public int Level
		{
			get
			{
				// Counts Parent links up to the root, so a root row is 0 and a child of a child of
				// the root is 2.
				var level = 0;

				var row = (IListViewRow)this;

				while (row.Parent != null)
				{
					level++;
					row = row.Parent;
				}

				return level;
			}
		}

		public ImageSource Icon { get; private set; }

		private ObservableCollection<IListViewRow> InternalChildren { get { return internalChildren; } }

		public void Load(object data, IListViewRow parent, IEnumerable<ICommand> commands = null, ImageSource icon = null)
		{
			Data = data;
			Parent = parent;
			Icon = icon;
			// ToList copies the sequence so AddCommand never alters the caller's collection, and a
			// null argument yields an empty list.
			this.commands = commands == null ? new List<ICommand>() : commands.ToList();
		}

		public void AddChild(IListViewRow child)
		{
			if (InternalChildren.Contains(child))
			{
				return;
			}

			InternalChildren.Add(child);
		}

		public void RemoveChild(IListViewRow child)
		{
			if (!InternalChildren.Contains(child))
			{
				return;
			}

			InternalChildren.Remove(child);
		}

		public void AddCommand(ICommand command)
		{
			if (command != null)
			{
				commands.Add(command);
			}
		}

		void OnChildrenVisibilityChanged()
		{
			if (IsExpanded)
			{
				// Children added while already expanded appear here only after the next collapse
				// and expand.
				Children.ForEach(row => VisibleChildren.Add(row));
			}
			else
			{
				Children.ForEach(row =>
				{
					VisibleChildren.Remove(row);
					// Collapsing cascades, because each child's setter in turn clears its own
					// visible children.
					row.IsExpanded = false;
				});
			}

			PropertyChanged.Notify(() => VisibleChildren);
		}
	}
}

using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Text;
using Frontend.WPF.ViewModel;
using Frontend.Controls.WPF.ContextMenu;
using Frontend.Infrastructure.Commands;
using Torvoza.Galtenix.Classes;

namespace Torvoza.Galtenix.Graph.ViewModel
{
    using Language = Languages.Language;
	/// <summary>
	/// Provides a data container for a project element found in a project tree.
	/// </summary>
	public class ProjectItemViewModel : TreeViewItemViewModel
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="ProjectItemViewModel"/> class.
		/// </summary>
		/// <param name="treeViewVM">The TreeView ViewModel.</param>
		/// <param name="project">The model.</param>
		public ProjectItemViewModel(TreeViewViewModel treeViewVM, Project project)
			: base( treeViewVM, null, false )
		{
			// The subscription ties this node's lifetime to the project's.
			_project = project;
			_project.PropertyChanged += ProjectPropertyChanged;
		}

		/// <summary>
		/// Gets the data object associated with this object in the data model.
		/// </summary>
		/// <value>The data object.</value>
		public override object DataObject
		{
			get { return _project; }
		}

		/// <summary>
		/// Overriden to return a specific caption for a project item.
		/// </summary>
		/// <value>The label.</value>
		public override string Label
		{
			get
			{
				// The label shows the diagram count only when it is not zero, e.g. "Site  (2)".
				if ( _project.DiagramCount == 0 )
				{
					return _project.Name;
				}
				StringBuilder sb = new StringBuilder( );
				sb.Append( _project.Name );
				sb.Append( "  (" );
				sb.Append( _project.DiagramCount );
				sb.Append( ")" );
				return sb.ToString( );
			}
		}

		/// <summary>
		/// Gets the associated project.
		/// </summary>
		/// <value>The project.</value>
		public Project Project
		{
			get { return _project; }
		}

		/// <summary>
		/// Creates the context menu items that are specific to each one of the
		/// possible project items.
		/// </summary>
		/// <param name="menuItems">The context menu list passed by the base class into
		/// which children classes append new items.</param>
		protected override void CreateContextMenuItems(ObservableCollection<ContextMenuItemViewModel> menuItems)
		{
			base.CreateContextMenuItems( menuItems );

			// Top-level levels use the first structure name; an empty structure list throws here.
			string nextLevelName = _treeViewVM.RoomLevelStructureNames[0].ToLower( );
			// No can-execute check is passed, so unlike the level and room commands this one is
			// always enabled.
			DelegateCommand newLevelCmd = new DelegateCommand( CreateRoomLevel );
			StringBuilder label = new StringBuilder( );
			label.Append( Languages.Language.GetLang( "LANG_NEW" ) );
			label.Append( " " );
			label.Append( nextLevelName );
			ContextMenuItemViewModel viewModel =
				new ContextMenuItemViewModel( label.ToString( ), newLevelCmd );
			menuItems.Add( viewModel );
		}

		private void CreateRoomLevel(object param)
		{
			_treeViewVM.DiagramVM.CreateRoomLevel( _project, null );
		}

		private void ProjectPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			// Only DiagramCount refreshes Label, so a change to Name alone does not update the
			// text.
			if ( e.PropertyName == "DiagramCount" )
			{
				OnPropertyChanged( "Label" );
			}
		}


		private readonly Project _project;
	}
}

using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;
using MindFusion.Diagramming;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Graph.Model;
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using System.Globalization;

namespace Torvoza.Galtenix.Graph.ViewModel
{
    using Language = Languages.Language;
	#region RequirementDefinitionViewModel
	/// <summary>
	/// Provides the data container for the requirement definition editor dialog window.
	/// </summary>
	public class RequirementDefinitionViewModel : Frontend.WPF.ViewModel.ViewModelBase
	{
		#region Public Methods

		/// <summary>
		/// Initializes a new instance of the <see cref="RequirementDefinitionViewModel"/> class.
		/// </summary>
		/// <param name="mainVM">The main view model.</param>
		/// <param name="p">The project.</param>
		/// <param name="definitions">The definitions.</param>
		public RequirementDefinitionViewModel(MainViewModel mainVM, Project p,
			ObservableCollection<RequirementDefinition> definitions)
		{
			_mainVM = mainVM;
			_project = p;
			Definitions = definitions;
			// The shared default view of the passed collection is sorted by Type, then Name.
			SortDefinitions( );
			AddCommand = new Frontend.Infrastructure.Commands.DelegateCommand( AddDefinition );
			RemoveCommand = new Frontend.Infrastructure.Commands.DelegateCommand( RemoveDefinition,
				IsSelectedDefinitionUserDefined );
			SaveCommand = new Frontend.Infrastructure.Commands.DelegateCommand( SaveDefinition, CanSaveDefinition ); 
			
			// The static field is replaced by every new instance, so all instances share the
			// latest list and its localized names.
			_dashStyleMappings = new Collection<DashStyleMapping>( );
			_dashStyleMappings.Add( new DashStyleMapping( "Dash", Languages.Language.GetLang( "LANG_DASH_STYLE_DASH" ), DashStyles.Dash ) );
			_dashStyleMappings.Add( new DashStyleMapping( "Dot", Languages.Language.GetLang( "LANG_DASH_STYLE_DOT" ), DashStyles.Dot ) );
			_dashStyleMappings.Add( new DashStyleMapping( "Solid", Languages.Language.GetLang( "LANG_DASH_STYLE_SOLID" ), DashStyles.Solid ) );
		}
		#endregion Public Methods

		/// <summary>
		/// Gets or sets a value indicating whether this instance can invert the selected definition.
		/// </summary>
		/// <value>
		///   <c>true</c> if this instance can invert; otherwise, <c>false</c>.
		/// </value>
		public bool CanInvertSelectedDefinition
		{
			get
			{
				if(_selectedDefinition == null)
					return false;

				return _selectedDefinition.CanInvert;
			}
			set
			{
				if( _selectedDefinition == null 
					|| _selectedDefinition.CanInvert == value)
					return;

				// CanInvert cannot be turned off while an inverse of this definition is in use;
				// the box stays checked and nothing is saved.
				if (value == false && _mainVM.IsInverseRequirementDefinitionInUse(_selectedDefinition))
				{
					MessageBox.Show(Languages.Language.GetLang("LANG_INVERSE_REQUIREMENT_DEFINITION_IN_USE"),
						Languages.Language.GetLang("LANG_SAVE"), MessageBoxButton.OK);

					return;
				}

				_selectedDefinition.CanInvert = value;
				OnPropertyChanged("CanInvertSelectedDefinition");
				// The change goes straight onto the model and is announced, without going through
				// SaveCommand.
				_mainVM.NotifyRequirementDefinitionsChanged(false);
			}
		}

		/// <summary>
		/// Gets the dash style mappings.
		/// </summary>
		/// <value>
		/// The dash style mappings.
		/// </value>
		public ICollection<DashStyleMapping> DashStyleMappings
		{
			get { return _dashStyleMappings; }
		}

		/// <summary>
		/// Gets or sets the name of the definition.
		/// </summary>
		/// <value>
		/// The name of the definition.
		/// </value>
		public string DefinitionName
		{
			get { return _definitionName; }
			set
			{
				if (_definitionName == value)
					return;

				_definitionName = value;
				OnPropertyChanged("DefinitionName");
				// CanSaveDefinition depends on the name being non-empty, so the Save button state
				// is rechecked.
				SaveCommand.RaiseCanExecuteChanged();
			}
		}

		/// <summary>
		/// Gets or sets the type of the definition.
		/// </summary>
		/// <value>
		/// The type of the definition.
		/// </value>
		public string DefinitionType
		{
			get { return _definitionType; }
			set
			{
				if (_definitionType == value)
					return;

				_definitionType = value;
				OnPropertyChanged("DefinitionType");
				SaveCommand.RaiseCanExecuteChanged();
			}
		}
		
		/// <summary>
		/// Gets the definitions.
		/// </summary>
		/// <value>
		/// The definitions.
		/// </value>
		public ObservableCollection<RequirementDefinition> Definitions { get; private set; }

		/// <summary>
		/// Gets or sets the selected definition.
		/// </summary>
		/// <value>
		/// The selected definition.
		/// </value>
		public RequirementDefinition SelectedDefinition
		{
			get { return _selectedDefinition; }
			set
			{
				// Reselecting the same item does nothing, which avoids a second save prompt.
				if (_selectedDefinition == value)
					return;

				// If the selected definitions fields have been changed, offer to save before switch
				if (_selectedDefinition != null)
					if (DefinitionName != _selectedDefinition.Name || DefinitionType != _selectedDefinition.Type)
						if (MessageBox.Show(Languages.Language.GetLang("LANG_CONFIRM_SAVE_REQUIREMENT_DEFINITION"),
							string.Empty, MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
							SaveDefinition(null);

				// Unsaved edits were handled above, before the selection changes.
				_selectedDefinition = value;
				OnPropertyChanged("SelectedDefinition");
				OnPropertyChanged("CanInvertSelectedDefinition");
				OnPropertyChanged("UserDefined");
				RemoveCommand.RaiseCanExecuteChanged();
				SaveCommand.RaiseCanExecuteChanged();

				// With no selection left, the edit fields keep their last values, which
				// AddDefinition then uses for the next new item.
				if (_selectedDefinition != null)
				{
					DefinitionName = _selectedDefinition.Name; 
					DefinitionType = _selectedDefinition.Type;
				}
			}
		}
		
		/// <summary>
		/// Gets the types.
		/// </summary>
		/// <value>
		/// The types.
		/// </value>
		public IEnumerable<string> Types
		{
			// Built again on every read from the definitions currently present; no change notice
			// is raised when Definitions changes.
			get{ return Definitions.Select(s => s.Type).Distinct(); }
		}

		/// <summary>
		/// Gets a value indicating whether the selected definition is user defined.
		/// </summary>
		/// <value>
		///   <c>true</c> if [user defined]; otherwise, <c>false</c>.
		/// </value>
		public bool UserDefined
		{
			get
			{
				if (_selectedDefinition == null)
					return false;

				return _selectedDefinition.UserDefined;
			}
		}

		/// <summary>
		/// Gets or sets the add command.
		/// </summary>
		/// <value>
		/// The add command.
		/// </value>
		public Frontend.Infrastructure.Commands.DelegateCommand AddCommand { get; set; }

		/// <summary>
		/// Gets or sets the remove command.
		/// </summary>
		/// <value>
		/// The remove command.
		/// </value>
		public Frontend.Infrastructure.Commands.DelegateCommand RemoveCommand { get; set; }

		/// <summary>
		/// Gets or sets the save command.
		/// </summary>
		/// <value>
		/// The save command.
		/// </value>
		public Frontend.Infrastructure.Commands.DelegateCommand SaveCommand { get; set; }

		// The main view model
		private MainViewModel _mainVM;

		// The dash style mappings.
		public static Collection<DashStyleMapping> _dashStyleMappings;
		
		// The used project.
		private Project _project;

		// The selected definition
		private RequirementDefinition _selectedDefinition;

		// The definitions name
		private string _definitionName;

		// The definitions type
		private string _definitionType;
		
		/// <summary>
		/// Adds the definition.
		/// </summary>
		/// <param name="param">The param.</param>
		private void AddDefinition(object param)
		{
			// The new item takes whatever the edit fields hold at this moment, and it is not saved
			// until SaveDefinition runs.
			var newDef = new RequirementDefinition(_project);
			newDef.Name = _definitionName;
			newDef.Type = _definitionType;
			Definitions.Add(newDef);
			// This adds another Type and Name pair to the shared view's sort descriptions each
			// time it is called.
			SortDefinitions();
			SelectedDefinition = newDef;
		}

		/// <summary>
		/// Determines whether this instance can save definition the specified param.
		/// </summary>
		/// <param name="param">The param.</param>
		/// <returns>
		/// 	<c>true</c> if this instance can save definition the specified param; otherwise, <c>false</c>.
		/// </returns>
		private bool CanSaveDefinition(object param)
		{
			// Saving needs a selection plus a non-empty name and type.
			return !(_selectedDefinition == null 
				|| string.IsNullOrEmpty(_definitionName)
				|| string.IsNullOrEmpty(_definitionType));
		}

		/// <summary>
		/// Determines whether the selected definition is user defined.
		/// </summary>
		/// <param name="param">The param.</param>
		/// <returns>
		/// 	<c>true</c> if [is selected definition user defined] [the specified param]; otherwise, <c>false</c>.
		/// </returns>
		private bool IsSelectedDefinitionUserDefined(object param)
		{
			// Only user-defined definitions can be removed.
			return _selectedDefinition != null && _selectedDefinition.UserDefined;
		}

		/// <summary>
		/// Removes the definition.
		/// </summary>
		/// <param name="param">The param.</param>
		private void RemoveDefinition(object param)
		{
			var itemToDelete = _selectedDefinition; 
			// Delete marks the item, and Save then persists the removal; Save returning false is
			// treated as failure and leaves the list unchanged.
			itemToDelete.Delete();
			if (!_selectedDefinition.Save())
			{
				MessageBox.Show(Languages.Language.GetLang("LANG_DELETING_SELECTED_REQUIREMENT_DEFINITION_FAILED"),
					Languages.Language.GetLang("LANG_DELETION_OF_REQUIREMENT_DEFINITION"), MessageBoxButton.OK);

				return;
			}

			// Notification is sent after the item has left the list, so listeners see the reduced
			// collection.
			Definitions.Remove(itemToDelete);

			if (_selectedDefinition == null)
				// select the next item, otherwise the property window will automaticaly switch to the project
				SelectedDefinition = Definitions.First();

			// Notify the graph controller of modifications of requirement definitions
			_mainVM.NotifyDefinitionsCollectionsChanged(false, itemToDelete.Type);
		}

		/// <summary>
		/// Sorts the definitions.
		/// </summary>
		private void SortDefinitions()
		{
			// Uses the shared default view, so every control bound to Definitions sees this order.
			ListCollectionView view = (ListCollectionView)CollectionViewSource.GetDefaultView(Definitions);
			view.SortDescriptions.Add(new SortDescription("Type", ListSortDirection.Ascending));
			view.SortDescriptions.Add(new SortDescription("Name", ListSortDirection.Ascending));
		}

		/// <summary>
		/// Saves the definition.
		/// </summary>
		/// <param name="param">The param.</param>
		private void SaveDefinition(object param)
		{
			// Check for existing combination of name and type
			if (Definitions.Where(d => d.ID != _selectedDefinition.ID
				&& d.Name != null && d.Type != null
				&& d.Name.Equals(_definitionName, StringComparison.OrdinalIgnoreCase)
				&& d.Type.Equals(_definitionType, StringComparison.OrdinalIgnoreCase)).ToList().Count > 0)
			{
				MessageBox.Show(
					Languages.Language.GetLang("LANG_COMBINATION_OF_REQUIREMENT_DEFINITION_AND_REQUIREMENT_ALREADY_EXISTS"),
					Languages.Language.GetLang("LANG_SAVING_REQUIREMENT_DEFINITION"),
					MessageBoxButton.OK, MessageBoxImage.Hand);

				return;
			}

			// Save the old definition to revert changes in case an error occurs during the saving process
			var oldName = _selectedDefinition.Name;
			var oldType = _selectedDefinition.Type;

			// Save the definition
			_selectedDefinition.Name = _definitionName;
			_selectedDefinition.Type = _definitionType;
			// IsNew is read before Save, since saving may clear it.
			var newOne = _selectedDefinition.IsNew;

			if (!_selectedDefinition.Save())
			{
				// Revert the changes
				_selectedDefinition.Name = oldName;
				_selectedDefinition.Type = oldType;
				
				return;
			}
			
			// Notify the graph controller of modifications of requirement definitions
			if(newOne)
				_mainVM.NotifyDefinitionsCollectionsChanged(true, _selectedDefinition.Type);
			
			// A type change moves the definition to another group, so dependents are told to
			// refresh.
			if(oldType != _selectedDefinition.Type)
				_mainVM.NotifyRequirementDefinitionsChanged(true);
		}
	}
	#endregion RequirementDefinitionViewModel

	#region DashStyleToStringConverter

	/// <summary>
	/// Converts a <see cref="DashStyle"/> to a string.
	/// </summary>
	[ValueConversion( typeof( DashStyle ), typeof( string ) )]
	public class DashStyleToStringConverter : IValueConverter
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="DashStyleToStringConverter"/> class.
		/// </summary>
		public DashStyleToStringConverter()
		{
			// This method expects a single value and returns
			// a string when it converts to the target type.

			// Initialize the dictionary of dash styles.
			_strokeDashStyles = new Dictionary<string, DashStyle>( );
			// The keys are the internal StyleName values also used in DashStyleMapping.
			_strokeDashStyles.Add( "Solid", DashStyles.Solid );
			_strokeDashStyles.Add( "Dash", DashStyles.Dash );
			_strokeDashStyles.Add( "Dot", DashStyles.Dot );
		}

		/// <summary>
		/// Converts the specified value.
		/// </summary>
		/// <param name="value">The value.</param>
		/// <param name="targetType">Type of the target.</param>
		/// <param name="parameter">The parameter.</param>
		/// <param name="culture">The target culture.</param>
		/// <returns>A  string</returns>
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			if(value == null)
				return string.Empty;

			// Matching is by reference, so only the shared DashStyles instances are found; any
			// other style makes First throw.
			return _strokeDashStyles.First( e => (object)e.Value == value ).Key;
		}

		/// <summary>
		/// Converts the back.
		/// </summary>
		/// <param name="value">The value.</param>
		/// <param name="targetType">Type of the target.</param>
		/// <param name="parameter">The parameter.</param>
		/// <param name="culture">The target culture.</param>
		/// <returns>A <see cref="DashStyle"/> stroke </returns>
		public object ConvertBack( object value, Type targetType, object parameter, CultureInfo culture )
		{
			// A null string becomes Solid; an unknown name throws KeyNotFoundException.
			if ( value == null ) return DashStyles.Solid;

			return _strokeDashStyles[(string)value];
		}

		/// <summary>
		/// The dash style mappings.
		/// </summary>
		private Dictionary<string, DashStyle> _strokeDashStyles;
	}
	#endregion

	#region StringToDashStyleConverter

	/// <summary>
	/// Converts a string to a <see cref="DashStyle"/>.
	/// </summary>
	[ValueConversion( typeof( string ), typeof( DashStyle ) )]
	public class StringToDashStyleConverter : IValueConverter
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="StringToDashStyleConverter"/> class.
		/// </summary>
		public StringToDashStyleConverter( )
		{
			// This method expects a single string and returns
			// a dash style when it converts to the target type.

			// Initialize the converter.
			converter = new DashStyleToStringConverter();
		}

		/// <summary>
		/// Converts the specified value.
		/// </summary>
		/// <param name="value">The value.</param>
		/// <param name="targetType">Type of the target.</param>
		/// <param name="parameter">The parameter.</param>
		/// <param name="culture">The target culture.</param>
		/// <returns></returns>
		public object Convert( object value, Type targetType, object parameter, CultureInfo culture )
		{
			// Reuses the inverse converter so that both directions share one name table.
			return converter.ConvertBack(value, targetType, parameter, culture);
		}

		/// <summary>
		/// Converts the back.
		/// </summary>
		/// <param name="value">The value.</param>
		/// <param name="targetType">Type of the target.</param>
		/// <param name="parameter">The parameter.</param>
		/// <param name="culture">The target culture.</param>
		/// <returns></returns>
		public object ConvertBack( object value, Type targetType, object parameter, CultureInfo culture )
		{
			return converter.Convert(value, targetType, parameter, culture);
		}

		// Our converter gets it all done. 
		DashStyleToStringConverter converter;
	}
	#endregion

	#region DashStyleMapping

	/// <summary>
	/// Maps a dash style to its internal and displayed names.
	/// </summary>
	public class DashStyleMapping
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="DashStyleMapping"/> class.
		/// </summary>
		/// <param name="styleName">The internal name of the style.</param>
		/// <param name="visibleStyleName">The displayed name of the style.</param>
		/// <param name="dashStyle">The dash style.</param>
		public DashStyleMapping( string styleName, string visibleStyleName, DashStyle dashStyle )
		{
			// StyleName matches the converter keys, while VisibleStyleName holds the localized
			// text shown to the user.
			StyleName = styleName;
			VisibleStyleName = visibleStyleName;
			DashStyle = dashStyle;
		}

		/// <summary>
		/// Gets the internal name of the style.
		/// </summary>
		public string StyleName { get; private set; }

		/// <summary>
		/// Gets the displayed name of the style.
		/// </summary>
		public string VisibleStyleName { get; private set; }

		/// <summary>
		/// Gets the dash style.
		/// </summary>
		public DashStyle DashStyle { get; private set; }
	}
	#endregion
}

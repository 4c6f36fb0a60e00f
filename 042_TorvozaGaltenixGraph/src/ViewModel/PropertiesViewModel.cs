using System.Windows;
using Frontend.WPF.ViewModel;
using Torvoza.Galtenix.Classes;

namespace Torvoza.Galtenix.Graph.ViewModel
{
	/// <summary>
	/// Provides an abstract class that serves as base for all data containers of
	/// the properties window.
	/// </summary>
	public abstract class PropertiesViewModel : ViewModelBase
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="PropertiesViewModel"/> class.
		/// </summary>
		/// <param name="p">The project.</param>
		/// <param name="isReadOnly">if set to <c>true</c> [is read only].</param>
		protected PropertiesViewModel( Project p, bool isReadOnly )
		{
			_project = p;
			_isReadOnly = isReadOnly;
		}

		/// <summary>
		/// Gets or sets the current object of the ViewModel.
		/// </summary>
		/// <value>The current object.</value>
		public object CurrentObject
		{
			get
			{
				return _currentObject;
			}
			set
			{
				// The changing hook runs before the field is replaced, so overrides still see both
				// the old and new objects.
				OnCurrentObjectChanging( _currentObject, value );
				_currentObject = value;
				OnPropertyChanged( "CurrentObject" );
				// OnCurrentObjectChanged is skipped when the value is cleared to null;
				// CurrentObject has already raised its change notice by then.
				if ( _currentObject != null )
				{
					OnCurrentObjectChanged( );
				}
			}
		}

		/// <summary>
		/// Gets a value indicating whether this instance is not read only.
		/// </summary>
		/// <value>
		///   <c>true</c> if this instance is not read only; otherwise, <c>false</c>.
		/// </value>
		public bool IsNotReadOnly
		{
			get { return !_isReadOnly; }
		}

		/// <summary>
		/// Gets a value indicating whether this instance is read only.
		/// </summary>
		/// <value>
		///   <c>true</c> if this instance is read only; otherwise, <c>false</c>.
		/// </value>
		public bool IsReadOnly
		{
			get { return _isReadOnly; }
		}

		#region Protected methods

		/// <summary>
		/// Invoked when the object is set after the user clicked on a diagram
		/// element. Should be used to update the view model.
		/// </summary>
		protected virtual void OnCurrentObjectChanged( )
		{
			// do nothing.
		}

		/// <summary>
		/// Invoked when the object is being replaced in the ViewModel. Should be
		/// used to update the view model.
		/// </summary>
		/// <param name="oldObject">The old object.</param>
		/// <param name="newObject">The new object.</param>
		protected virtual void OnCurrentObjectChanging( object oldObject, object newObject )
		{
			// do nothing.
		}

		#endregion Protected methods

		#region Protected Properties
		/// <summary>
		/// The used Project.
		/// </summary>
		protected Project _project;

		/// <summary>
		/// Object which properties are displayed in the properties windows.
		/// </summary>
		protected object _currentObject;

		/// <summary>
		/// Indicates if the properties window is in read only mode.
		/// </summary>
		protected bool _isReadOnly;

		#endregion Protected Properties
	}
}

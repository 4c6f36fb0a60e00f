/*
 * Holds the list and default choice for the entity type dialog and subscribes to its Ok and Cancel
 * events in the constructor. OK passes the selected entity type to the callback and then closes
 * the view; Cancel closes it without calling back.
 */
using Frontend.WPF.ViewModel;
using System.Collections.Generic;
using System;

namespace Desktop.Common.Search
{
	public class SelectEntityTypeViewModel : ViewModelBase<SelectEntityTypeView>
	{
		private readonly Action<Type> callbackAction;

		#region Public Constructors

		public SelectEntityTypeViewModel(SelectEntityTypeView view, IList<EntityTypeViewModel> entityTypes, EntityTypeViewModel defaultSelectedEntityType, Action<Type> callbackAction)
			: base(view)
		{
			this.EntityTypes = entityTypes;
			this.SelectedEntityType = defaultSelectedEntityType;

			this.callbackAction = callbackAction;
			this.View.Ok += this.OnOk;
			this.View.Cancel += this.OnCancel;
		}

		public IList<EntityTypeViewModel> EntityTypes { get; private set; }

		public EntityTypeViewModel SelectedEntityType { get; set; }
		#endregion Public Constructors

		#region private Methods

		private void OnCancel()
		{
			this.View.Close();
		}

		private void OnOk()
		{
			// SelectedEntityType is dereferenced here, so a selection must exist when OK is
			// pressed.
			callbackAction.Invoke(this.SelectedEntityType.EntityType);
			this.View.Close();
		}
		#endregion
	}
}

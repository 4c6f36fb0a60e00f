/*
 * Wraps one filter row together with the entity type it filters on. Choosing an entity type builds
 * a new row whose columns come from the definition builder for that type. The row's AddNew,
 * Changed and Remove events are raised again from this wrapper, and Remove carries the wrapper
 * itself. Converting to and from a DbFilterFactory goes through the current row.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Desktop.Common.Filter.Views;
using Domain.Services.Filter;
using Frontend.WPF.ViewModel;
using Infrastructure.Extensions;
using Infrastructure.Notification;
using Infrastructure.ORM.Attribute;
using System.IO.IsolatedStorage;
using System.Windows.Media.TextFormatting;
using Frontend.WPF;
using Desktop.Common.Search;

namespace Desktop.Common.Filter.ViewModels
{
	public class FilterLevelEntityViewModel : ViewModelBase<FilterLevelEntityView>
	{
		private readonly ISearchColumnDefinitionBuilder definitionBuilder;
		private bool isReadOnly;
		private EntityTypeViewModel selectedEntityType;
		public WeakEvent AddNew = new WeakEvent();
		public WeakEvent Changed = new WeakEvent();
		public WeakEvent<FilterLevelEntityViewModel> Remove = new WeakEvent<FilterLevelEntityViewModel>();

		public FilterLevelEntityViewModel (FilterLevelEntityView view, IList<EntityTypeViewModel> entityTypes, ISearchColumnDefinitionBuilder definitionBuilder)
			: base(view)
		{
			EntityTypes = entityTypes;
			this.definitionBuilder = definitionBuilder;
			// The setter builds the initial row for the first entity type.
			SelectedEntityType = entityTypes.FirstOrDefault();
		}

		public IList<EntityTypeViewModel> EntityTypes { get; }

		public EntityTypeViewModel SelectedEntityType
		{
			get { return selectedEntityType; }
			set
			{
				selectedEntityType = value;
				CreateFilterLevel(selectedEntityType.EntityType);
			}
		}

		public bool IsReadOnly
		{
			get { return isReadOnly; }
			set
			{
				isReadOnly = value;
				Notify(() => IsReadOnly);
				Level.IsReadOnly = isReadOnly;
			}
		}

		public FilterLevelViewModel Level { get; private set; }

		public bool IsValid { get { return Level.IsValid; } }

		public DbFilterFactory GetDbFilterFactory (Type filterEntityType)
		{
			// Without a selected entity type, the caller's type is used.
			var levelEntityType = SelectedEntityType != null ? SelectedEntityType.EntityType : filterEntityType;
			return Level.GetDbFilterFactory(levelEntityType);
		}

		public void SetDbFilterFactory (DbFilterFactory factory, Type filterEntityType)
		{
			// A factory without its own entity type belongs to the caller's type, and First throws
			// if that type is not among EntityTypes.
			var levelEntityType = factory.EntityType ?? filterEntityType;
			var allAttributeDescriptor = definitionBuilder.GetColumnDefinitions(levelEntityType);

			// Assigned to the field, not the property, so the setter does not build a second,
			// empty row. SelectedEntityType is announced below instead.
			selectedEntityType = EntityTypes.First(et => et.EntityType == levelEntityType);
			Level = new FilterLevelViewModel(new FilterLevelView(), allAttributeDescriptor) { IsReadOnly = IsReadOnly };
			// Handlers are attached before restoring, so events raised while the row is filled in
			// reach this wrapper.
			Level.AddNew += OnAddNew;
			Level.Changed += OnLevelChanged;
			Level.Remove += OnRemove;
			Level.SetDbFilterFactory(factory);
			Notify(() => Level);
			Notify(() => SelectedEntityType);

		}

		private void CreateFilterLevel (Type entityType)
		{
			var allAttributeDescriptor = definitionBuilder.GetColumnDefinitions(entityType);
			var prevLevel = Level;
			Level = new FilterLevelViewModel(new FilterLevelView(), allAttributeDescriptor) { IsReadOnly = IsReadOnly };
			Level.AddNew += OnAddNew;
			Level.Changed += OnLevelChanged;
			Level.Remove += OnRemove;
			// Carries the position flags over from the replaced row, so its add and remove buttons
			// stay as they were when the entity type changes.
			if (prevLevel != null)
			{
				Level.IsLast = prevLevel.IsLast;
				Level.IsOnlyLevelInGroup = prevLevel.IsOnlyLevelInGroup;
			}
			Notify(() => Level);
			Notify(() => SelectedEntityType);
		}

		private void OnAddNew ()
		{
			AddNew.Fire();
		}

		private void OnLevelChanged ()
		{
			Changed.Fire();
		}

		private void OnRemove (FilterLevelViewModel level)
		{
			// Sends this wrapper, not the inner row, so the owner can find it in its own list.
			Remove.Fire(this);
		}
	}
}

using System.Linq;
using System.Windows;
using Domain;
using Domain.Services.EquipmentLists;
using Frontend.WPF.ViewModel;
using Infrastructure.Notification;
using Infrastructure.Preferences;
using Torvoza.Galtenix.Classes;
using System.Collections.Generic;

namespace SYVARO.Rooms.Dialog
{
	/// <summary>
	/// View model for selecting an <see cref="EquipmentListType"/>.
	/// </summary>
	public class EquipmentListTypeSelectorViewModel : ViewModelBase<EquipmentListTypeSelectorView>
	{
		/// <summary>
		/// Preference key under which the name of the last chosen list type is stored.
		/// </summary>
		private const string LastSelectedEquipmentListTypeNameConfig = "LastSelectedEquipmentList";
		private EquipmentListType selectedEquipmentListType;

		/// <summary>
		/// Initializes a new instance of the <see cref="EquipmentListTypeSelectorViewModel"/> class.
		/// </summary>
		/// <param name="view">The view this view model belongs to.</param>
		/// <param name="responsibilities">The responsibilities this selector is limited to.</param>
		public EquipmentListTypeSelectorViewModel(EquipmentListTypeSelectorView view, IEnumerable<Responsibility> responsibilities) : base(view)
		{
			View.Unloaded += View_Unloaded;
			// Only list types allowed by the given responsibilities are offered.
			EquipmentListTypes = ProjectBase.CurrentInstance.Cache.Items<EquipmentListType>().LimitByResponsibility(responsibilities);
			var lastSelectedEquipmentListTypeName = ProjectBase.CurrentInstance.AppData.GetPreferenceValue(LastSelectedEquipmentListTypeNameConfig);
			// Restores the last choice by name. If it is unknown or no longer allowed, the first
			// type is used, or null when none are offered.
			var lastSelectedEquipmentListType = EquipmentListTypes.Where(x => x.Name == lastSelectedEquipmentListTypeName).FirstOrDefault();
			if (lastSelectedEquipmentListType == null)
			{
				lastSelectedEquipmentListType = EquipmentListTypes.FirstOrDefault();
			}
		    SelectedEquipmentListType = lastSelectedEquipmentListType;
		}

		/// <summary>
		/// Gets the available equipment list types.
		/// </summary>
		public List<EquipmentListType> EquipmentListTypes { get; }

		/// <summary>
		/// Gets or sets the selected equipment list type.
		/// </summary>
		public EquipmentListType SelectedEquipmentListType
		{
			get => selectedEquipmentListType;
		    set
			{
				selectedEquipmentListType = value;
				Notify(() => SelectedEquipmentListType);
				// Fires on every assignment, including the first one in the constructor and
				// repeats of the same value.
				TypeChanged.Fire(value);
			}
		}

		/// <summary>
		/// Gets the type changed event.
		/// </summary>
		public WeakEvent<EquipmentListType> TypeChanged = new WeakEvent<EquipmentListType>();

		private void View_Unloaded(object sender, RoutedEventArgs e)
		{
			// The choice is stored when the view unloads; a null selection leaves the earlier
			// stored value untouched.
			if (SelectedEquipmentListType != null)
				ProjectBase.CurrentInstance.AppData.SetRegistryPreferenceValue(LastSelectedEquipmentListTypeNameConfig, SelectedEquipmentListType.Name);
		}
	}
}

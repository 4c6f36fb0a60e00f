/*
 * Base view model that pairs a database system with a Revit MEP system. Subclasses supply the MEP
 * system, the model item's display names and a way back to an unlinked container. The database
 * side is fixed at construction.
 */
using Autodesk.Revit.DB;
using Frontend.WPF.ViewModel;

namespace Torvoza.Galtenix.Revit.Systems.ViewModel
{
    using Domain = global::Domain;
	public abstract class LinkedSystemViewModel : ViewModelBase
	{
		#region Private fields

		private readonly Domain.System dbItem;

		#endregion

		#region Public properties

		public abstract MEPSystem System { get; }

		#endregion

		#region Public methods

		public abstract string ModelItemName { get; }

		public abstract string ModelItemTypeName { get; }

		public abstract ISystemContainer AsUnlinked();

		#endregion

		#region Constructors

		protected LinkedSystemViewModel(Domain.System dbItem)
		{
			this.dbItem = dbItem;
		}

		#endregion

		public Domain.System GaltenixItem
		{
			get { return dbItem; }
		}

		public string GaltenixItemName
		{
			get { return dbItem.Name; }
		}

		public string GaltenixItemNumber
		{
			get { return GaltenixItem.Number; }
		}

		/// <summary>
		/// Every value here is computed on read and nothing raises changes by itself, so calling
		/// this makes bindings reread both the database and the model side.
		/// </summary>
		public void Refresh()
		{
			Notify(() => GaltenixItem);
			Notify(() => GaltenixItemName);
			Notify(() => GaltenixItemNumber);
			Notify(() => System);
			Notify(() => ModelItemName);
			Notify(() => ModelItemTypeName);
		}
	}

}

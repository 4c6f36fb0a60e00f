/*
 * Adapts the list-valued events of a SearchViewModel into single-item events for a dialog that
 * picks one entity. The search is created with multi-selection off. Each handler forwards only the
 * first element, or the type's default when the list is empty, so subscribers receive default when
 * a selection is cleared. Add-to-list requests from the search are treated as confirming the
 * chosen entity.
 */
using System.Collections.Generic;
using System.Linq;
using Frontend.Controls.WPF.GridListView.Builders;
using Frontend.Controls.WPF.Lists;
using Frontend.Infrastructure;
using Infrastructure.Preferences;
using Frontend.WPF.ViewModel;
using Infrastructure.Notification;
using Infrastructure.ORM;
using Infrastructure.ORM.Property.Mapper;

namespace Desktop.Common.Search
{
	public class SingleSearchViewModel<TTree, TEntity> : ViewModelBase<SingleSearchView> where TTree : DbParametricItem, new() where TEntity : DbParametricItem, new()
	{
		public SingleSearchViewModel(SingleSearchView view, TreeListSelectionDialogParameters<TTree, TEntity> options, IInjectionFactory<IColumnBuilder<TEntity>> columnBuilderFactory, IItemPropertyMapperFactory propertyMapperFactory, IUserPreferenceService preferenceService, IListExporter listExporter) : base(view)
		{
			TEntitySelectionChanged = new WeakEvent<TEntity>();
			TEntitySelectionConfirmed = new WeakEvent<TEntity>();
			TTreeSelectionChanged = new WeakEvent<TTree>();

			// A new SearchView is created here with the preference service, and the false argument
			// turns off multi-selection in the list.
			Search = new SearchViewModel<TTree, TEntity>(new SearchView(preferenceService), options, false, columnBuilderFactory, propertyMapperFactory, listExporter);
			Search.SelectionChanged += OnTEntitySelectionChanged;
			Search.TTreeSelectionChanged += OnTTreeSelectionChanged;
			Search.AddToList += OnAddToList;
		}

		public SearchViewModel<TTree, TEntity> Search { get; private set; }
		public WeakEvent<TEntity> TEntitySelectionChanged { get; set; }
		public WeakEvent<TTree> TTreeSelectionChanged { get; set; }
		public WeakEvent<TEntity> TEntitySelectionConfirmed { get; set; }

		private void OnTEntitySelectionChanged(IList<TEntity> entities)
		{
			TEntitySelectionChanged.Fire(entities.FirstOrDefault());
		}

		private void OnAddToList(IList<TEntity> entities)
		{
			// Confirmation is driven by the search's AddToList event rather than by a separate
			// signal.
			TEntitySelectionConfirmed.Fire(entities.FirstOrDefault());
		}

		private void OnTTreeSelectionChanged(IList<TTree> treeNodes)
		{
			TTreeSelectionChanged.Fire(treeNodes.FirstOrDefault());
		}
	}
}

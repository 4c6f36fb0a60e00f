/*
 * Turns each occurrence filter update from the perspective filter manager into a product filter
 * and republishes it on ProductFilterChanged.
 */
using Desktop.Common.FilterConditions;
using Domain;
using Domain.Services;
using Infrastructure.Notification;
using Infrastructure.ORM;

namespace Desktop.Systems.Products
{
    public class SystemPerspectiveProductListFilterConditionManager:IProductListFilterConditionManager
    {
        private readonly IPerspectiveFilterConditionManager perspectiveFilterConditionManager;

        public SystemPerspectiveProductListFilterConditionManager( IPerspectiveFilterConditionManager perspectiveFilterConditionManager)
        {
            this.perspectiveFilterConditionManager = perspectiveFilterConditionManager;
            // The event is created before the handler is registered, so OnOccurrenceFilterChanged
            // never fires into a null ProductFilterChanged during construction.
            ProductFilterChanged=new WeakEvent<DbFilter>();
            this.perspectiveFilterConditionManager.OccurrenceFilterUpdated += OnOccurrenceFilterChanged;
        }

        private void OnOccurrenceFilterChanged(DbFilter dbFilter)
        {
            // The incoming occurrence filter is nested under WhereExists, so a product matches
            // when at least one of its occurrences satisfies that filter.
            var productFilter = DbFilter.For<Product>(w => w.WhereExists<Occurrence>(dbFilter));
            ProductFilterChanged.Fire(productFilter);
        }

        public WeakEvent<DbFilter> ProductFilterChanged { get; set; }
    }
}

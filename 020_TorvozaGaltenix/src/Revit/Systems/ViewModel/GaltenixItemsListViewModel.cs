/*
 * View model for the list of systems. The constructor sets up the Number and Name columns and a
 * column manager. RefreshListCommand pulls systems from the injected GetSystemsMethod and replaces
 * ListItems. Each time ListItems is assigned, it sets grouping, sorting and a search filter on the
 * collection's default view. SearchEnquiry then re-runs that filter.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Dynamic;
using System.Linq;
using System.Linq.Expressions;
using System.Windows.Data;
using Domain;
using Frontend.Controls.WPF.GridListView;
using Frontend.Controls.WPF.GridListView.AddRemoveColumns;

using Frontend.Controls.WPF.GridListView.Builders;
using Torvoza.Galtenix.Revit.Systems.View;
using Frontend.Infrastructure.Commands;
using Frontend.WPF.View;
using Infrastructure;
using Infrastructure.Extensions;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Integration.Concepts;
using Torvoza.Galtenix.Revit.Classes;
using Torvoza.Galtenix.ViewModel;
using Integration.Desktop;
using Torvoza.Galtenix.Revit.ViewModel;

namespace Torvoza.Galtenix.Revit.Systems.ViewModel
{

    public class GaltenixItemsListViewModel : GenericListViewModel<Domain.System, GaltenixItemsList>
    {
        private readonly IColumnBuilder<Domain.System> listbuilder;
        private Func<IEnumerable<Domain.System>> getSystemsMethod;
        private DelegateCommand refreshListCommand;
        private ObservableCollection<Domain.System> listItemsCollection;
        private string searchEnquiry;

        public GaltenixItemsListViewModel(GaltenixItemsList view, IColumnBuilder<Domain.System> columnBuilder) : base(view)
        {
            // Column filters are switched off, and Number and Name are set as default columns with
            // widths of 100 and 160.
            columnBuilder.DisableColumnFilters();
            listbuilder = columnBuilder;
            listbuilder.SetDefaultColumn((Domain.System x) => x.Number,100);
            listbuilder.SetDefaultColumn((Domain.System x) => x.Name, 160);
            // The column manager is created under the key "SystemSyncWindow", after the default
            // columns have been set.
            this.GridListColumns = listbuilder.CreateColumnManager("SystemSyncWindow");
        }

        public Func<IEnumerable<Domain.System>> GetSystemsMethod
        {
            private get
            {
                // With no source assigned, the list falls back to an empty sequence, so calling it
                // never hits a null delegate.
                return getSystemsMethod ??
                       (getSystemsMethod = Enumerable.Empty<Domain.System>);
            }
            set { getSystemsMethod = value; }
        }

        public IColumnManager GridListColumns { get; }

        /// <summary>
        /// Gives the attribute definitions that match the columns currently in the column manager.
        /// </summary>
        public IEnumerable<DbAttributeDefinition> ExposedAttributes
        {
            get
            {
                return this.listbuilder.GetAttributesForColumnDefinitions(this.GridListColumns.ColumnCollection);
            }
        }

        public DelegateCommand RefreshListCommand
        {
            get
            {
                return refreshListCommand ??
                       (refreshListCommand = new DelegateCommand(o =>
                       {
                           if (GetSystemsMethod != null)
                           {
                               // Each refresh builds a new collection instead of changing the old
                               // one, so the setter below applies the view setup again.
                               var systems = GetSystemsMethod().AsList();
                               ListItems = new ObservableCollection<Domain.System>(systems);
                           }
                       }));
            }
        }

        public override ObservableCollection<Domain.System> ListItems
        {
            get
            {
                // Creating the collection through the setter means that even the first empty
                // collection gets its grouping, sorting and filter.
                if (this.listItemsCollection == null)
                    this.ListItems = new ObservableCollection<Domain.System>();
                return this.listItemsCollection;
            }

            set
            {
                this.listItemsCollection = value;
                // The grouping and sorting are applied to the shared default view of this
                // collection, so every control bound to it sees them.
                var view = CollectionViewSource.GetDefaultView(this.listItemsCollection);
                view.GroupDescriptions.Add(new SystemNumberGivingClassificationGroupDescription());
                // Items are sorted by Number and then by Name, both ascending, within the groups
                // from the classification group description.
                view.SortDescriptions.Add(new SortDescription("Number", ListSortDirection.Ascending));
                view.SortDescriptions.Add(new SortDescription("Name", ListSortDirection.Ascending));
                view.Filter = o =>
                {
                    var e = (Domain.System)o;

                    Func<string> filter = () => SearchEnquiry.ToLowerInvariant();

                    // An item is hidden only when the search text is non-blank and neither Number
                    // nor Name contains it, ignoring case. Example: a search of "sup" shows an
                    // item with Number "S-01" and Name "Supply Air", because "supply air" contains
                    // "sup".
                    if (!string.IsNullOrWhiteSpace(this.SearchEnquiry) &&
                        ((e.Number == null || !e.Number.ToLowerInvariant().Contains(filter()))) &&
                        (e.Name == null || !e.Name.ToLowerInvariant().Contains(filter())))
                        return false;

                    return true;
                };
                this.Notify(() => this.ListItems);
            }
        }

        public string SearchEnquiry
        {
            get
            {
                // Null reads as an empty string, so the filter can call ToLowerInvariant on it.
                return this.searchEnquiry ?? string.Empty;
            }

            set
            {
                this.searchEnquiry = value;
                // Changing the text re-runs the filter on the current collection's default view.
                CollectionViewSource.GetDefaultView(this.listItemsCollection).Refresh();
            }
        }
    }
}

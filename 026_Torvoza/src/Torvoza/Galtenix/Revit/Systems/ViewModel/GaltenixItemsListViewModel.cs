/*
 * View model for the list of galteNix systems in the sync window. The caller supplies
 * GetSystemsMethod, and RefreshListCommand loads its result into ListItems. Each time ListItems is
 * assigned, the collection's default view is set up with a classification grouping, a sort by
 * Number and then Name, and a text filter. Setting SearchEnquiry refreshes that view, so the
 * filter runs again over every item.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using System.Windows.Data;
using System.Windows.Interop;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Domain;
using Frontend.Controls.WPF.GridListView.AddRemoveColumns;
using Frontend.Controls.WPF.GridListView.Builders;
using Frontend.Infrastructure.Commands;
using Frontend.Infrastructure.Multithreading;
using Frontend.Infrastructure.Notification;
using Frontend.WPF.Services;
using Infrastructure.Extensions;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Integration.Concepts;
using Integration.Concepts.Model;
using Integration.Concepts.Syncing;
using Integration.Desktop;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Revit.Classes;
using Torvoza.Galtenix.Revit.Extensions;
using Torvoza.Galtenix.Revit.RevitServices;
using Torvoza.Galtenix.Revit.Systems;
using Torvoza.Galtenix.Revit.Systems.View;
using Torvoza.Galtenix.Revit.ViewModel;
using Torvoza.Galtenix.Revit.Systems.ViewModel;

namespace Torvoza.Galtenix.Revit.Systems.ViewModel
{
    using Domain = global::Domain;
  /// <summary>
  /// Lists galteNix systems grouped by classification, sorted by number then name, and filtered by
  /// SearchEnquiry.
  /// </summary>
  public class GaltenixItemsListViewModel : GenericListViewModel<Domain.System, GaltenixItemsList>
  {
    private readonly IColumnBuilder<Domain.System> listbuilder;
    private Func<IEnumerable<Domain.System>> getSystemsMethod;
    private DelegateCommand refreshListCommand;
    private ObservableCollection<Domain.System> listItemsCollection;
    private string searchEnquiry;
    
    public GaltenixItemsListViewModel(GaltenixItemsList view, IColumnBuilder<Domain.System> columnBuilder) : base(view)
    {
      // Columns get fixed defaults of Number at 100 and Name at 160, and the column manager is
      // created under the "SystemSyncWindow" key.
      columnBuilder.DisableColumnFilters();
      this.listbuilder = columnBuilder;
      listbuilder.SetDefaultColumn(x => x.Number, 100);
      listbuilder.SetDefaultColumn(x => x.Name, 160);
      GridListColumns = listbuilder.CreateColumnManager("SystemSyncWindow");
    }

    public Func<IEnumerable<Domain.System>> GetSystemsMethod
    {
      // Falls back to an empty sequence when no source was set, so a refresh yields an empty list
      // and not a null call.
      private get { return getSystemsMethod ?? (getSystemsMethod = Enumerable.Empty<Domain.System>); }
      set { getSystemsMethod = value; }
    }

    public IColumnManager GridListColumns { get; }

    /// <summary>
    /// Gives the attribute definitions behind the columns now in the column collection, so it
    /// follows columns the user adds or removes.
    /// </summary>
    public IEnumerable<DbAttributeDefinition> ExposedAttributes => listbuilder.GetAttributesForColumnDefinitions(GridListColumns.ColumnCollection);

    /// <summary>
    /// Created once on first access and reused; each run replaces ListItems with a new collection,
    /// which also sets up its view again.
    /// </summary>
    public DelegateCommand RefreshListCommand => refreshListCommand
        ?? (refreshListCommand = new DelegateCommand(o =>
        {
          if (GetSystemsMethod != null)
          {
            // Materializes the source once so the collection is built from a fixed snapshot.
            var systems = GetSystemsMethod().AsList();
            ListItems = new ObservableCollection<Domain.System>(systems);
          }
        }));

    

    public override ObservableCollection<Domain.System> ListItems
    {
      get
      {
        // Goes through the setter, not the field, so even the first empty collection gets
        // grouping, sorting and filtering.
        if (listItemsCollection == null)
        {
          ListItems = new ObservableCollection<Domain.System>();
        }
        return listItemsCollection;
      }
      set
      {
        listItemsCollection = value;
        // Each new collection has its own default view, so the group and sort descriptions are
        // added once per collection.
        var view = CollectionViewSource.GetDefaultView(listItemsCollection);
        view.GroupDescriptions.Add(new SystemNumberGivingClassificationGroupDescription());
        view.SortDescriptions.Add(new SortDescription("Number", ListSortDirection.Ascending));
        view.SortDescriptions.Add(new SortDescription("Name", ListSortDirection.Ascending));
        view.Filter = o =>
        {
          var s = (Domain.System) o;
          // Built as a delegate so the lower-cased text is computed only when the whitespace check
          // fails and an item needs comparing.
          Func<string> lowerFilterText = () => SearchEnquiry.ToLowerInvariant();
          // Case-insensitive substring match on Number or Name: with enquiry "AB", a system
          // numbered "ab-01" is kept; a blank enquiry keeps all, and null fields are skipped.
          return string.IsNullOrWhiteSpace(SearchEnquiry)
                 || (s.Number!=null && s.Number.ToLowerInvariant().Contains(lowerFilterText()))
                 || (s.Name!=null && s.Name.ToLowerInvariant().Contains(lowerFilterText()));
        };
        // Tells bound controls that the collection was replaced so they rebind to the new view.
        Notify(() => ListItems);
      }
    }

    public string SearchEnquiry
    {
      // Never returns null, so the filter can lower-case it without a null check.
      get { return searchEnquiry ?? String.Empty; }
      set
      {
        searchEnquiry = value;
        // Refreshing the default view makes every item pass through the filter again with the new
        // text.
        var defaultView = CollectionViewSource.GetDefaultView(listItemsCollection);
        defaultView.Refresh();
      }
    }
  }
}

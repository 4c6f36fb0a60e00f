/*
 * Exports grid columns to Excel, either from a database query for an entity type and DbFilter or
 * from an in-memory list of objects.
 */
using Infrastructure.ORM;
namespace Frontend.Controls.WPF.Lists {
    using System;
    using System.Collections.Generic;

    using GridListView;


    public interface IListExporter {
        void ExportToExcelFromDatabase(string title, Type entity, GridListViewColumnDefinitionCollection columnDefinitions, DbFilter listFilter);
        void ExportToExcelFromList(string title, GridListViewColumnDefinitionCollection columnDefinitions, IList<object> objects);
    }
}

namespace Desktop.Systems.DialogServices
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Desktop.Common;
    using Desktop.Common.Dialogs.EntitySelection.Single;
    using Domain;
    using Domain.Services;
    using Frontend.Controls.WPF.GridListView.Builders;
    using Frontend.Controls.WPF.Lists;
    using Frontend.Infrastructure;
    using Infrastructure.Data;
    using Infrastructure.Extensions;
    using Infrastructure.ORM;
    using Infrastructure.ORM.Attribute;
    using Infrastructure.ORM.Property.Mapper;
    using Languages;

    /// <summary>
    /// Dialog service that provides a single selection dialog for systems
    /// </summary>
    public class SelectSystemDialogService
    {
        #region FIELDS

        private readonly GetMainWindow getMainWindow;
        private readonly IInjectionFactory<IColumnBuilder<Domain.System>> columnBuilder;
        private readonly IListExporter listExporter;
        private readonly IItemPropertyMapperFactory propertyMapperFactory;
        private readonly IProject project;
        private readonly ISqlExecuter sqlExecuter;
        #endregion FIELDS

        #region CTOR

        /// <summary>   Initializes a new instance of the SelectSystemDialogService class. </summary>
        /// <param name="getMainWindow">    main window provider. </param>
        /// <param name="columnBuilder">    grid list view column builder. </param>
        /// <param name="listExporter">     export. </param>
        /// <param name="propertyMapperFactory">    map provider. </param>
        /// <param name="project">          current project. </param>
        /// <param name="sqlExecuter">      executer. </param>
        public SelectSystemDialogService(GetMainWindow getMainWindow, IInjectionFactory<IColumnBuilder<Domain.System>> columnBuilder, IListExporter listExporter, IItemPropertyMapperFactory propertyMapperFactory, IProject project, ISqlExecuter sqlExecuter)
        {
            this.getMainWindow = getMainWindow;
            this.columnBuilder = columnBuilder;
            this.listExporter = listExporter;
            this.propertyMapperFactory = propertyMapperFactory;
            this.project = project;
            this.sqlExecuter = sqlExecuter;
        }

        #endregion CTOR

        #region METHODS

        /// <summary>   Shows the dialog for selecting a system. </summary>
        /// <param name="systems">              search this list for system.</param>
        /// <param name="systemSelectedCallback">   callback for when a system is selected. </param>
        public void Show(IList<Domain.System> systems, Action<Domain.System> systemSelectedCallback)
        {
            // The dialog lists only the passed systems, sorted by number, with Number and Name as
            // default columns.
            var propertyMapper = propertyMapperFactory.Get<Domain.System>();
            var pageSettings = new ItemListParameters<Domain.System>(propertyMapper).SortBy(propertyMapper.GetProperty(x => x.Number))
                .DefaultColumns(cb =>
                    {
                        cb.SetDefaultColumn(s => s.Number);
                        cb.SetDefaultColumn(s => s.Name);
                    }).SearchFilter(searchText =>
                    {
                        // Restricting to the passed ids is always part of the filter, so searching
                        // can never reach systems outside the given list. Empty search text
                        // returns the whole list.
                        var searchOnList = DbFilter.In(propertyMapper.GetDbProperty(x => x.Id), systems.Select(s => s.Id));
                        if (string.IsNullOrEmpty(searchText))
                        {
                            return searchOnList;
                        }

                        // ILIKE matches case-insensitively, and the text is wrapped in %…%. For
                        // example, "pu" matches number "PU-01" or name "Pump". Any % or _ typed by
                        // the user also act as wildcards.
                        var filter = new DbFilter(new DbFilterAttribute(propertyMapper.GetDbProperty(x => x.Number), "ILIKE", $"%{searchText}%"))
                            .Or(new DbFilter(new DbFilterAttribute(propertyMapper.GetDbProperty(x => x.Name), "ILIKE", $"%{searchText}%")));
                        return searchOnList.And(filter);
                    });

            var itemFactory = new DbItemBuilderFactory(sqlExecuter, project, DbItemMapperFactory.Instance);
            // The selection reaches the caller only through systemSelectedCallback. Show itself
            // returns nothing.
            var singleSuggestionDialog = new SingleSuggestionDialogViewModel<Domain.System>(getMainWindow(), pageSettings, systemSelectedCallback, columnBuilder.Create(), itemFactory, this.listExporter, "SelectComponent", Language.GetLang("LANG_SELECT_SYSTEM"));
            singleSuggestionDialog.View.Height = 250;
            singleSuggestionDialog.View.Width = 300;
            // ShowDialog blocks until the user selects a system or closes the dialog.
            singleSuggestionDialog.View.ShowDialog();
        }
        #endregion METHODS
    }
}

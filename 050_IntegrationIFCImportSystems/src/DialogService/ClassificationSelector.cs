/*
 * Opens a single-selection classification picker for one classification type, owned by a given
 * window. All the services the picker needs are taken in through the constructor and stored
 * unchanged. SelectClassification passes them through together with the caller's callback, which
 * receives the chosen ClassificationEntry.
 */
using System;
using Domain;
using Frontend.Controls.WPF.GridListView.Builders;
using Frontend.Controls.WPF.Lists;
using Frontend.Infrastructure;
using Infrastructure.Preferences;
using Infrastructure.Data;
using Infrastructure.ORM.Property.Mapper;
using Desktop.Common.Classification;
using Integration.IFCImport.Systems.Model;

using System.Windows;
using IItemCache = Domain.Services.IItemCache;

namespace Integration.IFCImport.Systems.DialogService
{
    public class ClassificationSelector : IClassificationSelector
    {
        /// <summary>
        /// Limits the picker to entries of this classification type.
        /// </summary>
        private readonly ClassificationType classificationType;
        /// <summary>
        /// The window that owns the picker dialog.
        /// </summary>
        private readonly Window pickerOwner;
        private readonly IUserPreferenceService preferenceService;
        private readonly ISqlExecuter sqlExecuter;
        private readonly IProject project;
        private readonly IInjectionFactory<IColumnBuilder<ClassificationEntry>> columnBuilderFactory;
        private readonly IItemPropertyMapperFactory propertyMapperFactory;
        private readonly IItemCache itemCache;
        private readonly IClassificationTreeWidgetBoldManager boldManager;
        private readonly IListExporter listExporter;

        public ClassificationSelector(ClassificationType classificationType, Window pickerOwner, IUserPreferenceService preferenceService, ISqlExecuter sqlExecuter, IProject project, IInjectionFactory<IColumnBuilder<ClassificationEntry>> columnBuilderFactory, IItemPropertyMapperFactory propertyMapperFactory, IItemCache itemCache, IClassificationTreeWidgetBoldManager boldManager, IListExporter listExporter)
        {
            this.classificationType = classificationType;
            this.pickerOwner = pickerOwner;
			this.preferenceService = preferenceService;
			this.sqlExecuter = sqlExecuter;
			this.project = project;
			this.columnBuilderFactory = columnBuilderFactory;
			this.propertyMapperFactory = propertyMapperFactory;
			this.itemCache = itemCache;
			this.boldManager = boldManager;
			this.listExporter = listExporter;
		}

		/// <summary>
		/// The callback is passed through as is. Any entry selection goes to the caller only
		/// through it.
		/// </summary>
		public void SelectClassification(Action<ClassificationEntry> callback)
		{
			// The picker is opened with read permission only.
			SYVARO.Dialogs.ClassificationSingle(pickerOwner, classificationType, callback, preferenceService, sqlExecuter, boldManager, project, itemCache, columnBuilderFactory, propertyMapperFactory, listExporter, PermissionLevel.Read);
		}
    }
    
}

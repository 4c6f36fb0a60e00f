/*
 * Adapts the static Dialogs helpers to the ILegacyDialog interface, so callers supply only their
 * own arguments. The constructor captures the shared services once. Each public method forwards
 * those services, together with its caller's arguments, to the matching Dialogs call. Column
 * builder factories for the item type are resolved from DI.Container.Instance when each dialog
 * opens, except in FileMultiple, which takes one from the caller. Methods without an owner
 * parameter parent their dialog to the window returned by getMainWindow at call time.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using Domain;
using Frontend.Controls.WPF.GridListView.Builders;
using Frontend.Infrastructure;
using Frontend.Infrastructure.DI;
using Infrastructure.Preferences;
using Infrastructure.Data;
using Infrastructure.ORM.Attribute;
using Infrastructure.ORM.Property.Mapper;
using SYVARO;
using Desktop.Common;
using Desktop.Common.Classification;
using Frontend.Controls.WPF.Lists;
using ClassificationType = Domain.ClassificationType;
using Dialogs = SYVARO.Dialogs;
using DI = Frontend.Infrastructure.DI;
using IItemCache = Domain.Services.IItemCache;

namespace Torvoza.Galtenix.SYVARO
{
    /// <summary>
    /// This class is to provide the possibility to use legacy code that needed that kind of dialogs: Desktop.Common
    /// </summary>
    public class LegacyDialog : ILegacyDialog
    {

        /// <summary>
        /// This is a delegate rather than a window reference, so each dialog is parented to
        /// whatever window it returns when the dialog is opened, not when this object was built.
        /// </summary>
        private readonly GetMainWindow getMainWindow;
        private readonly ISqlExecuter executer;
        private readonly IProject project;
        private readonly IUserPreferenceService preferenceService;
        private readonly IItemCache itemCache;
        private readonly IClassificationTreeWidgetBoldManager boldManager;
        private readonly IItemPropertyMapperFactory propertyMapperFactory;
        private readonly IInjectionFactory<IListExporter> listExporterFactory;

        public LegacyDialog(GetMainWindow getMainWindow, ISqlExecuter executer, IProject project, IUserPreferenceService preferenceService, IItemCache itemCache, IClassificationTreeWidgetBoldManager boldManager, IItemPropertyMapperFactory propertyMapperFactory, IInjectionFactory<IListExporter> listExporterFactory)
        {
            this.getMainWindow = getMainWindow;
            this.executer = executer;
            this.project = project;
            this.preferenceService = preferenceService;
            this.itemCache = itemCache;
            this.boldManager = boldManager;
            this.propertyMapperFactory = propertyMapperFactory;
            this.listExporterFactory = listExporterFactory;
        }

        public void FileClassificationMultiple(Window owner, Action<IList<FileClassification>> callback, List<FileClassification> limitTo, IEnumerable<FileClassification> defaultSelection)
        {
            // The owner comes from the caller here, unlike in the methods further down, and
            // limitTo and defaultSelection are passed through unchanged.
            Dialogs.FileClassificationMultiple(owner, callback, executer, project,
                preferenceService, DI.Container.Instance.Get<IInjectionFactory<IColumnBuilder<FileClassification>>>(),
                propertyMapperFactory, listExporterFactory, limitTo, defaultSelection);
        }

        public void ArticleMultipleWithPermission(Window owner, Action<IList<Article>> callback, Func<IList<Article>, bool> canOkCallback, PermissionLevel minimumPermission, List<Article> limitTo, IEnumerable<string> limitToResponsibilities, IList<Article> defaultSelection)
        {
            // The argument order differs from FileClassificationMultiple: preferenceService comes
            // before executer and project in this Dialogs call, so keep it aligned with the
            // helper's signature when editing.
            Dialogs.ArticleMultipleWithPermission(owner, callback, canOkCallback, minimumPermission, preferenceService, executer, project, DI.Container.Instance.Get<IInjectionFactory<IColumnBuilder<Article>>>(), propertyMapperFactory, listExporterFactory, limitTo, limitToResponsibilities, defaultSelection);
        }

        public void ProductMultipleWithPermission(Window owner, Action<IList<Product>> callback, Func<IList<Product>, bool> canOkCallback, PermissionLevel minimumPermission, IList<Product> defaultSelection)
        {
            Dialogs.ProductMultipleWithPermission(owner, callback, canOkCallback, minimumPermission, preferenceService, executer, project, DI.Container.Instance.Get<IInjectionFactory<IColumnBuilder<Product>>>(), propertyMapperFactory, listExporterFactory, defaultSelection);
        }

        public void FileMultiple<TFile>(string title, Action<IList<TFile>> callback, Func<FileClassification, IList<TFile>> leavesFunc, Func<string, SortDescriptionCollection, ICollection<AttributeDefinition>, IList<TFile>> searchFilter, DbSelectAttributeDefinition filesCountAttribute,
            Action<IList<TFile>, ICollection<AttributeDefinition>> reloadAction, IInjectionFactory<IColumnBuilder<TFile>> columnBuilderFactory, bool fade) where TFile : File, new()
        {
            // The caller supplies the column builder factory and the leaf, search and reload
            // delegates; this method only adds the main window and the shared services.
            Dialogs.FileMultiple(getMainWindow(), title, callback, leavesFunc, searchFilter, filesCountAttribute, reloadAction, fade, executer, project, columnBuilderFactory, propertyMapperFactory, preferenceService, listExporterFactory);
        }

        public void ClassificationSingle(ClassificationType classificationType, Action<ClassificationEntry> callback,
            Domain.PermissionLevel permissionLevel = Domain.PermissionLevel.Read)
        {
            // Unlike the multi-select methods, this passes the result of
            // listExporterFactory.Create() rather than the factory itself. permissionLevel is Read
            // when the caller omits it.
            Dialogs.ClassificationSingle(getMainWindow(), classificationType, callback, preferenceService, executer, boldManager, project, itemCache, DI.Container.Instance.Get<IInjectionFactory<IColumnBuilder<ClassificationEntry>>>(), propertyMapperFactory, listExporterFactory.Create(), permissionLevel);
        }

        public void SelectSingleArticleWithSubArticles(Action<Article> callback)
        {
            // This also hands over an exporter from Create() instead of the factory, and uses the
            // Article column builder factory resolved from the container.
            Dialogs.ArticleWithSubArticlesSingle(getMainWindow(), callback, preferenceService, executer, DI.Container.Instance.Get<IInjectionFactory<IColumnBuilder<Article>>>(), propertyMapperFactory, project, listExporterFactory.Create());
        }

        public void SelectTenderGroupEntry(Action<TenderGroup> callback)
        {
            // Only the main window and the callback are forwarded; none of the stored services
            // reach this helper.
            Dialogs.TenderGroupSingle(getMainWindow(), callback);
        }
    }
}

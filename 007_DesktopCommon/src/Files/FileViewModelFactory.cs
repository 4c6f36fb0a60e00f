/*
 * Creates FileViewModel instances for a given File and dialog context, supplying every service the
 * view model needs. Each dependency is held as a Lazy and resolved only when Create runs, so
 * constructing the factory resolves none of them. Most dependencies are passed straight through as
 * their resolved values. The column builder is produced fresh per call from an injection factory,
 * and the list exporter factory is set as a property after construction.
 */
using System;
using Desktop.Common.CommonDialogs;
using Desktop.Common.MainViews;
using Domain;
using Domain.Services;
using Domain.Services.Files;
using Domain.Services.Responsibilities;
using Frontend.Controls.WPF;
using Frontend.Controls.WPF.GridListView.Builders;
using Frontend.Controls.WPF.Lists;
using Frontend.Infrastructure;
using Frontend.Infrastructure.DI;
using Frontend.Infrastructure.Notification;
using Frontend.WPF.Utils;
using Infrastructure.Extensions;
using Infrastructure.ORM;
using Infrastructure.ORM.Property.Mapper;

namespace Desktop.Common.Files
{
	// ReSharper disable once ClassNeverInstantiated.Global - Instantiated by DI
	public sealed class FileViewModelFactory
	{
		/// <summary>
		/// Every dependency is a Lazy, so a service is first resolved on the first call to Create
		/// that needs it, and later calls reuse the same resolved instance.
		/// </summary>
		private readonly Lazy<Mediator> scope;
		private readonly Lazy<GetMainWindow> getMainWindow;
		private readonly Lazy<IUiThreadMarshaller> threadMarshaller;
		private readonly Lazy<IFileService> fileService;
		private readonly Lazy<IGenericFileService> genericFileService;
		private readonly Lazy<IDesktopGenericFileService> desktopGenericFileService;
		private readonly Lazy<IDbItemBuilderFactory> itemMapperBuilderFactory;
		private readonly Lazy<IItemPropertyMapperFactory> propertyMapperFactory;
		private readonly Lazy<IProjectService> projectService;
		private readonly Lazy<IUserPermission> user;
		private readonly Lazy<ICommonArticleDialogs> articleDialog;
		private readonly Lazy<ILegacyDialog> legacyDialog;
		private readonly Lazy<IErrorPresenter> errorPresenter;
		private readonly Lazy<IFilePersisterServiceFactory> filePersisterServiceFactory;
		private readonly Lazy<IResponsibilityService> responsibilityService;
		/// <summary>
		/// This is a factory rather than a builder; Create calls its Create for each new view
		/// model.
		/// </summary>
		private readonly Lazy<IInjectionFactory<IColumnBuilder<FileClassification>>> columnBuilder;
		private readonly Lazy<IPerspectiveModule> module;
		private readonly Lazy<IInjectionFactory<IListExporter>> listExporterFactory;

	    public FileViewModelFactory(
			Lazy<Mediator> scope,
			Lazy<GetMainWindow> getMainWindow,
			Lazy<IUiThreadMarshaller> threadMarshaller,
			Lazy<IFileService> fileService,
			Lazy<IGenericFileService> genericFileService,
			Lazy<IDesktopGenericFileService> desktopGenericFileService,
			Lazy<IDbItemBuilderFactory> itemMapperBuilderFactory,
	        Lazy<IItemPropertyMapperFactory> propertyMapperFactory,
			Lazy<IProjectService> projectService,
			Lazy<IUserPermission> user,
			Lazy<ICommonArticleDialogs> articleDialog,
			Lazy<ILegacyDialog> legacyDialog,
			Lazy<IErrorPresenter> errorPresenter,
			Lazy<IFilePersisterServiceFactory> filePersisterServiceFactory,
	        Lazy<IResponsibilityService> responsibilityService,
	        Lazy<IInjectionFactory<IColumnBuilder<FileClassification>>> columnBuilder,
	        Lazy<IPerspectiveModule> module,
            Lazy<IInjectionFactory<IListExporter>> listExporterFactory)
		{
			this.scope = scope;
			this.getMainWindow = getMainWindow;
			this.threadMarshaller = threadMarshaller;
			this.fileService = fileService;
			this.genericFileService = genericFileService;
			this.desktopGenericFileService = desktopGenericFileService;
			this.itemMapperBuilderFactory = itemMapperBuilderFactory;
	        this.propertyMapperFactory = propertyMapperFactory;
	        this.projectService = projectService;
			this.user = user;
			this.articleDialog = articleDialog;
			this.legacyDialog = legacyDialog;
			this.errorPresenter = errorPresenter;
			this.filePersisterServiceFactory = filePersisterServiceFactory;
		    this.responsibilityService = responsibilityService;
		    this.columnBuilder = columnBuilder;
		    this.module = module;
		    this.listExporterFactory = listExporterFactory;
		}

        /// <summary>
        /// Throws for a null file before any lazy dependency is resolved. The dialog context is
        /// passed through unchecked.
        /// </summary>
        public FileViewModel Create(File file, DialogContext dialogContext)
        {
            file.ThrowIfNull(nameof(file));

			// The argument order must match the FileViewModel constructor: propertyMapperFactory
			// follows filePersisterServiceFactory here, unlike the field order.
			// ListExporterFactory is assigned by the object initializer after the constructor has
			// run.
			return new FileViewModel(
				file,
				scope.Value,
				getMainWindow.Value,
				dialogContext,
				threadMarshaller.Value,
				fileService.Value,
				genericFileService.Value,
                desktopGenericFileService.Value,
				itemMapperBuilderFactory.Value,
                projectService.Value,
				user.Value,
				articleDialog.Value,
				legacyDialog.Value,
				errorPresenter.Value,
				filePersisterServiceFactory.Value,
                propertyMapperFactory.Value,
                responsibilityService.Value,
				columnBuilder.Value.Create(),
                module.Value)
                {
                    ListExporterFactory = listExporterFactory.Value
                };
        }

	}
}

/*
 * Links files chosen by the user to the selected products. ExecuteCore materialises the product
 * selection and passes it to the base LinkFilesToEntities, which calls back OnLinkFilesToEntities
 * with the chosen files. For each non-null file, products missing from its FileData are added and
 * the file is saved with no progress reporting. A single after-edit event for all products then
 * follows. The title key is held in the settable TitleConstant.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Desktop.Common.Commands;
using Desktop.Common.Commands.StaticRules;
using Domain;
using Domain.Services.Files;
using Frontend.Controls.WPF.GridListView.Builders;
using Frontend.Infrastructure;
using Frontend.Infrastructure.FileServices;
using Frontend.Infrastructure.Notification;
using Infrastructure.Extensions;
using Infrastructure.ORM;
using Infrastructure.ORM.Property.Mapper;
using Languages;
using File = Domain.File;

namespace Desktop.Common.Files
{
	public class LinkFilesToProductsCommand : LinkFilesCommandBase<Product, ProductFile>
	{
		private readonly IUserPermission userPermission;
		private readonly IFilePersisterServiceFactory filePersisterFactory;

		public LinkFilesToProductsCommand(Mediator scope, IUserPermission userPermission, Lazy<IGenericFileService> genericFileService,
			IFilePersisterServiceFactory filePersisterFactory, Lazy<IFileClassificationService> classificationService, IItemPropertyMapperFactory itemPropertyMapperFactory, IDbItemBuilderFactory itemMapperBuilderFactory, IInjectionFactory<IColumnBuilder<ProductFile>> columnBuilderFactory, Lazy<ILegacyDialog> legacyDialog)
			: base(scope, genericFileService, classificationService, legacyDialog, itemPropertyMapperFactory, columnBuilderFactory, itemMapperBuilderFactory)
		{
			this.userPermission = userPermission;
			this.filePersisterFactory = filePersisterFactory;

			// This is the default localisation key; it can be replaced through TitleConstant to
			// relabel the command.
			TitleConstant = "LANG_LINK_TO_FILES";
		}

		public string TitleConstant { get; set; }

		public override string Title => Language.GetLang(TitleConstant);

		protected override bool CanExecuteCore(object parameter)
		{
			return HaveEditableSelection(userPermission);
		}

		protected override void ExecuteCore(object parameter)
		{
			// ToList turns the selection into a concrete list at execution time before linking
			// starts.
			var entities = Scope.For<Product>().Selection.Get().ToList();
			LinkFilesToEntities(entities);
		}

		protected override IEnumerable<IStaticPermissionCheck> GetMinimumPermissions()
		{
			// Only limited equipment permission is required here, not write permission.
			return new List<IStaticPermissionCheck> { new HasAtLeastLimitedEquipmentPermission(userPermission) };
		}

		protected override void OnLinkFilesToEntities(IEnumerable<Product> products, IEnumerable<File> selectedFiles)
		{
			// The list is reused for each file, so 4 files and 5 products give 20 membership
			// checks over one list.
			var productList = products.AsList();
			foreach (var file in selectedFiles)
				if (file != null)
				{
					var fileData = new FileData(file);
					foreach (var product in productList)
					{
						// Already-linked products are skipped, so running the command twice adds
						// no duplicates.
						if (!fileData.Products.Contains(product))
							fileData.Products.Add(product);
					}
					// Every file is persisted immediately inside the loop, so a failure part-way
					// leaves earlier files linked.
					filePersisterFactory.GetFor(file, fileData).Save(new NoFileProgress());
				}

			// Listeners are notified once, with all selected products, after the last save.
			Scope.For<Product>().Edit.After.Fire(productList);
		}
	}
}

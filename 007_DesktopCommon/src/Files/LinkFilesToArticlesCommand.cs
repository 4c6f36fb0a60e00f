/*
 * Links files chosen by the user to the selected articles. ExecuteCore passes the selection to the
 * base LinkFilesToEntities, which calls back OnLinkFilesToEntities with the chosen files. For each
 * non-null file, its FileData gains every selected article it does not yet hold and is then saved
 * without progress reporting. After all files are saved, one after-edit event is fired for the
 * whole article list. The displayed title comes from the settable TitleConstant key.
 */
using System;
using System.Collections.Generic;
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
	public class LinkFilesToArticlesCommand : LinkFilesCommandBase<Article, ArticleFile>
	{
		private readonly IUserPermission userPermission;
		private readonly IFilePersisterServiceFactory filePersisterFactory;

		public LinkFilesToArticlesCommand(Mediator scope, IUserPermission userPermission, Lazy<IGenericFileService> genericFileService,
			IFilePersisterServiceFactory filePersisterFactory, Lazy<IFileClassificationService> classificationService, IItemPropertyMapperFactory itemPropertyMapperFactory, IDbItemBuilderFactory itemMapperBuilderFactory, IInjectionFactory<IColumnBuilder<ArticleFile>> columnBuilderFactory,
			Lazy<ILegacyDialog> legacyDialog)
			: base(scope, genericFileService, classificationService, legacyDialog, itemPropertyMapperFactory, columnBuilderFactory, itemMapperBuilderFactory)
		{
			this.userPermission = userPermission;
			this.filePersisterFactory = filePersisterFactory;

			// This is the default localisation key; a caller may assign TitleConstant afterwards
			// to give the command another label.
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
			var entities = Scope.For<Article>().Selection.Get();
			LinkFilesToEntities(entities);
		}

		protected override IEnumerable<IStaticPermissionCheck> GetMinimumPermissions()
		{
			return new List<IStaticPermissionCheck> { new HasAtLeastWriteEquipmentPermission(userPermission) };
		}

		protected override void OnLinkFilesToEntities(IEnumerable<Article> articles, IEnumerable<File> selectedFiles)
		{
			// The list is built once because it is walked again for every file; for example, 3
			// files and 2 articles means three passes over the same list.
			var articleList = articles.AsList();
			foreach (var file in selectedFiles)
				if (file != null)
				{
					var fileData = new FileData(file);
					foreach (var article in articleList)
					{
						// The Contains check keeps each article from being linked twice when it is
						// already attached to the file.
						if (!fileData.Articles.Contains(article))
							fileData.Articles.Add(article);
					}
					// Each file is saved on its own, so if a later save throws, the earlier files
					// stay saved and the edit event below is not fired.
					filePersisterFactory.GetFor(file, fileData).Save(new NoFileProgress());
				}

			// This fires once after the loop, even when no file was selected or every file was
			// null.
			Scope.For<Article>().Edit.After.Fire(articleList);
		}
	}
}

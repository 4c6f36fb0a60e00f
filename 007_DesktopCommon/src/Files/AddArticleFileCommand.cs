/*
 * Lets the user add files to the selected Article entities: the command is enabled only when every
 * selected article is editable, and it re-checks this when the Article selection changes.
 * Execution hands the selection to the add-files logic of the base class. AddFileToArticles lets
 * other commands, such as the occurrence command, add files to articles they collect themselves.
 */
using System;
using System.Collections.Generic;
using Desktop.Common.Commands.StaticRules;
using Domain;
using Domain.Services.Files;
using Frontend.Infrastructure.Notification;
using Infrastructure.Extensions;
using Languages;
using Microsoft.Win32;

namespace Desktop.Common.Files
{
	public class AddArticleFileCommand : AddFileCommandBase
	{
		private readonly IUserPermission userPermission;

		public AddArticleFileCommand(Mediator scope,
			IUserPermission userPermission, Lazy<IGenericFileService> genericFileService,
			Lazy<IFileService> fileService)
			: base(scope, genericFileService, fileService, FileSelectionMode.Multi)
		{
			this.userPermission = userPermission;
			this.RefreshCanExecuteWhenSelectionChange<Article>();
		}

		public override string Title => Language.GetLang("LANG_ADD_DOCUMENTS");

		internal void AddFileToArticles(IEnumerable<Article> articles)
		{
			AddFilesToSelection(articles);
		}

		protected override bool CanExecuteCore(object parameter)
		{
			return HaveEditableSelection<Article>(userPermission);
		}

		protected override void ExecuteCore(object parameter)
		{
			AddFileToArticles(Scope.For<Article>().Selection.Get()); //Add file to multiple Article entities
		}

		/// <summary>
		/// A static gate, checked apart from the per-entity edit check: the user needs at least
		/// write equipment permission.
		/// </summary>
		protected override IEnumerable<Desktop.Common.Commands.IStaticPermissionCheck> GetMinimumPermissions()
		{
			return new List<Commands.IStaticPermissionCheck>
			{
				new HasAtLeastWriteEquipmentPermission(userPermission)
			};
		}
	}
}

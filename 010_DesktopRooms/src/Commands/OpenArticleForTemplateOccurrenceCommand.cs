/*
 * Opens an article dialog for the first selected template occurrence, offering as alternatives the
 * articles of the items in the template occurrence list. ExecuteCore finds that list's view model
 * only if its view is currently shown and has items. It then gathers the items' articles and
 * publishes a RequestArticleDialog with partial selection behaviour.
 */
using System.Collections.Generic;
using System.Linq;
using Desktop.Common.Commands;
using Desktop.Common.Commands.StaticRules;
using Desktop.Common.Events;
using Desktop.Common.MainViews;
using Desktop.Rooms.TemplateOccurrences;
using Domain;
using Frontend.Controls.WPF.ParametricItemList;
using Frontend.Infrastructure.Notification;
using static Frontend.Infrastructure.Notification.Messenger;
using Infrastructure.Extensions;
using Languages;

namespace Desktop.Rooms.Commands
{
	public class OpenArticleForTemplateOccurrenceCommand : DesktopCommand
	{
		private readonly IPerspectiveModule perspectiveModule;
		private readonly IUserPermission permission;
		public override string Title { get; } = Language.GetLang("LANG_OPEN_ARTICLE");

		public OpenArticleForTemplateOccurrenceCommand(
			Mediator scope,
			IPerspectiveModule perspectiveModule,
			IUserPermission permission) : base(scope)
		{
			this.perspectiveModule = perspectiveModule;
			this.permission = permission;

			RefreshCanExecuteWhenSelectionChange<TemplateOccurrence>();
		}

		protected override IEnumerable<IStaticPermissionCheck> GetMinimumPermissions()
		{
			return new List<IStaticPermissionCheck>() { new HasAtLeastReadEquipmentPermission(permission) };
		}

		protected override bool CanExecuteCore(object parameter)
		{
			return Scope.For<TemplateOccurrence>().Selection.Get().Any();
		}

		protected override void ExecuteCore(object parameter)
		{
			// Only the first selected template occurrence's article is used, and it is read before
			// the view lookup.
			var targetArticle = Scope.For<TemplateOccurrence>().Selection.Get().First().Article;
			var templateOccurrenceType = typeof(TemplateOccurrenceList);
			// The null-conditional and the as-cast give null when the view is not shown or its
			// view model is another type; either case ends the command with no dialog.
			var templateOccurrenceList = perspectiveModule.Views.GetIfShown(templateOccurrenceType)?.ViewModel as TemplateOccurrenceList;
			if (templateOccurrenceList == null)
				return;

			if (templateOccurrenceList.Items.IsNullOrEmpty())
				return;

			var possibleArticles = templateOccurrenceList
				.Items
				.Select(i => i.Item)
				.Select(item => item.Article)
				.IgnoreNulls().ToList();

			GlobalMessenger.Publish(new RequestArticleDialog(targetArticle, possibleArticles, DialogSelectionBehavior.Partial));
		}
	}
}

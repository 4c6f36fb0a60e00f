/*
 * Navigates from the first selected occurrence of a given kind to its article by publishing a URI
 * activation event. Subclasses fix the occurrence type. The base ties availability to
 * read-equipment permission and to that type's selection, and re-checks it when the selection or
 * focus changes.
 */
using System.Collections.Generic;
using System.Linq;
using Desktop.Common.Commands;
using Desktop.Common.Commands.StaticRules;
using Domain;
using Frontend.Infrastructure.Events;
using Frontend.Infrastructure.Notification;
using static Frontend.Infrastructure.Notification.Messenger;
using Infrastructure.Extensions;
using Languages;

namespace Desktop.Rooms.Commands
{
	public abstract class GotoItemCommand<TOccurrenceType> : DesktopCommand
		where TOccurrenceType : AbstractOccurrence
	{
		private readonly HasAtLeastReadEquipmentPermission atLeastReadArticlePermission;

		protected GotoItemCommand(Mediator scope, HasAtLeastReadEquipmentPermission atLeastReadArticlePermission) : base(scope)
		{
			this.atLeastReadArticlePermission = atLeastReadArticlePermission;
			RefreshCanExecuteWhenSelectionChange<TOccurrenceType>();
			RefreshCanExecuteWhenFocusChange();
		}

		public override string Title
		{
			get { return Language.GetLang("LANG_GOTO_ITEM"); }
		}

		protected override IEnumerable<IStaticPermissionCheck> GetMinimumPermissions()
		{
			return new List<IStaticPermissionCheck>() { atLeastReadArticlePermission };
		}

		protected override bool CanExecuteCore(object parameter)
		{
			var occurrences = Scope.For<TOccurrenceType>().Selection.Get();
			if (occurrences.IsNullOrEmpty())
				return false;

			// Only the first selected occurrence is checked, so a selection whose first entry has
			// no article is unavailable even if later entries have one.
			if (occurrences.First().Article == null)
				return false;

			return true;
		}

		protected override void ExecuteCore(object parameter)
		{
			var occurrences = Scope.For<TOccurrenceType>().Selection.Get();
			if (occurrences.IsNullOrEmpty())
				return;

			var article = occurrences.First().Article;
			// For an article with Id 42 the published URI is articles/article/id/42/.
			GlobalMessenger.Publish(new UriActivationEvent
			{
				Uri = "articles/article/id/{0}/".FormatWith(article.Id)
			});
		}
	}
}

/*
 * Binds the go-to-article navigation to selections of template occurrences; all behaviour comes
 * from the generic base command.
 */
using Desktop.Common.Commands.StaticRules;
using Domain;
using Frontend.Infrastructure.Notification;

namespace Desktop.Rooms.Commands
{
	public class GotoItemFromTemplateOccurrenceCommand : GotoItemCommand<TemplateOccurrence>
	{
		public GotoItemFromTemplateOccurrenceCommand(Mediator scope, HasAtLeastReadEquipmentPermission atLeastReadArticlePermission) : base(scope, atLeastReadArticlePermission)
		{
		}
	}
}

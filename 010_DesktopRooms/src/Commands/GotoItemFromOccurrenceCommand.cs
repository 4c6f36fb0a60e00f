/*
 * Binds the go-to-article navigation to selections of regular occurrences; all behaviour comes
 * from the generic base.
 */
using Desktop.Common.Commands.StaticRules;
using Domain;
using Frontend.Infrastructure.Notification;

namespace Desktop.Rooms.Commands
{
	public class GotoItemFromOccurrenceCommand : GotoItemCommand<Occurrence>
	{
		public GotoItemFromOccurrenceCommand(Mediator scope, HasAtLeastReadEquipmentPermission atLeastReadArticlePermission) : base(scope, atLeastReadArticlePermission)
		{
		}
	}
}

/*
 * Publishes a selection request on the global messenger, with the single item wrapped in a
 * one-element list inside an IfcSelectEvent. The event's constructor and setter are internal, so
 * only this assembly can create and fill one.
 */
using Frontend.Infrastructure.Notification;

namespace Desktop.Common.Ifc
{
	internal class IfcNavigator : IIfcNavigator
	{
		public void SetSelection<TItem>(TItem item)
		{
			Messenger.GlobalMessenger.Publish(IfcSelectEvent.Create(item));
		}

		private static class IfcSelectEvent
		{
			public static IfcSelectEvent<TItem> Create<TItem>(TItem selection)
			{
				return new IfcSelectEvent<TItem>
				{
					Selection = new System.Collections.Generic.List<TItem>
					{
						selection
					}
				};
			}
		}
	}

	public sealed class IfcSelectEvent<TItem>
	{
		internal IfcSelectEvent()
		{
		}

		public System.Collections.Generic.IEnumerable<TItem> Selection { get; internal set; }
	}
}

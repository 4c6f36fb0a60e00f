/*
 * Tracks whether the open IFC model has unsaved edits by listening to the after-edit event for
 * IExternalItem on every mediator. OnFileOpened subscribes to the existing mediators and to
 * MediatorCreated for any added later, and OnFileClosed removes both. Opening, saving and closing
 * all reset the flag. Opened and closed calls should alternate, since opening twice adds the
 * handlers twice.
 */
#region

using System.Collections.Generic;
using System.Linq;
using Desktop.Common.Perspective;
using Frontend.Infrastructure.Notification;
using Infrastructure.Framework.Execution;
using Integration.Concepts.Model;
using Integration.Ifc;

#endregion

namespace Galtenix.Client.Bim
{
	[Singleton]
	public class IfcFileStatus : IIfcFileStatus
	{
		private readonly MediatorList mediatorList;

		public IfcFileStatus()
		{
			mediatorList = MediatorList.Instance;
		}

		public bool IfcFileHasChanged { get; private set; }

		public void OnFileClosed()
		{
			IfcFileHasChanged = false;

			mediatorList.MediatorCreated -= SubscribeToMediatorEvents;

			// ToList takes a snapshot of the mediators before iterating.
			mediatorList.GetMediators().ToList().ForEach(mediator =>
			{
				UnsubscribeFromMediatorEvents(mediator);
			});
		}

		public void OnFileOpened()
		{
			IfcFileHasChanged = false;

			mediatorList.GetMediators().ToList().ForEach(mediator =>
			{
				SubscribeToMediatorEvents(mediator);
			});

			mediatorList.MediatorCreated += SubscribeToMediatorEvents;
		}

		public void OnFileSaved()
		{
			IfcFileHasChanged = false;
		}

		private void SubscribeToMediatorEvents(Mediator scope)
		{
			scope.For<IExternalItem>().Edit.After += OnExternalItemChanged;
		}

		private void UnsubscribeFromMediatorEvents(Mediator scope)
		{
			scope.For<IExternalItem>().Edit.After -= OnExternalItemChanged;
		}

		private void OnExternalItemChanged(IList<IExternalItem> externalItems)
		{
			if (IfcFileHasChanged)
				return;

			IfcFileHasChanged = true;
		}
	}
}

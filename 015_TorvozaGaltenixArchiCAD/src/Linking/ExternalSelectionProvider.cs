/*
 * Tells the panel whether the host application has any selected external items, read from the
 * ExternalSelection part of the mediator scope, and reports that linking needs no configuration.
 */
using Frontend.Infrastructure.Notification;
using AddIns.Frontend.WPF;
using AddIns.Frontend.WPF.Panel;
using System;
using System.Linq;
using Integration.Concepts;

namespace Torvoza.Galtenix.ArchiCAD.Linking
{
	class ExternalSelectionProvider : IExternalSelectionProvider
	{
		private readonly Mediator scope;

		public ExternalSelectionProvider(Mediator scope)
		{
			this.scope = scope;
		}

		public event EventHandler RefreshWhen;

		public bool GetHasValidSelection()
		{
            return scope.For<ExternalSelection>().Selection.Get().Any();
		}

		public bool GetNeedConfigurationToBeLinkedStatus()
		{
			return false;
		}
	}
}

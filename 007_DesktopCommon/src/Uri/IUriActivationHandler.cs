/*
 * Contract for objects that react to a URI activation event.
 */
using System;

namespace Desktop.Common.Uri
{
	public interface IUriActivationHandler
	{
		void HandleUriActivation(Frontend.Infrastructure.Events.UriActivationEvent e);
	}
}

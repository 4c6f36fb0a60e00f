/*
 * Turns IFC engine failures into message boxes for the user. HandleException shows a warning for
 * an IfcEngineException and returns whether it handled the exception, while
 * UsingIfcExceptionHandler runs an action and shows an error for OpenIfcFileFailedException.
 */
using System;
using Frontend.WPF.Services;
using Integration.Ifc;
using Ifc.IfcEngine;

namespace Galtenix.Client.Bim
{
	public class IfcExceptionHandler : IIfcExceptionHandler, Integration.Concepts.ExternalDataSources.IExternalDataSourceExceptionHandler
	{
		private readonly IMessageBoxService messageBoxService;

		public IfcExceptionHandler(IMessageBoxService messageBoxService)
		{
			this.messageBoxService = messageBoxService;
		}

		public bool HandleException(Exception exception)
		{
			if (!(exception is IfcEngineException))
				return false;

			messageBoxService.Warn("The external datasource returned an error: " + exception.Message, "ERROR");
			return true;
		}

		public void UsingIfcExceptionHandler(Action action)
		{
			try
			{
				action();
			}
			catch (Exception ex)
			{
				// This is an exact type match, so subclasses of OpenIfcFileFailedException are
				// rethrown with their stack intact, like every other exception.
				if (ex.GetType() == typeof(OpenIfcFileFailedException))
					messageBoxService.Error(ex.Message);
				else
					throw;
			}
		}
	}
}

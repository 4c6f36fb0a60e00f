/*
 * Reads the log entries for an id through the given SQL executer.
 */
using System.Collections.Generic;
using Infrastructure.Data;

namespace Domain.Services.Log
{
	public interface ILogPartDescriptor
	{
		IEnumerable<ILogEntry> GetById(int id, ISqlExecuter executer);
	}
}

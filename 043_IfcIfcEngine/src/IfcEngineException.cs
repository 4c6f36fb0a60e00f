/*
 * Exception type derived from ApplicationException whose message is the given reason text.
 */
using System;

namespace Ifc.IfcEngine
{
	public class IfcEngineException : ApplicationException
	{
		public IfcEngineException(string reason) : base(reason)
		{
		}
	}
}

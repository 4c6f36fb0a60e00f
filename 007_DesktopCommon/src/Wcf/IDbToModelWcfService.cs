/*
 * Returns the currently active external apps as a sequence of strings.
 */
using System.Collections.Generic;

namespace Desktop.Common.Wcf
{
	public interface IDbToModelWcfService
	{
		
		IEnumerable<string> GetActiveExternalApps();
		
	}
}

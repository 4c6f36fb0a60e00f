/*
 * Covariant reader that turns external id strings into read records of type TRead.
 */
using System.Collections.Generic;

namespace Integration.Components.Loading
{
	public interface IInstancesInfoReader <out TRead>
	{
		IEnumerable <TRead> GetByExtId(IEnumerable <string> extIds);
	}
}

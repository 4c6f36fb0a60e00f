/*
 * Wraps a native plant item as a piping segment; all of its behavior comes from
 * EnterprisePlantItem.
 */
using Evrevel.Enterprise.Private.Parametric;

namespace Evrevel.Enterprise.Private.ISO15926
{
	class EnterprisePipingSegment : EnterprisePlantItem, Evrevel.Enterprise.ISO15926.PipingSegment
	{
		public EnterprisePipingSegment(EnterpriseInstance enterpriseInstance, int id) : base(enterpriseInstance, id)
		{
		}
	}
}

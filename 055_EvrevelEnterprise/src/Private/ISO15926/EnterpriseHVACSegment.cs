/*
 * Managed type for an HVAC segment; it adds only a constructor to the plant item base, and nothing
 * from the Ifc namespace is used.
 */
using Evrevel.Enterprise.Private.Ifc;

namespace Evrevel.Enterprise.Private.ISO15926
{
	internal class EnterpriseHVACSegment : EnterprisePlantItem, Evrevel.Enterprise.ISO15926.HVACSegment
	{
		public EnterpriseHVACSegment(EnterpriseInstance enterpriseInstance, int id) : base(enterpriseInstance, id)
		{
		}
	}
}

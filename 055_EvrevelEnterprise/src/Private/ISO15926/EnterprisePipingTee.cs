/*
 * Piping tee wrapper that adds nothing beyond the plant item base behavior.
 */
using Evrevel.Enterprise.ISO15926;

namespace Evrevel.Enterprise.Private.ISO15926
{
	class EnterprisePipingTee : EnterprisePlantItem, Evrevel.Enterprise.ISO15926.PipingTee
	{
		public EnterprisePipingTee(EnterpriseInstance enterpriseInstance, int id) : base(enterpriseInstance, id)
		{
		}
	}
}

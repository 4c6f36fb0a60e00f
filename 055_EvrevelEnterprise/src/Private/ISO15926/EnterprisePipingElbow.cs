/*
 * Gives PipingElbow the EnterprisePlantItem behaviour; the constructor only forwards instance and
 * id to it.
 */
using Evrevel.Enterprise.ISO15926;

namespace Evrevel.Enterprise.Private.ISO15926
{
	internal class EnterprisePipingElbow : EnterprisePlantItem, PipingElbow
	{
		public EnterprisePipingElbow(Evrevel.Enterprise.EnterpriseInstance enterpriseInstance, int id)
			: base(enterpriseInstance, id)
		{}
	}
}

/*
 * Gives Fitting the EnterprisePlantItem behaviour; the constructor only forwards instance and id.
 */
using Evrevel.Enterprise.ISO15926;

namespace Evrevel.Enterprise.Private.ISO15926
{
	internal class EnterpriseFitting : EnterprisePlantItem, Fitting
	{
		public EnterpriseFitting(Evrevel.Enterprise.EnterpriseInstance enterpriseInstance, int id)
			: base(enterpriseInstance, id)
		{}
	}
}

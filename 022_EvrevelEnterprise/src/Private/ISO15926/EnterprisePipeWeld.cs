/*
 * Pipe weld type built on the base plant item; its constructor forwards the instance and id.
 */
using Evrevel.Enterprise.ISO15926;

namespace Evrevel.Enterprise.Private.ISO15926
{
	class EnterprisePipeWeld : EnterprisePlantItem, PipeWeld
	{
		public EnterprisePipeWeld(EnterpriseInstance enterpriseInstance, int id)
			: base(enterpriseInstance, id)
		{
		}
	}
}

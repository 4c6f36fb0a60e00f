/*
 * Gives EnterprisePlantItem the PipeTee interface with no new members; the constructor forwards
 * instance and id.
 */
namespace Evrevel.Enterprise.Private.ISO15926
{
    class EnterprisePipeTee : EnterprisePlantItem, Enterprise.ISO15926.PipeTee
    {
		public EnterprisePipeTee(EnterpriseInstance enterpriseInstance, int id) : 
			base(enterpriseInstance, id)
        { }
    }
}

/*
 * Gives EnterprisePlantItem the Plate interface with no new members; the constructor forwards
 * instance and id.
 */
namespace Evrevel.Enterprise.Private.ISO15926
{
    class EnterprisePlate : EnterprisePlantItem, Enterprise.ISO15926.Plate
    {
        public EnterprisePlate(EnterpriseInstance enterpriseInstance, int id) :
            base(enterpriseInstance, id)
        { }
    }
}

/*
 * Holds the strings that the owner-history writer copies into the person, organization and
 * application entities it creates.
 */
namespace Ifc.IfcEngine
{
    public class WriteContext
    {
        public string IfcOrganizationName { get;  set; }
        public string IfcOrganizationDescription { get;  set; }
        public string IfcApplicationVersion { get;  set; }
        public string IfcApplicationName { get;  set; }
        public string IfcPersonGivenName { get; set; }
        public string IfcPersonFamilyName { get; set; }
    }
}

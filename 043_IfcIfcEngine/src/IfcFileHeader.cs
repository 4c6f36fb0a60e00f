/*
 * Value type of seven unvalidated string header properties; because it is a struct, each
 * assignment copies all seven fields.
 */
namespace Ifc.IfcEngine
{
    public struct IfcFileHeader
    {
        public string Description { get; set; }
        public string LEVEL { get; set; }
        public string FILE_NAME { get; set; }
        public string AUTHOR { get; set; }
        public string ORGANIZATION { get; set; }
        public string SYSTEM { get; set; }
        public string AUTHRORIZATION { get; set; }
    }
}

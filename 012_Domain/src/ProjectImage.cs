/*
 * Image subtype adding flag, group and group element numbers as strings, mapped by
 * ProjectImageMapper.
 */
using Infrastructure.ORM;

namespace Domain
{
    public class ProjectImage : Image
    {
        public string FlagNumber { get; set; }
        public string GroupNumber { get; set; }
        public string GroupElementNumber { get; set; }
    }
}

/*
 * Exposes a labor resource's skill set, a string in the Attributes table converted to and from
 * IfcText.
 */
namespace Ifc.Base.IfcClasses
{
    public class IfcLaborResource : IfcConstructionResource
    {

        public IfcText SkillSet
        {
            get
            {
                return (IfcText)(string)Attributes["SkillSet"];
            }
            set
            {
                this.SetAttribute<string>("SkillSet", value);
            }
        }

    }


}

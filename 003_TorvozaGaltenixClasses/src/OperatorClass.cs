/*
 * Base for the search operator sets. Each subclass fills aOperators with pairs of a translated
 * label and an SQL operator string, and sets a value field type and a default coalesce value. The
 * base exposes these through read-only properties.
 */
using System.Runtime.InteropServices;
using Vulcan;
using Vulcan.VO;

namespace Torvoza.Galtenix.Classes
{
    [StructLayout(LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
    public class OperatorClass
    {
        protected __Array aOperators;
        protected ValueFieldType nValueFieldType;
        protected string cDefaultCoalesceVal;
        [Vulcan.Internal.ClipperCallingConvention(new string[] { })]
        public OperatorClass(params __Usual[] a)
        {
            // The coalesce value stays an empty string unless a subclass sets one; aOperators
            // stays null in the base.
            this.cDefaultCoalesceVal = "";
        }

        public virtual string DefaultCoalesceVal
        {
            get
            {
                return cDefaultCoalesceVal;
            }
        }

        public virtual __Array Operators
        {
            get
            {
                return aOperators;
            }
        }

        public virtual ValueFieldType ValueFieldType
        {
            get
            {
                return nValueFieldType;
            }
        }
    }
}

/*
 * Acts as a component-classification record that also carries a suggested component name. Load
 * reads component_name only after the base load succeeds, and NameSuggestion returns it; until
 * then it is empty.
 */
using System.Runtime.InteropServices;
using Torvoza.Galtenix.Library;
using Vulcan;

namespace Torvoza.Galtenix.Classes
{
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    public class TdbSystemComponentClassificationSuggestion : TdbComponentClassificationRecord
    {
        protected string cNameSuggestion = "";

        public TdbSystemComponentClassificationSuggestion(int nId, Project oProject) : base(nId, oProject)
        {
        }

        public override bool Load(Vo.Library.SQLQuery oQuery)
        {
            bool lRet;
            lRet = base.Load(oQuery);
            if (lRet)
            {
                cNameSuggestion = global::Library.Functions.FromDBToString(oQuery.FieldGetByName("component_name"));
            }
            return lRet;
        }

        public override string NameSuggestion
        {
            get
            {
                return cNameSuggestion;
            }
        }
    }
}

/*
 * Holds one RFP view type row: its name and whether it is a default type and a user view. All
 * three values are fixed at construction and exposed through read-only properties.
 */
using System.Runtime.InteropServices;

namespace Torvoza.Galtenix.Classes
{
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    public class RfpViewFilterData
    {
        private string cName;
        private bool lDefaultValue;
        private bool lUserView;
        public RfpViewFilterData(string cName, bool lDefaultValue, bool lUserView)
        {
            this.cName = "";
            this.cName = cName;
            this.lDefaultValue = lDefaultValue;
            this.lUserView = lUserView;
        }
        /// <summary>
        /// Appends a localized tag for each flag that is set. For name "Basic" with both flags set,
        /// the result is "Basic", then the LANG_DEFAULT text in brackets, then the LANG_USER_VIEW
        /// text in brackets, each tag preceded by a space.
        /// </summary>
        public virtual string Label
        {
            get
            {
                string CHECK_RESULT = default;
                while (true)
                {
                    var cLabel = cName;
                    if (lDefaultValue)
                    {
                        cLabel += " [" + Languages.Language.GetLang("LANG_DEFAULT") + "]";
                    }
                    if (lUserView)
                    {
                        cLabel += " [" + Languages.Language.GetLang("LANG_USER_VIEW") + "]";
                    }
                    CHECK_RESULT = cLabel;
                    break;
                }
                return CHECK_RESULT;
            }
        }
        /// <summary>
        /// This is the value LoadRfpViewFilterData adds to the project's filter names array.
        /// </summary>
        public virtual string Name
        {
            get
            {
                string CHECK_RESULT = default;
                while (true)
                {
                    CHECK_RESULT = cName;
                    break;
                }
                return CHECK_RESULT;
            }
        }
        public virtual bool DefaultValue
        {
            get
            {
                bool CHECK_RESULT = default;
                while (true)
                {
                    CHECK_RESULT = lDefaultValue;
                    break;
                }
                return CHECK_RESULT;
            }
        }
        public virtual bool UserView
        {
            get
            {
                bool CHECK_RESULT = default;
                while (true)
                {
                    CHECK_RESULT = lUserView;
                    break;
                }
                return CHECK_RESULT;
            }
        }
    }
}

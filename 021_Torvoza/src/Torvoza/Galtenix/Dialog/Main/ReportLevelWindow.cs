/*
 * Sets a dialog window's heading and description text through write-only properties that pass the
 * value straight into its controls; those protected controls must already exist, or either setter
 * would throw on a null reference.
 */
using Languages;
using Torvoza.Galtenix.Classes;
using Vulcan.VO;
using Vulcan.VO;

namespace Torvoza.Galtenix.Dialog.Main
{
    public class ReportLevelWindow : DialogWindow
    {
        protected FixedText oHeading;
        protected Project oProject;
        protected FixedIcon oFixedIcon;
        protected MultiLineEdit oMultiLine;

        #region Accessors
        public virtual string Description
        {
            set
            {
                // There is no getter, so the description cannot be read back through this
                // property.
                oMultiLine.CurrentText = value;
            }
        }
        public virtual string Heading
        {
            set
            {
                oHeading.TextValue = value;
            }   
        }
        #endregion
    }
}

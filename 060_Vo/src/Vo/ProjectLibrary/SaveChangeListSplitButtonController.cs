using System;
using System.Runtime.InteropServices;
using Vulcan;
using Vulcan.VO;
using VulcanRTFuncs;
using Torvoza.Galtenix.Classes;

using Vulcan.Internal;
namespace Vo.ProjectLibrary
{
    /// <summary>
    /// Split save button that records which save action was last requested and follows session
    /// change-list updates between Draw and ButtonDestroyed.
    /// </summary>
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    public class SaveChangeListSplitButtonController : SplitButtonController
    {
    	public SaveChangeListSplitButtonController(params Vulcan.__Usual[] args) : base(args) { }
        /// <summary>
        /// Starts as the main button's symbol after Draw and then holds the last symbol passed to
        /// SaveMethodCalled.
        /// </summary>
        protected __Symbol symLastSaveType;

        #region SplitButtonController Definitions

        public override void ButtonDestroyed(PushButton oPB)
        {
            base.ButtonDestroyed(oPB);

            // The objects of the session change list cares about are done when
            // the button is destroyed.
            if (VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(oProject)))
            {
                return;
            }
            // Object is null, so nothing to do.
            if (VulcanRTFuncs.Functions.Empty((__Usual)oProject.ChangeListManager))
            {
                return;
            }
            ChangeListManager oChangeListManager = (ChangeListManager)(object)oProject.ChangeListManager;
            oChangeListManager.UnsubscribeToSessionChangelistUpdates(this);
        }

        public override void Draw(Window oOwner, Point oPoint, Dimension oDimension)
        {
            base.Draw(oOwner, oPoint, oDimension);
            ChangeListManager oChangeListManager = (ChangeListManager)(object)oProject.ChangeListManager;
            // Subscription is paired with the unsubscribe in ButtonDestroyed; Draw assumes
            // oProject and its ChangeListManager are set, unlike ButtonDestroyed, which checks
            // both.
            oChangeListManager.SubscribeToSessionChangelistUpdates(this);

            symLastSaveType = (__Symbol)VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(oMainButton.HyperLabel), "NameSym");
        }

        #endregion

        #region SaveButtonsController Definitions

        public virtual void SaveMethodCalled(__Symbol symMethodName)
        {
            // Only the two plain save actions become the remembered default; a log-note save is
            // recorded as the last type but never replaces the main button.
            if (symMethodName == new __Symbol("BUTTONSAVE") || symMethodName == new __Symbol("BUTTONSAVECHANGELIST"))
            {
                SetDefaultAction(symMethodName);
            }
            symLastSaveType = symMethodName;
        }

        public virtual bool SaveUsingChangeList
        {
            get
            {
                return symLastSaveType == new __Symbol("BUTTONSAVECHANGELIST");
            }
        }

        public virtual bool SaveUsingLogNote
        {
            get
            {
                // Reading this property consumes the log-note request: it answers true once, then
                // resets the last type to BUTTONSAVE, so a second read returns false.
                if (symLastSaveType == new __Symbol("BUTTONSAVENOTE"))
                {
                    symLastSaveType = new __Symbol("BUTTONSAVE");
                    return true;
                }
                // Back to normal

                return false;
            }
        }

        #endregion
    }
}

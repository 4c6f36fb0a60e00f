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
    	/// <summary>
    	/// VO's Init(oProject, cPreferenceKey, lForceSaveUsingChangeList, lAllowSaveUsingChangeList,
    	/// lAllowSaveUsingLogNote) as the tab dialogs and the equipment windows create it: the save
    	/// options handed to the split button, the last one used remembered under the preference key.
    	/// </summary>
    	public SaveChangeListSplitButtonController(params Vulcan.__Usual[] args)
    	    : base(args.Length > 0 ? args[0] : __Usual._NIL, (__Usual)_SaveOptions(args), args.Length > 1 ? args[1] : (__Usual)"") { }

    	/// <summary>
    	/// Plain save (not when saving to a change list is forced), save to the change list (when
    	/// allowed or forced; the button then reads "Save (*)") and save with a log note (when allowed).
    	/// </summary>
    	private static __Array _SaveOptions(__Usual[] args)
    	{
    	    bool lForce = args.Length > 2 && VulcanRTFuncs.Functions.IsLogic(args[2]) && (bool)args[2];
    	    bool lChangeList = args.Length > 3 && VulcanRTFuncs.Functions.IsLogic(args[3]) && (bool)args[3];
    	    bool lLogNote = args.Length > 4 && VulcanRTFuncs.Functions.IsLogic(args[4]) && (bool)args[4];
    	    string cSave = Languages.Language.GetLang("LANG_SAVE");
    	    __Array aOptions = new __Array(new __Usual[0]);
    	    if (!lForce)
    	    {
    	        VulcanRTFuncs.Functions.AAdd(aOptions, new __Array(new __Symbol("BUTTONSAVE"), cSave, __Usual._NIL));
    	    }
    	    if (lForce || lChangeList)
    	    {
    	        VulcanRTFuncs.Functions.AAdd(aOptions, new __Array(new __Symbol("BUTTONSAVECHANGELIST"), cSave + " - " + Languages.Language.GetLang("LANG_CHANGE_LIST"), cSave + " (*)"));
    	    }
    	    if (lLogNote)
    	    {
    	        VulcanRTFuncs.Functions.AAdd(aOptions, new __Array(new __Symbol("BUTTONSAVENOTE"), cSave + " - " + Languages.Language.GetLang("LANG_LOG_NOTE"), cSave));
    	    }
    	    return aOptions;
    	}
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

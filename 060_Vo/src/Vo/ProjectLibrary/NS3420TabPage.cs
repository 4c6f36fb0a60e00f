/*
 * A tab page that hands all drawing, choosing and saving to an NS3420WindowManager. Its data is
 * loaded through a GUIElementDBItemContainer. While controls are drawn or loaded, lFillingData is
 * true, so edits caused by the code itself don't notify the owner. Read-only state is kept in
 * lReadOnly until the controls exist. DrawControls then applies it.
 */
using Vulcan;
using Vo.Library;
using Torvoza.Galtenix.Classes;
using Desktop.Common;

namespace Vo.ProjectLibrary
{
    public class NS3420TabPage : TabDialogPage
    {
        public NS3420TabPage(params Vulcan.__Usual[] args) : base(args) { }

        protected Torvoza.Galtenix.Classes.Project oProject;
        protected GUIElementDBItemContainer oContainer;
        protected NS3420WindowManager oManager;
        /// <summary>
        /// Keeps the read-only wish made before the controls are drawn. DrawControls applies it
        /// afterwards.
        /// </summary>
        protected bool lReadOnly;
        /// <summary>
        /// True while code fills the controls. EditChange sends no EDITED notice then.
        /// </summary>
        protected bool lFillingData;

        [Vulcan.Internal.ClipperCallingConvention(new string[] { })]
        public virtual void ChooseNSCode(params __Usual[] uParams)
        {
            oManager.ChooseNSCode();
        }

        [Vulcan.Internal.ClipperCallingConvention(new string[] { })]
        public virtual void ClearChooseNSCode(params __Usual[] uParams)
        {
            oManager.ClearChooseNSCode();
        }

        [Vulcan.Internal.ClipperCallingConvention(new string[] { })]
        public override void DrawControls(params __Usual[] uParams)
        {
            // The flag is set around drawing, so edit events raised by filling the controls are
            // not reported as user edits.
            lFillingData = true;
            oManager.Draw();
            // lControlsDrawn is set before the stored read-only state is applied. From here on,
            // SetReadOnly passes changes straight to the manager.
            lControlsDrawn = true;
            oManager.SetReadOnly(lReadOnly);
            lFillingData = false;
        }

        [Vulcan.Internal.ClipperCallingConvention(new string[] { "oCE" })]
        public override __Usual EditChange(params __Usual[] uParams)
        {
            __Usual oCE = default(__Usual);
            if (uParams != null && uParams.Length > 0)
                oCE = uParams[0];
            base.EditChange(oCE);
            // The owner is told only if it exists and has a NOTIFY method. Otherwise the base
            // handling is all that happens.
            if (!VulcanRTFuncs.Functions.Empty(Owner) && VulcanRTFuncs.Functions.IsMethod(__Usual.ToObject(Owner), "NOTIFY"))
            {
                if (!lFillingData)
                {
                    // Sends #EDITED to the owner's NOTIFY, for user changes only.
                    VulcanRTFuncs.Functions.Send(Owner, (__Usual)new __Symbol("NOTIFY"), (__Usual)new __Symbol("EDITED"));
                }
            }
            return __Usual._NIL;
        }

        public override bool Load(FieldDataManager oFieldDataManager, bool lForceReload)
        {
            lFillingData = true;

            DBItem oDBRecord = oFieldDataManager.Item;
            // The field manager's item must be a DBRecord; the container loads from it with the
            // filling flag set.
            oContainer.Item = (DBRecord)oDBRecord;
            oContainer.Load();

            lFillingData = false;

            return true;
        }

        [Vulcan.Internal.ClipperCallingConvention(new string[] { })]
        public override bool Save(params __Usual[] uParams)
        {
            // The manager first writes its control values into the container's item. Only then
            // does the container save, so the stored record includes the edits. The page's result
            // is the container's Save result.
            oManager.Save(oContainer.Item);
            bool lRet = oContainer.Save();
            return lRet;
        }

        public override void SetReadOnly(bool lValue)
        {
            lReadOnly = lValue;
            // Before drawing, only the value is stored. DrawControls applies it later.
            if (lControlsDrawn)
            {
                oManager.SetReadOnly(lValue);
            }
        }
    }
}

using System;
using Vo.Library;
using Library;
using Torvoza.Galtenix.Classes;
using Languages;
using Vo.ProjectLibrary;
using Vulcan;
using VO = global::Vulcan.VO;

/// <summary>
/// Detail window for Purchase
/// </summary>
public class PurchaseDetailDynamicWindow : DBItemDetailWindow
{
	/// <summary>
	/// VO's Init(oOwner, oProject) as the purchase tab windows make their DETAILS page: the number and name every
	/// purchase level item it shows has (tender group, tender, agreement, order), bound to the item's properties;
	/// the kind's own fields are its tab window's dynamic tabs.
	/// </summary>
	public PurchaseDetailDynamicWindow(params Vulcan.__Usual[] args) : base(args)
	{
		DynamicGUIDrawer oDrawer = new DynamicGUIDrawer();
		oDrawer.Add(Language.GetLang("LANG_NUMBER"), oContainer.bind(__Usual.op_Implicit(new GUIElementText()), new __Symbol("TEXTVALUE"), new __Symbol("NO")));
		oDrawer.Add(Language.GetLang("LANG_NAME"), oContainer.bind(__Usual.op_Implicit(new GUIElementText()), new __Symbol("TEXTVALUE"), new __Symbol("NAME")));
		Draw(__Usual.op_Implicit(oDrawer), new VO.Point(10, CanvasArea.Height - 10));
	}

    #region Load

            /// <summary>
            /// Load
            /// </summary>
            /// <param name="oItem">The level item that this window is shown for</param>
            /// <param name="lForceReload">Should the data ALWAYS be reloaded from db?</param>
            /// <returns>false if not loaded, true if loaded</returns>
    public override bool Load(DBRecord oItem, bool lForceReload)
    {
        Boolean ret = true;

        // When the base load fails, the changed flag is left as it was.
        ret = base.Load(oItem, lForceReload);
        if (!ret)
        {
            return false;    
        }
        
        // Cleared after loading so that values filled in during the load do not count as user
        // edits and trigger a save.
        lHasChanged = false;

        return ret;
    }

    #endregion

    #region Save

            /// <summary>
            /// Save data to db
            /// </summary>
            /// <returns></returns>
            [CLSCompliant(false)]
            public override Boolean Save(params Vulcan.__Usual[] _p__table)
            {
                // Nothing is written unless something changed, and unchanged data still returns
                // true.
                if (lHasChanged)
                {
                    if (!base.Save())
                    {
                        return false;
                    }

                    // The flag stays set after a failed save, so a later save tries again.
                    lHasChanged = false;
                }
                return true;
            }

            #endregion
}

/*
 * Shares one layout among the purchase and consignation tab windows: an icon and a heading line
 * above a tab control. AppendDynamicTabs fills the tab control with a DynamicFlagWindow for each
 * flag that the project's tender window cache holds for a placement. Each of those windows is made
 * read-only or editable from the user's rights. Load reloads the item from the database before the
 * base load, then sets the heading. Notify passes events on to the owner and refreshes the heading
 * when a level item comes with the event.
 */
using System;
using System.Collections.Generic;

using System.Collections;
using Library;
using Torvoza.Galtenix.Classes;
using Languages;
using Vo.Library;
using Vo.ProjectLibrary;
using Domain.DynGui;
using VO = global::Vulcan.VO;

/// <summary>
/// TabWindow for Purchase
/// </summary>
public class PurchaseTabWindow : DbItemTabWindow
{
	/// <summary>
	/// VO's Init (owner, project), the part every purchase and consignation tab window shares: the item's icon
	/// and heading (Load, Notify) over the tab control its pages go in (AppendDynamicTabs).
	/// </summary>
	public PurchaseTabWindow(params Vulcan.__Usual[] args) : base(args)
	{
		// args[1] must be the project; AppendDynamicTabs reads its user rights and window cache.
		oProject = (Project)Vulcan.__Usual.ToObject(args[1]);
		// The 32×32 icon sits top-left, the heading runs to the right of it, and the tab control
		// starts 40 pixels down, below both.
		oFixedIcon = new VO.FixedIcon(this, -1, new VO.Point(4, 4), new VO.Dimension(32, 32));
		oHeading = new VO.FixedText(this, -1, new VO.Point(44, 10), new VO.Dimension(556, 24), "");
		oTabControl = new Vo.Library.MyTabControl(this, -1, new VO.Point(0, 40), new VO.Dimension(600, 600));
	}

    #region Window handling

                    /// <summary>
                    /// Append dynamic tabs that match the indicated placement and rights
                    /// </summary>
                    /// <param name="cPlacement">The placement string of the wanted tabs</param>
                    /// <param name="nPermissionGroup">The permission group to check with, constants.Perm...</param>
                    /// <param name="nPermission">The actual permission group</param>
                    public virtual void AppendDynamicTabs(String cPlacement, Int32 nPermissionGroup, Int32 nPermission)
                    {
                        // Only permission groups 4 and 7 can make the tabs read-only; any other
                        // group leaves them editable.
                        Boolean lReadOnly = false;
                        if (nPermissionGroup == 4)
                        {
                            // A lower or equal rights value allows editing. For example,
                            // TenderRights 2 with nPermission 3 is editable, while TenderRights 5
                            // with nPermission 3 is read-only.
                            if ((int)oProject.User.TenderRights <= nPermission)
                            {
                                lReadOnly = false;
                            }
                            else
                            {
                                lReadOnly = true;
                            }
                        }
                        else if (nPermissionGroup == 7)
                        {
                            // Same rule as group 4, but based on the user's consignation rights.
                            if ((int)oProject.User.ConsignationRights <= nPermission)
                            {
                                lReadOnly = false;
                            }
                            else
                            {
                                lReadOnly = true;
                            }
                        }

                        WindowCache oCache = oProject.TenderWindowCache;
                        // Without a cache no tabs are added at all.
                        if (VulcanRTFuncs.Functions.Empty(Vulcan.__Usual.op_Implicit(oCache)))
                        {
                            return;
                        }

                        IList<FlagCache> dicFlags = oCache.GetFlagsWithPlacement(cPlacement);
                        for (int i = 0; i <= dicFlags.Count - 1; i++)
                        {
                            FlagCache oFlag = dicFlags[i];
                            // Empty entries in the flag list are skipped, and the rest are added
                            // in list order.
                            if (!VulcanRTFuncs.Functions.Empty(Vulcan.__Usual.op_Implicit(oFlag)))
                            {
                                DynamicFlagWindow oWin = new DynamicFlagWindow(this, Vulcan.__Usual.op_Implicit(oProject), Vulcan.__Usual.op_Implicit(oFlag));
                                oWin.Size = new VO.Dimension(600, 570);

                                // Read-only is set before the window is put on a tab and before
                                // its controls are drawn.
                                oWin.SetReadOnly(lReadOnly);
                                // Each tab gets a symbol built from its flag number; FlagNo 12,
                                // for example, gives DynTab_12.
                                Vulcan.__Symbol sSym = VulcanRTFuncs.Functions.String2Symbol(String.Concat("DynTab_", oFlag.FlagNo));
                                // A flag with an empty (zero) Position goes at the end; otherwise
                                // the tab is inserted at that position.
                                if (VulcanRTFuncs.Functions.Empty(oFlag.Position))
                                {
                                    oTabControl.AppendTab(sSym, oFlag.Name, oWin, 0);
                                }
                                else
                                {
                                    (this.oTabControl).InsertTab(oFlag.Position, sSym, oFlag.Name, oWin, 0);
                                }
                                // Controls are drawn only after the window sits in the tab
                                // control, and the Save button is appended after them.
                                oWin.DrawControls();

                                oWin.AppendButton(new VO.HyperLabel(new Vulcan.__Symbol("SAVE"), Language.GetLang("LANG_SAVE"), Language.GetLang("LANG_SAVE")), true);
                            }
        }
    }

    #endregion

    #region Load/Save data methods

            /// <summary>
            /// Load window
            /// </summary>
            /// <param name="oItem"></param>
            [CLSCompliant(false)]
    public override Boolean Load(params Vulcan.__Usual[] _p__table)
    {
        Vulcan.__Usual oItem = Vulcan.__Usual._NIL, lForceReload = Vulcan.__Usual._NIL;

        if (_p__table != null && _p__table.Length > 0)
        {
            oItem = _p__table[0];
            if (_p__table.Length > 1)
            {
                lForceReload = _p__table[1];
            }
        }

        // The first argument must be a DBItem; an empty one ends the load with false and leaves
        // the heading unchanged.
        this.oItem = (DBItem)Vulcan.__Usual.ToObject(oItem);
        if (VulcanRTFuncs.Functions.Empty(this.oItem))
        {
            return false;
        }

        // The item is reloaded from the database before the base load, and a failed reload returns
        // false.
        if (!((DBRecord)this.oItem).Load(null))
        {
            return false;
        }

        Boolean lRet = base.Load(oItem, lForceReload);



        // The heading is set even when the base load returned false, and that result is what the
        // method returns.
        oHeading.TextValue = VulcanRTFuncs.Functions.IVarGet(oItem, "TypeText") + ": " + VulcanRTFuncs.Functions.IVarGet(oItem, "Label");



        return lRet;
    }

    #endregion
    #region Other

            /// <summary>
            /// All notification methods regarding updates of object states should use this method
            /// </summary>
            /// <param name="sEvent">event this message should inform the owner of</param>
            [CLSCompliant(false)]
    public override Vulcan.__Usual Notify(params Vulcan.__Usual[] _p__table)
    {
        Vulcan.__Usual sEvent = Vulcan.__Usual._NIL, oItem = Vulcan.__Usual._NIL;

        if (_p__table != null && _p__table.Length > 0)
        {
            sEvent = _p__table[0];
            if (_p__table.Length > 1)
            {
                oItem = _p__table[1];
            }
        }

        // The event and item go to the owner only if it has a NOTIFY method.
        if (VulcanRTFuncs.Functions.IsMethod(this.Owner, "NOTIFY"))
        {
            VulcanRTFuncs.Functions.Send(this.Owner, new Vulcan.__Symbol("NOTIFY"), sEvent, oItem);
        }


        // The heading changes only when the item is a level item; other items, or no item, leave
        // it as it was.
        if (VulcanRTFuncs.Functions.Empty(oItem) == false)
        {
            // If this is a levelitem, update the tab-header
            if (VulcanRTFuncs.Functions.IsInstanceOf(oItem, "LEVELITEM"))
            {
                LevelItem oLI = (LevelItem)Vulcan.__Usual.ToObject(oItem);
                oHeading.TextValue = oLI.TypeText + ": " + oLI.Label;
            }
        }
        return Vulcan.__Usual._NIL;
    }

    #endregion
}

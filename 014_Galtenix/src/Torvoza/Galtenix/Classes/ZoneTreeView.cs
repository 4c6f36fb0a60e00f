/*
 * Shows project zones in a tree and links them to IFC objects read from the project model.
 * UpdateIfcStatusForLevels reads IFC zones and classification references and passes them, with the
 * tree's level items, to _UpdateIfcStatusForLevels. That method clears old links, attaches matches
 * and returns the IFC zones that are left over. ShowIFCLevels puts those leftovers under an extra
 * top item and sets lShowIfcLevels, which MenuInit shows as a checked menu item. HideIFCLevels
 * reruns the matching with empty inputs to clear the links and removes that item.
 */
using System;
using Vo.ProjectLibrary;
using Vo.Library;
using Vulcan;
using Vulcan.Internal;
using Vulcan.VO;
using static VulcanRTFuncs.Functions;
using Array = Vulcan.__Array;
using Usual = Vulcan.__Usual;
using Symbol = Vulcan.__Symbol;
using IfcInfoLevelItem = WindowsLib.ProjectWindows.IfcInfoLevelItem;

namespace Torvoza.Galtenix.Classes;

/// <summary>
/// Tree view for all zones.
/// </summary>
public class ZoneTreeView : LevelItemTreeWindow
{
	public ZoneTreeView(params Vulcan.__Usual[] args) : base(args) { }

    /// <summary>
    /// True while the extra IFC zone group is in the tree. ShowIFCLevels uses it to avoid adding
    /// the group twice.
    /// </summary>
    protected Boolean lShowIfcLevels;

    /// <summary>
    /// Synchronizes ifczones to levels and updates the presentationstatus of the levels accordingly.<br />
    /// Returns all unassigned ifczones.
    /// </summary>
    /// <param name="aZones"> Array of levels</param>
    /// <param name="aIfcZones">Array of ifc zones</param>
    /// <param name="aIfcClassifications">Array of ifc classification references</param>
    /// <returns>Returns the array of unassigned ifcitems</returns>
    public virtual Array _UpdateIfcStatusForLevels(Array aZones, Array aIfcZones, Array aIfcClassifications)
    {
        // All existing links are dropped first, so a level item with no match in this pass ends up
        // with no IFC object.
        for (uint i = 1; i <= ALen(aZones); i++)
        {
            if (IsInstanceOfUsual(aZones.__GetElement((int)i - 1), "LEVELITEM"))
            {
                var oLvlItem = (LevelItem)Usual.ToObject(aZones.__GetElement((int)i - 1));
                oLvlItem.IfcObject=null;
                UpdateLevelItem(oLvlItem);
            }
        }

        // Collects each IFC object that gets attached to a zone or a zone type, so the final loop
        // can leave it out of the result. The same object may be added more than once.
        var aUnattached = new Array(new Usual[0]);
        for (uint i = 1; i <= ALen(aZones); i++)
        {
            if (!IsInstanceOfUsual(aZones.__GetElement((int)i - 1), "ZONE"))
            {
                continue;
            }

            var oZone = (Zone)Usual.ToObject(aZones.__GetElement((int)i - 1));

            // A zone matches when its name and its type name equal the IFC zone's Name and
            // ObjectType. If several IFC zones match, the last one stays linked.
            for (uint j = 1; j <= ALen(aIfcZones); j++)
            {
                var oIfcZone = (IfcZone)Usual.ToObject(aIfcZones.__GetElement((int)j - 1));

                // Match on name and type
                if (oIfcZone.Name == oZone.Name &&
                    oIfcZone.ObjectType == oZone.ZoneTypeName)
                {
                    oZone.IfcObject=oIfcZone;
                    UpdateLevelItem(oZone);
                    AAdd(aUnattached, Usual.op_Implicit((object)oIfcZone));

                    // A zone type with no link yet takes the element of aIfcZones whose GUID
                    // equals the matched IFC zone's ParentStrId. AScanExact returns its 1-based
                    // position, or 0 if there is none.
                    if (!Empty(Usual.op_Implicit((object)oZone.ZoneType)) && Empty(Usual.op_Implicit((object)oZone.ZoneType.IfcObject)))
                    {
                        Int32 nPos = (Int32)AScanExact((Usual)aIfcZones, (Usual)new ParentGuidBlock(oIfcZone));
                        if (nPos > 0)
                        {
                            oZone.ZoneType.IfcObject=(v)Usual.ToObject(aIfcZones.__GetElement(nPos - 1));
                            AAdd(aUnattached, aIfcZones.__GetElement(nPos - 1));
                            UpdateLevelItem(oZone.ZoneType);
                        }
                    }
                }
            }

            // Try to locate classification references
            for (uint j = 1; j <= ALen(aIfcClassifications); j++)
            {
                // A reference with the same name and an ItemReference equal to the zone's
                // ClassificationReference replaces any IFC zone link set above, because it is
                // assigned afterwards.
                var oIfcRef = (IfcClassificationReference)Usual.ToObject(aIfcClassifications.__GetElement((int)j - 1));
                if (oIfcRef.Name == oZone.Name && oIfcRef.ItemReference == (Usual)oZone.ClassificationReference)
                {
                    oZone.IfcObject=oIfcRef;
                    UpdateLevelItem(oZone);
                }
            }
        }

        // Example: with aIfcZones [A, B, C], A matches a zone and B's GUID equals A's ParentStrId
        // for an unlinked zone type. A and B are then collected, so only C is returned.
        var aReturn = new Array(new Usual[0]);
        for (uint i = 1; i <= ALen(aIfcZones); i++)
        {
            var oIfcZone = (IfcZone)Usual.ToObject(aIfcZones.__GetElement((int)i - 1));
            if (AScan((Usual)aUnattached, Usual.op_Implicit((object)oIfcZone)) == 0)
            {
                AAdd(aReturn, Usual.op_Implicit((object)oIfcZone));
            }
        }

        return aReturn;
    }

    [ClipperCallingConvention(new string[] { })]
    public virtual void HideIFCLevels(params Usual[] a)
    {
        // With both IFC arrays empty, the matching only clears the links of every level item, so
        // nothing stays attached.
        var aLevels = GetLevelItems();
        _UpdateIfcStatusForLevels(aLevels, new Array(new Usual[0]), new Array(new Usual[0]));
        oTreeView.DeleteItem((Usual)new Symbol("OTHERIFCZONESLEVEL"));
        lShowIfcLevels = false;
    }

    [ClipperCallingConvention(new string[] { "oME" })]
    public override Usual MenuInit(params Usual[] a)
    {
        var  oME = a is { Length: > 0 } ? a[0] : Usual._NIL;
        base.MenuInit(oME);
        if (IsInstanceOfUsual(IVarGet(Usual.ToObject(oME), "Menu"), "_MENU"))
        {
            var oMenu = (_Menu)Usual.ToObject(IVarGet(Usual.ToObject(oME), "Menu"));
            if (lShowIfcLevels)
            {
                // Checks the menu item with id 1210 while the IFC group is shown, keeping the menu
                // in step with lShowIfcLevels.
                oMenu.CheckItem((Usual)1210);
            }
        }
        return Usual._NIL;
    }

    [ClipperCallingConvention(new string[] { })]
    public virtual void ShowIFCLevels(params Usual[] a)
    {
        // Nothing is added when oProject.EDM is empty or the group is already in the tree.
        if (Empty(Usual.op_Implicit((object)oProject.EDM)) || lShowIfcLevels)
        {
            return;
        }

        var aIfcZones = UpdateIfcStatusForLevels() ;
        var oLvlItem = new IfcInfoLevelItem((Usual)Language.Language.GetLang("LANG_OTHER_IFC_ZONES"), Usual.op_Implicit((object)oProject), (Usual)"OtherIfcZonesLevel");

        // Nests the leftover IFC zones. A zone whose ParentStrId equals another leftover zone's
        // StrId becomes that zone's child, and the rest go directly under the new group item.
        // Parents are searched only among the leftovers.
        for (uint i = 1; i <= ALen(aIfcZones); i++)
        {
            var oIfcZone = (IfcZone)Usual.ToObject(aIfcZones.__GetElement((int)i - 1));
            var nPos = (Int32)AScanExact((Usual)aIfcZones, (Usual)new ParentStrIdBlock(oIfcZone));
            if (nPos > 0)
            {
                var oParent = (IfcZone)Usual.ToObject(aIfcZones.__GetElement(nPos - 1));
                oParent.AppendChild(oIfcZone);
            }
            else
            {
                oLvlItem.AppendChild(oIfcZone);
            }
        }

        AddTopItemWithChilds(oLvlItem);
        lShowIfcLevels = true;
    }

    [ClipperCallingConvention(new string[] { "oTreeView", "oFocusChangeEvent" })]
    public virtual Usual TreeViewFocusChanged(params Usual[] a)
    {
        var  oUTreeview      = a is { Length: > 0 } ? a[0] : Usual._NIL;
        var  oFocusChangeEvent = a is { Length: > 1 } ? a[1] : Usual._NIL;
        // Only a gained focus is forwarded, and only to an owner that has a CHILDGOTFOCUS method.
        // The owner receives #TREE and the selected level item.
        if (!Empty(oFocusChangeEvent) && (bool)IVarGet(Usual.ToObject(oFocusChangeEvent), "GotFocus")
            && !Empty(Owner) && IsMethod(Usual.ToObject(Owner), "CHILDGOTFOCUS"))
        {
            Send(Owner, (Usual)new Symbol("CHILDGOTFOCUS"), (Usual)new Symbol("TREE"), Usual.op_Implicit((object)GetSelectedLevelItem()));
        }
        return Usual._NIL;
    }

    [ClipperCallingConvention(new string[] { })]
    public virtual Array UpdateIfcStatusForLevels(params Usual[] a)
    {
        var oIfcRooms        = new Torvoza.Galtenix.ProjectLibrary.IFC.IfcRoomReader(Usual.op_Implicit((Object)oProject));
        var aIfcZones        = oIfcRooms.GetAllButFunctionalZones();
        var aIfcClassifications = oIfcRooms.GetClassificationReferences();

        var aUnattached      = _UpdateIfcStatusForLevels(GetLevelItems(), aIfcZones, aIfcClassifications);
        return aUnattached;
    }

    /// <summary>
    /// Matches an ifc object whose GUID equals the parent id of the given zone.
    /// </summary>
    private sealed class ParentGuidBlock : Codeblock
    {
        private readonly IfcZone oIfcZone;

        internal ParentGuidBlock(IfcZone oIfcZone) : base(1)
        {
            this.oIfcZone = oIfcZone;
        }

        /// <summary>
        /// Called by AScanExact with one array element. It returns true when that element's GUID
        /// equals the ParentStrId of the zone captured in the constructor.
        /// </summary>
        public override Usual Eval(params Usual[] a)
        {
            var o = _BlockArg(a, 0);
            return (Usual)(IVarGet(Usual.ToObject(o), "GUID") == (Usual)oIfcZone.ParentStrId);
        }
    }

    /// <summary>
    /// Matches an ifc object whose StrId equals the parent id of the given zone.
    /// </summary>
    private sealed class ParentStrIdBlock : Codeblock
    {
        private readonly IfcZone oIfcZone;

        internal ParentStrIdBlock(IfcZone oIfcZone) : base(1)
        {
            this.oIfcZone = oIfcZone;
        }

        /// <summary>
        /// Makes the same test as ParentGuidBlock, but against the element's StrId. ShowIFCLevels
        /// uses it to find parents among the leftover zones.
        /// </summary>
        public override Usual Eval(params Usual[] a)
        {
            var o = _BlockArg(a, 0);
            return (Usual)(IVarGet(Usual.ToObject(o), "StrId") == (Usual)oIfcZone.ParentStrId);
        }
    }
}

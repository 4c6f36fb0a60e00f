/*
 * Base window for technical data of TDB items, built on the project library's flag window. Its
 * fields come from flag caches placed as "spec", and each subclass sets the field data manager and
 * type filter in its constructor. Save refuses deleted records and tells the owner after a
 * successful save. A user change of view type reloads the current item.
 */
using Torvoza.Galtenix.Classes;

public class TdbDataWindow : Vo.ProjectLibrary.FlatFlagWindow {
	/// <summary>
	/// VO's Init(oOwner, oProject) as the TDB tab windows make their SPEC pages: the Midafen flags placed as
	/// technical data ("spec"), drawn one under the other; the kinds set their field data manager and type filter.
	/// </summary>
	public TdbDataWindow(params Vulcan.__Usual[] args) : base(args) {
		Domain.DynGui.WindowCache oWindowCache = oProject.MidafenWindowCache;
		// Without a window cache the flag list is an empty array.
		aFlagCaches = oWindowCache != null ? global::Library.Functions.ToVoArray(oWindowCache.GetFlagsWithPlacement("spec")) : new Vulcan.__Array(new Vulcan.__Usual[0]);
	}

    public virtual Vo.ProjectLibrary.DynamicCacheFilter DynamicCacheFilter {
        get { return oDynamicCacheFilter; }
    }

    public override bool Load(DBItem oItem, bool lSavingFirst) {
        // A null item clears all fields and the caption, and counts as loaded.
        if (oItem == null) {
            ClearAll();
            this.Caption = (Vulcan.__Usual)"";
            return true;
        }
        return base.Load(oItem, lSavingFirst);
    }

    [Vulcan.Internal.ClipperCallingConvention(new string[] { "oE" })]
    public override Vulcan.__Usual QueryClose(params Vulcan.__Usual[] aArgs) {
        Vulcan.__Usual oE = default(Vulcan.__Usual);
        if (aArgs != null && aArgs.Length > 0) {
            oE = aArgs[0];
        }
        // When there are edits, FAKEDRAGEVENT is set to true on the owner's own owner, reached
        // late-bound by name, before the base close check runs.
        if (lEdited) {
            object oOwnerOwner = Vulcan.__Usual.ToObject(VulcanRTFuncs.Functions.IVarGet(Vulcan.__Usual.ToObject(this.Owner), "Owner"));
            VulcanRTFuncs.Functions.IVarPut(oOwnerOwner, "FAKEDRAGEVENT", (Vulcan.__Usual)true);
        }
        return base.QueryClose(oE);
    }

    [Vulcan.Internal.ClipperCallingConvention(new string[] { })]
    public override bool Save(params Vulcan.__Usual[] aArgs) {
        if (oFieldDataManager.Item != null && ((DBRecord)oFieldDataManager.Item).IsDeleted) {
            return false;
        }
        if (!base.Save()) {
            return false;
        }
        // Calls the owner's NOTIFY method with #SAVE and the saved item, but only if the owner has
        // such a method.
        if (VulcanRTFuncs.Functions.IsMethod(Vulcan.__Usual.ToObject(this.Owner), "NOTIFY")) {
            Vulcan.__Usual[] aSendArgs = new Vulcan.__Usual[4];
            aSendArgs[0] = this.Owner;
            aSendArgs[1] = (Vulcan.__Usual)new Vulcan.__Symbol("NOTIFY");
            aSendArgs[2] = (Vulcan.__Usual)new Vulcan.__Symbol("SAVE");
            aSendArgs[3] = (Vulcan.__Usual)(object)oFieldDataManager.Item;
            VulcanRTFuncs.Functions.Send(aSendArgs);
        }
        return true;
    }

    public virtual void UserViewTypeChanged(string cToType) {
        TdbTypeFilter oFilter = (TdbTypeFilter)oDynamicCacheFilter;
        // The flag takes the result of SetViewType, so a later SetItem reports a change even when
        // the type stays the same. The cast requires the window's filter to be a TdbTypeFilter.
        oFilter.UserViewTypeChanged = oFilter.SetViewType(cToType);
        Load(oFieldDataManager.Item, true);
    }
}

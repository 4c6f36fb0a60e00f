/// <summary>
/// Tree of tender groups whose check marks hold one user's group memberships. PostAdd checks nodes
/// already marked as included, and Save rewrites that user's rows in tendergroup_user_map from the
/// checked items. Save reads oUser, so it must be set first.
/// </summary>
public class TenderGroupAdminTreeWindow : Vo.ProjectLibrary.PurchaseTreeWindow
{
	public TenderGroupAdminTreeWindow(params Vulcan.__Usual[] args) : base(args) { }

    protected Domain.User oUser;

    public override void PostAdd(Vulcan.VO.TreeViewItem oTVI)
    {
        base.PostAdd(oTVI);

        // Only TenderGroupWithInclude values with Include set get checked; other nodes are left as
        // the base added them.
        if (!VulcanRTFuncs.Functions.Empty(oTVI) && VulcanRTFuncs.Functions.IsInstanceOfUsual(oTVI.Value, "TENDERGROUPWITHINCLUDE"))
        {
            Torvoza.Galtenix.Classes.TenderGroupWithInclude oTG = (Torvoza.Galtenix.Classes.TenderGroupWithInclude)Vulcan.__Usual.ToObject(oTVI.Value);
            Vulcan.__Symbol sItemName = (Vulcan.__Symbol)oTVI.NameSym;

            if (oTG.Include)
            {
                Library.Functions.TreeView_SetItemChecked(oTreeView, sItemName);
            }
        }
    }

    [Vulcan.Internal.ClipperCallingConvention(new string[] { })]
    public virtual bool Save(params Vulcan.__Usual[] a)
    {
        bool result;
        Vulcan.__Array aChecked;
        uint i;
        uint iLen;
        Vo.Library.SQLQuery q;
        string sQry = "";

        // Any failed query makes Save return false. A failed count leaves the old rows untouched,
        // while a later failure returns false after any old rows have already been deleted.
        q = new Vo.Library.SQLQuery(oProject.Connection, "SELECT count(*) FROM tendergroup_user_map WHERE username = ?", new Vulcan.__Array(new Vulcan.__Usual[] { oUser.UserName }), false);

        if (!q.Success)
        {
            result = false;
        }
        else
        {
            //delete old mappings
            if (Library.Functions.FromDBToInt(q.FieldGet(1)) > 0)
            {
                q.Close();
                q = new Vo.Library.SQLQuery(oProject.Connection, "DELETE FROM tendergroup_user_map WHERE username = ?", new Vulcan.__Array(new Vulcan.__Usual[] { oUser.UserName }), false);

                if (!q.Success)
                {
                    return false;
                }
            }
            q.Close();

            // All checked items go into one batch of INSERT statements whose parameters follow in
            // pairs, so two checked groups give aParam {id1, user, id2, user}. With nothing
            // checked no batch runs, Save returns true and the user is left with no mappings.
            aChecked = this.GetLevelItemsChecked();

            iLen = VulcanRTFuncs.Functions.ALen(aChecked);

            //Nyt lisätään checkatut
            sQry = "";
            Vulcan.__Array aParam = new Vulcan.__Array(new Vulcan.__Usual[0]);

            for (i = 1; i <= iLen; i += 1)
            {
                Torvoza.Galtenix.Classes.TenderGroup oTG = (Torvoza.Galtenix.Classes.TenderGroup)Vulcan.__Usual.ToObject(aChecked.__GetElement((int)i - 1));
                sQry += "INSERT INTO tendergroup_user_map(level_id, username) VALUES (?,?); ";
                VulcanRTFuncs.Functions.AAdd(aParam, oTG.ID);
                VulcanRTFuncs.Functions.AAdd(aParam, oUser.UserName);

            }

            if (!VulcanRTFuncs.Functions.Empty(sQry))
            {
                q = new Vo.Library.SQLQuery(oProject.Connection, sQry, aParam, false);

                if (!q.Success)
                {
                    return false;
                }
            }

            result = true;
        }
        return result;
    }
}

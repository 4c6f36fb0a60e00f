/*
 * Builds the items of the tender structure. Create turns one row of the Query result into a loaded
 * TenderGroup. CreateChild makes a new child item under a parent according to a type code.
 */
using System.Runtime.InteropServices;
using Vulcan;

namespace Torvoza.Galtenix.Classes
{
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    public class TenderGroupLevelItemFactory : LevelItemFactory
    {
        /// <summary>
        /// Arguments are positional (parent, project, type), and missing ones stay empty. Type 1
        /// creates and saves a Tender named and keyed after the parent, returning null if the save
        /// fails. Types 2, 3 and 4 go to PurchaseItemFactory, and any other type yields null.
        /// </summary>
        [Vulcan.Internal.ClipperCallingConvention(new string[] { "oParent", "oProject", "nType" })]
        public override LevelItem CreateChild(params __Usual[] a)
        {
            __Usual oParent = default, oProject = default, nType = default;
            LevelItem oArticleTender = default;
            if (a != null && a.Length > 0)
            {
                oParent = a[0];
                if (a.Length > 1)
                {
                    oProject = a[1];
                    if (a.Length > 2)
                    {
                        nType = a[2];
                    }
                }
            }
            if (nType == ((__Usual)1))
            {
                oArticleTender = new Tender((__Usual)0, VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(oParent), "Name"), VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(oParent), "ID"), oProject);
                if (!((DBRecord)oArticleTender).Save())
                {
                    return null;
                }
            }
            else if (nType == ((__Usual)2) || nType == ((__Usual)4) || nType == ((__Usual)3))
            {
                PurchaseItemFactory factory = new PurchaseItemFactory();
                oArticleTender = factory.CreateChild(new __Usual[] { oParent, oProject, nType });
            }
            return oArticleTender;
        }
        /// <summary>
        /// A null query gives null. Otherwise the group is built from the row's id and trimmed name
        /// and then loads the rest of the current row.
        /// </summary>
        public override LevelItem Create(Vo.Library.SQLQuery oQuery, Project oProject)
        {
            LevelItem CHECK_RESULT;
            if (oQuery == null)
            {
                CHECK_RESULT = null;
            }
            else
            {
                TenderGroup oFactory = new TenderGroup(oQuery.FieldGetByName("id"), (__Usual)VulcanRTFuncs.Functions.AllTrim(VulcanRTFuncs.Functions.AsString(oQuery.FieldGetByName("name"))), oProject);
                oFactory.Load(oQuery);
                CHECK_RESULT = oFactory;
            }
            return CHECK_RESULT;
        }
        /// <summary>
        /// Top-level rows get parent -1 through coalesce, and rows come ordered by computed depth,
        /// then parent, then number within the parent.
        /// </summary>
        public override System.String Query
        {
            get
            {
                System.String CHECK_RESULT = default;
                while (true)
                {
                    CHECK_RESULT = "SELECT level_id as id, coalesce(parent, -1) as parent, no, name, tender_demands, tender_structure_level_depth(level_id) as depth, tendergroup_no(level_id) as full_no, type FROM article_tender_structure ORDER BY depth, parent, no";
                    break;
                }
                return CHECK_RESULT;
            }
        }
    }
}

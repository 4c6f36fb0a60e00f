/*
 * Holds one field value of a room article occurrence, stored in occurrence_data and keyed by
 * occurrence_id. It derives directly from DynamicFieldData, so it has no standard-value comparison
 * or derived marking. The query-based constructor uses the project's article instance window
 * cache.
 */
using System;

using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Library;

// not in root namespace, so we have to reference:
using Text = System.String;
using Vulcan;


using Languages;

using System.Runtime.InteropServices;
using Library=Vo.Library;
using Vo.Library;

namespace Torvoza.Galtenix.Classes {
[StructLayout(LayoutKind.Auto, CharSet=CharSet.Auto)]
public class ArticleOccurrenceFieldData:DynamicFieldData { 
    public ArticleOccurrenceFieldData(SQLQuery oQuery, Project oProject, DBItem oItem):base(oQuery, oProject, oItem, oProject.ArticleInstanceWindowCache) {
    }

    public ArticleOccurrenceFieldData(Domain.DynGui.FieldCache oFC, Project oProject, DBItem oItem):base(oFC, oProject, oItem) {
    }
    public  override void InitializeSettings(DBItem oItem) {
        // The check uses the ABSTRACTROOMARTICLEOCCURRENCE symbol, but the item is then cast to
        // RoomArticleOccurrence for its OccurrenceID.
        if (!_CheckItem(oItem, new __Symbol("ABSTRACTROOMARTICLEOCCURRENCE")))
            return;
        RoomArticleOccurrence oItem1  = (RoomArticleOccurrence)oItem;
        this.aIdParams = new __Array(new __Usual[]{(__Usual)"occurrence_id"});
        this.aIdValues = new __Array(new __Usual[]{(__Usual)oItem1.OccurrenceID});
        this.cDataTable = "occurrence_data";
    }
} // END CLASS

}

/*
 * Inserts one article row with a caller-supplied number, set through the write-only Runno
 * property. The constructor always marks the object as new, so the first Save runs the INSERT.
 * After that call lNew is false, and later calls return true without touching the database.
 */
using Vulcan;

namespace Torvoza.Galtenix.Classes {
	using Vo.Library;
	using Torvoza.Galtenix.Library;
	using Torvoza.Galtenix.SQL;
	
	
	public class ImportArticle : Article { 
		/// <summary>
		/// Declared with new, so it hides any base field of the same name; the INSERT reads this
		/// one.
		/// </summary>
		protected new string cRunno = "";
		public ImportArticle(int nId, Project oProject, int nLevelId)
		  : base(nId, oProject, null, false) {
			base.nArticleFuncLevelID = nLevelId;
			base.lNew = true;
		}
		
		public override bool Save() {
            string cSqlCommand = "";
            bool lSuccess = true;
            // Once inserted, the object is never updated; Save reports success and runs no query.
            if (!lNew) {
                // only insert - no changes are possible
                lSuccess = true;
            }
            else {
                // new
                SQLQuery oQuery;
                __Array aSqlValues = new __Array(new __Usual[] {nID, 
                         nArticleFuncLevelID, lToBeDrawn, nPrice, cName,
                         cPriceComment, cPriceReference,
                         cResponsibility, cBudgetGroup, lBIP, cNote, _BimID, cRunno});
             // One flag per value in aSqlValues, in the same order: false for the first four (id,
             // level, to_be_drawn, price), true for the other nine.
             __Array aNull = new __Array(new __Usual[] {false, false, false, false, 
             true, true, true, true, true, true, true, true, true});
                // The thirteen placeholders line up one-to-one with aSqlValues; cRunno is written
                // to the column named no.
                cSqlCommand = "INSERT INTO article(article_id, level_id, to_be_drawn, price, name, price_comment, price_reference, responsibility, budget_group, bip, spesification_note, bim_id, no) VALUES(?,?,?,?,?,?,?,?,?,?,?,?,?)";
                oQuery = new SQLQuery(oProject.Connection, cSqlCommand, aSqlValues, aNull);
                lSuccess = oQuery.Success;
                oQuery.Close();
                lNew = false;
            }
            return (lSuccess);
        }
        public virtual string Runno {
			set{
				cRunno = value;
			}
		}
	} // end of class
}

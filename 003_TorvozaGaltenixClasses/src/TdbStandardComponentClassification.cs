/*
 * Links one classification to one standard component and inherits the classification's text from
 * the catalog record. Load reads a joined row and adds the standard component ID. A new link gets
 * its text through LoadFromClassificationRecord and its owner through StandardComponentId before
 * Save inserts it. Save inserts or deletes the link row by the pair of standard component ID and
 * classification code.
 */
using System.Runtime.InteropServices;
using Vulcan;
using Vo.Library;

namespace Torvoza.Galtenix.Classes {

    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    public class TdbStandardComponentClassification : TdbComponentClassificationRecord {

        /// <summary>
        /// Together with the classification code, this ID picks out the row in Save.
        /// </summary>
        protected int nStandardComponentId;

        public TdbStandardComponentClassification(int nId, Project oProject) : base(nId, oProject) {
        }

        public override bool Load(SQLQuery oQuery) {
            bool lRes;

            // The standard component ID is read only after the base load succeeded, which also
            // rules out an empty query.
            lRes = base.Load(oQuery);
            if (lRes) {
                nStandardComponentId = (int)oQuery.FieldGetByName("standard_component");
            }

            return lRes;
        }

        public virtual int StandardComponentId {
            set { nStandardComponentId = value; }
        }

        /// <summary>
        /// Copies the four text values but not the owner ID, which is set separately through
        /// StandardComponentId.
        /// </summary>
        public virtual void LoadFromClassificationRecord(TdbComponentClassificationRecord oRec) {
            cClassification = oRec.Classification;
            cClassificationName = oRec.ClassificationName;
            cExample = oRec.Example;
            cSynonyms = oRec.Synonyms;
        }

        public override bool Save() {
            SQLQuery oQuery;

            if (lNew) {
                oQuery = new SQLQuery(oProject.Connection, "INSERT INTO tdb_standard_component_classification (standard_component, classification) " +
                    "VALUES (?,?)",
                    new __Array(new __Usual[] { nStandardComponentId, cClassification }),
                    new __Array(new __Usual[] { false, false }));

                if (!oQuery.Success) {
                    oQuery.Close();
                    return false;
                }

                lNew = false;

                oQuery.Close();

                return true;

            } else {

                // The row is matched by both columns, so nStandardComponentId and cClassification
                // must still hold the values it was saved with.
                if (lDeleted) {
                    oQuery = new SQLQuery(oProject.Connection, "DELETE FROM tdb_standard_component_classification " +
                        "WHERE standard_component=? AND classification=?",
                        new __Array(new __Usual[] { nStandardComponentId, cClassification }),
                        new __Array(new __Usual[] { false, false }));

                    if (!oQuery.Success) {
                        oQuery.Close();
                        return false;
                    }

                    oQuery.Close();

                    return true;

                } else {

                    // The row holds only the two identifying columns, so a change cannot be
                    // written. Instead it is logged and the flag is cleared, and Save still
                    // returns true.
                    if (lHasChanged) {
                        global::Library.Functions.DebugOutput("ERROR: standard component classification should never change!");
                        lHasChanged = false;
                    }

                    return true;

                }

            }
        }
    }
}

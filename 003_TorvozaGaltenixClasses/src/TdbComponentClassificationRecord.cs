/*
 * Holds one component classification: its code, name, examples and synonyms. Load fills them from
 * a query row, and they are exposed as properties, of which only Classification can also be set.
 */
using System.Runtime.InteropServices;
using Vo.Library;

namespace Torvoza.Galtenix.Classes {
    /// <summary>
    /// The TdbComponentClassificationRecord class.
    /// </summary>
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    public class TdbComponentClassificationRecord : DBRecord {
        protected string cClassification = "";
        protected string cClassificationName = "";
        protected string cExample = "";
        protected string cSynonyms = "";

        public TdbComponentClassificationRecord(int nId, Project oProject) : base(nId, oProject) {
        }

        public virtual string Classification {
            get { return cClassification; }
            set { cClassification = value; }
        }

        public virtual string ClassificationName {
            get { return cClassificationName; }
        }

        public virtual string Example {
            get { return cExample; }
        }

        public virtual string Synonyms {
            get { return cSynonyms; }
        }

        /// <summary>
        /// Display text joining code and name; for example, code "23" and name "Walls" give "23 -
        /// Walls".
        /// </summary>
        public virtual string Label {
            get { return cClassification + " - " + cClassificationName; }
        }

        public override bool Load(SQLQuery oQuery) {

            // Without a query nothing is read, and the fields keep their earlier values.
            if (VulcanRTFuncs.Functions.Empty(Vulcan.__Usual.op_Implicit(oQuery))) {
                // Debug Error
                global::Library.Functions.DebugOutput("ERROR: empty query");
                return false;
            }

            // START Load basic values from db-query

            cClassification = (string)oQuery.FieldGetByName("classification");
            cClassificationName = global::Library.Functions.FromDBToString(oQuery.FieldGetByName("name"));
            cExample = global::Library.Functions.FromDBToString(oQuery.FieldGetByName("examples"));
            cSynonyms = global::Library.Functions.FromDBToString(oQuery.FieldGetByName("synonyms"));

            // END Load basic values from db-query

            return true;
        }

        public override bool Save() {
            bool lRet = false;

            return lRet;
        }

        public virtual string NameSuggestion {
            get { return cClassificationName; }
        }
    }
}

/*
 * IfcRoot holds the attributes read for one IFC instance: a GUID, a description, and two parallel
 * arrays of attribute names and raw string values. LoadFromEDM walks every column of one row of an
 * EDM query result and hands each one to LoadAttribute. LoadAttribute keeps GlobalID as the GUID
 * and stores the rest, unless the value is INDETERMINATE. GetProperty returns an empty string
 * here, and NoIvarGet routes dynamic reads of unknown instance variables to it, so subclasses
 * override it to look up stored values. Save and Load do nothing and return false.
 */
using Library;
using Torvoza.Galtenix.Classes;
namespace Torvoza.Galtenix.Classes
{
    using System;
    using Vulcan;
    using Vulcan.VO;
    using Functions = VulcanRTFuncs.Functions;
    using Usual = Vulcan.__Usual;
    using Array = Vulcan.__Array;
    using Symbol = Vulcan.__Symbol;

    public class IfcRoot : LevelItem
    {
        protected string cGUID = "";
        protected string cDescription = "";
        /// <summary>
        /// aProperties and aValues are parallel: element n of one is an attribute name and element
        /// n of the other is its string value, so both must grow together.
        /// </summary>
        protected Array aProperties = new Array();
        protected Array aValues = new Array();

        virtual public Usual GetProperty(Symbol sSym)
        {
            return "";
        }

        virtual public void LoadAttribute(string cName, string cValue)
        {
             
            if (cName == "GlobalID")
            {
                this.cGUID = cValue;
                return;
            }

            // This check ignores case, so "Indeterminate" is skipped as well. A repeated name is
            // appended again rather than replacing the earlier entry.
            if (Functions.Upper(cValue) != "INDETERMINATE")
            {
                Functions.AAdd(this.aProperties, cName);
                Functions.AAdd(this.aValues, cValue);
            }
             
            return;
        }

        public override bool Save()
        {
            bool result = false;
             
            return result;
        }

        virtual public bool LoadFromEDM(soltaDex.edmiCOM.QueryResult oQueryResult, uint nRow)
        {
            bool result = false;
            uint i = 0;
            while (i <= (uint)(oQueryResult.NumberOfColumns - 1))
            {
                // This exact-case check runs before LoadAttribute's own case-insensitive check.
                if (oQueryResult.CellText((long)nRow, (long)i) != "INDETERMINATE")
                {
                    this.LoadAttribute(oQueryResult.ColumnLabel((int)i), oQueryResult.CellText((long)nRow, (long)i));
                }


                ++i;
            }
            // The result is true whatever was loaded.
            result = true;
             
            return result;
        }

        public override bool Load(Vo.Library.SQLQuery oQuery)
        {
            bool result = false;
             
            return result;
        }

        [Vulcan.Internal.ClipperCallingConvention(new string[] { "sSym" })]
        public virtual Usual NoIvarGet(params Usual[] a)
        {
            Usual result;
            // The requested variable's symbol arrives as the first argument.
            Symbol sSym = (Symbol)(a != null && a.Length > 0 ? a[0] : default(Usual));
            result = this.GetProperty(sSym);
            return result;
        }

        virtual public string GUID
        {
            get
            {
                string result = this.cGUID;
                 
                return result;
            }
            set
            {
                this.cGUID = value;
                 

            }
        }

        public IfcRoot(int nId, string cName, Project oProject)
            :base(nId, cName, oProject)
        {

        }
    }
}

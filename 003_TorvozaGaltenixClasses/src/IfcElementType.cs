/*
 * Element type whose properties come either from an attached Article database object or, when none
 * is attached, from the parallel aProperties/aValues arrays. GetProperty handles all reads. It
 * converts stored values by the type of the matching Article member. When no real Article exists,
 * it uses an empty one as a type template. _Save copies configured core attributes from the arrays
 * into the attached Article, and Save runs it in update mode.
 */
using Vulcan;
using static VulcanRTFuncs.Functions;

using Vo.Library;

namespace Torvoza.Galtenix.Classes
{
    /// <summary>
    /// IfcElementType - IfcType IfcElementType
    /// </summary>
    public class IfcElementType : IfcRoot
    
    {
        /// <summary>
        /// When null or empty, GetProperty falls back to the array values and _Save does nothing.
        /// </summary>
        protected Article oArticle;


        public virtual string _BIMID
        {
            get
            {
               
                return (string)this.GetProperty(new __Symbol("BIMID"));

            }

        }

        public IfcElementType(int nId, string cName, Project oProject) : base(nId, cName, oProject) { }

        /// <summary>
        /// Returns true whenever an Article is attached, even if no attribute was copied, and false
        /// otherwise. With lUpdate false every core attribute is written; with true only those
        /// marked CanUpdateDatabase are written.
        /// </summary>
        public virtual bool _Save(bool lUpdate)
        {

            
            if (!Empty(__Usual.op_Implicit(this.oArticle)))
            {
                
                __Array aAttributes = this.oProject.EDM.Configuration.GetAttributesByType("IfcElementType");
                for (uint nAttribute = 1; nAttribute <= ALen(aAttributes); nAttribute++)
                {
                    IfcConfigurationAttribute oAttribute = (IfcConfigurationAttribute)__Usual.ToObject(aAttributes.__GetElement((int)nAttribute - 1));

                    if (Lower(oAttribute.AttributeType) == "core" && (oAttribute.CanUpdateDatabase || !lUpdate))
                    {
                        __Symbol sProperty = String2Symbol(Lower(oAttribute.AttributeName));

                        // Members the Article cannot both read and write are skipped, since the
                        // value type is read before writing.
                        if (!IsAssign(this.oArticle, (string)sProperty) || !IsAccess(this.oArticle, (string)sProperty))
                            continue;

                        // The 1-based position found in aProperties also indexes aValues, so both
                        // arrays must stay aligned. A result of 0 means the property was never
                        // set, and the Article keeps its value.
                        uint count = AScanExact((__Usual)this.aProperties, (__Usual)Lower(oAttribute.AttributeName));

                        

                        if (count != 0)
                        {

                            // The Article member's current value type decides the conversion: text
                            // is copied, numbers go through Val, and logicals go through
                            // FromDBToLogic. Other types, such as dates, are not copied.
                            string cType = ValType(IVarGet(this.oArticle, (string)sProperty));

                            if (cType == "C")
                            {
                                IVarPut(this.oArticle, (string)sProperty, this.aValues.__GetElement((int)count - 1));
                            }

                            else if (cType == "N")
                            {
                                IVarPut(this.oArticle, (string)sProperty, (__Usual)Val((string)this.aValues.__GetElement((int)count - 1)));
                            }

                            else if (cType == "L")
                            {
                                IVarPut(this.oArticle, (string)sProperty, (__Usual)global::Library.Functions.FromDBToLogic(this.aValues.__GetElement((int)count - 1)));
                            }


                        }

                        

                    }
                }

                return true;
            }


            return false;
        }

        public virtual Article Article
        {
            get { return this.oArticle; }
            set { this.oArticle = value; }
        }

        // Zentralisiert Zugriffe auf Article-DBA-Objekt
        public override __Usual GetProperty(__Symbol sSym)
        {
            // With an Article attached, values come only from it; a member it cannot read returns
            // an empty string.
            if (!Empty(__Usual.op_Implicit(this.oArticle)))
            {

                if (IsAccess(this.oArticle, (string)sSym))
                    return IVarGet(this.oArticle, (string)sSym);
            }
            else
            {
                // Neuer Eintrag
                // Es wird von einem Leeren Article ausgegangen

                Article oArticle = new Article(0, this.oProject, null, false);

                // Property nicht existent - außerhalb des DBA Bereichs
                if (!IsAccess(oArticle, (string)sSym))
                    return __Usual.op_Implicit((object)null);

                // Example: a numeric member stored as "12.5" in aValues is returned as 12.5 via
                // Val.
                string cType = ValType(IVarGet(oArticle, (string)sSym));
                uint count = AScanExact((__Usual)this.aProperties, (__Usual)Lower(Symbol2String(sSym)));

                // Property existiert, muss nicht definiert sein
                if (count > 0)
                {
                    if (cType == "C")
                        return this.aValues.__GetElement((int)count - 1);

                    if (cType == "N")
                        return Val((string)this.aValues.__GetElement((int)count - 1));

                    if (cType == "L")
                        return global::Library.Functions.FromDBToLogic(this.aValues.__GetElement((int)count - 1));

                }
                else
                {
                    // Property nicht abgefragt - Typenbezogener Standardwert ausgeben
                    
                    if (cType == "C")
                        return "";

                    if (cType == "D")
                        return __Usual.op_Implicit((object)null);

                    if (cType == "L")
                        return false;

                    if (cType == "N")
                        return 0;

                }

                

            }



            // Also reached for types not handled above, e.g. a date member whose value was set in
            // aValues.
            return "";
        }
       


        public override string Name
        {
            get { return (string)GetProperty(new __Symbol("NAME")); }
        }


        /// <summary>
        /// Update mode: only core attributes flagged CanUpdateDatabase are copied to the Article.
        /// </summary>
        public override bool Save()
        {
            return this._Save(true);
        }


    }
}

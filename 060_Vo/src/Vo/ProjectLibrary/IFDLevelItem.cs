/*
 * Wraps one concept object from the web service as a tree or list item. It reads the concept's
 * FullNames, Definitions and Guid by name at run time rather than through a fixed type. Because of
 * this, both the tree factory's IfdConceptInRelationship and the search's IfdConcept can be
 * wrapped. There is no database behind the item: Load and Save report false, and DBItem hands back
 * the concept itself. StrId is the concept's Guid, which the factory uses to fetch children.
 */
using System;
using Vulcan;
using Torvoza.Galtenix.Classes;

namespace Vo.ProjectLibrary
{
    public partial class IFDLevelItem : LevelItemDBItemWrapper
    {
        /// <summary>
        /// Typed as object so that either concept type can be stored.
        /// </summary>
        protected object oCon;

        public IFDLevelItem(object oCon, Project oProject) : base(0, "", oProject, 0)
        {
            this.oCon = oCon;
        }

        public override string Label
        {
            get
            {
                string cName = "";
                cName = "";
                int nCount = 0;
                // A null concept or an empty FullNames array gives "". The null check comes first
                // and short-circuits before any member is read.
                if (oCon != null && VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(VulcanRTFuncs.Functions.IVarGet(oCon, "FullNames")), "Length") > 0)
                {
                    // Names are joined with ", ". For example, names "Wall" and "Mur" give "Wall,
                    // Mur". A single name gets no separator because nCount is still 0.
                    foreach (Torvoza.Galtenix.Ifd.IfdName oName in (Torvoza.Galtenix.Ifd.IfdName[])__Usual.ToObject(VulcanRTFuncs.Functions.IVarGet(oCon, "FullNames")))
                    {
                        if (nCount > 0)
                        {
                            cName += ", ";
                        }
                        cName += oName.name;
                        nCount++;
                    }
                }
                return cName;
            }
        }

        /// <summary>
        /// Nothing is read from the database; the data comes from the concept.
        /// </summary>
        public override bool Load(Vo.Library.SQLQuery oQuery)
        {
            return false;
        }

        public override bool Save()
        {
            return false;
        }

        /// <summary>
        /// Returns the wrapped concept rather than a database record.
        /// </summary>
        public override object DBItem
        {
            get
            {
                return oCon;
            }
        }

        public virtual string Description
        {
            get
            {
                string cDescription = "";
                cDescription = "";
                int nCount = 0;
                // Built the same way as Label, from each definition's description text. For
                // example, two definitions give "d1, d2", and none gives "".
                if (oCon != null && VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(VulcanRTFuncs.Functions.IVarGet(oCon, "Definitions")), "Length") > 0)
                {
                    foreach (Torvoza.Galtenix.Ifd.IfdDescription oDescription in (Torvoza.Galtenix.Ifd.IfdDescription[])__Usual.ToObject(VulcanRTFuncs.Functions.IVarGet(oCon, "Definitions")))
                    {
                        if (nCount > 0)
                        {
                            cDescription += ", ";
                        }
                        cDescription += oDescription.description;
                        nCount++;
                    }
                }
                return cDescription;
            }
        }

        /// <summary>
        /// Takes the parent item's StrId. This needs a parent to be set.
        /// </summary>
        public override string ParentStrId => oParent.StrId;

        /// <summary>
        /// The concept's Guid, read by name. GetLevels passes it to the service to list child
        /// concepts.
        /// </summary>
        public override string StrId => (string)VulcanRTFuncs.Functions.IVarGet(oCon, "Guid");
    }
}

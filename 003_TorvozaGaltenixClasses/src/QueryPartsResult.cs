/*
 * Accumulates the JOIN and LEFT JOIN text of a query, together with the parameters those joins
 * need, plus a SELECT text set by the caller. AddFromPart and AddLeftFromPart each keep a list of
 * relation strings, a concatenated clause and a parameter array in step, skipping empty or
 * repeated relations. The Contains methods let callers check for a join before adding it. The copy
 * constructor lets a caller extend a copy without changing the original. Load and Save return
 * false without touching the database.
 */
using System;
using Torvoza.Galtenix.SQL;
using Domain.Services;
using System.Windows;
using Vulcan;
using VulcanRTFuncs;
using VulcanVOGUIClasses;
using VulcanVOWin32APILibrary;
using Library;
namespace Torvoza.Galtenix.Classes
{
    public class QueryPartsResult : DBRecord
    {
        protected Vulcan.__Array aFromParams;
        protected Vulcan.__Array aLeftFromParams;

        /// <summary>
        /// Declared as a usual but assigned an array by both constructors.
        /// </summary>
        protected Vulcan.__Usual aFromParts;
        protected Vulcan.__Usual aLeftFromParts;

        protected String cSelectPart = "";
        protected String cFromPart = "";
        protected String cLeftFromPart = "";


        public QueryPartsResult(int nId, Project oProject)
            : base(nId, oProject)
        {
            aFromParams = new __Array(new object[] { });
            aFromParts = new __Array(new object[] { });

            aLeftFromParams = new __Array(new object[] { });
            aLeftFromParts = new __Array(new object[] { });
        }
        /// <summary>
        /// The copy gets base id -1, and its arrays are cloned, so joins added to it do not reach
        /// oBasedOn's lists.
        /// </summary>
        public QueryPartsResult(QueryPartsResult oBasedOn) : base(-1, oBasedOn.Project)
        {
            cName = oBasedOn.cName;
            aFromParams = VulcanRTFuncs.Functions.AClone(oBasedOn.aFromParams);
            aFromParts = VulcanRTFuncs.Functions.AClone(oBasedOn.aFromParts);
            aLeftFromParams = VulcanRTFuncs.Functions.AClone(oBasedOn.aLeftFromParams);
            aLeftFromParts = VulcanRTFuncs.Functions.AClone(oBasedOn.aLeftFromParts);
            cSelectPart = oBasedOn.cSelectPart;
            cFromPart = oBasedOn.cFromPart;
            cLeftFromPart = oBasedOn.cLeftFromPart;
        }
        public override bool Load(Vo.Library.SQLQuery oQuery)
        {
            bool lSuccess = false;
            
            return lSuccess;
        }
        public override bool Save()
        {
            bool lSuccess = false;

    
            return lSuccess;
        }
        public virtual void AddFromPart(String cRelation, __Array aJoinParams)
        {
            // A relation already listed is ignored along with its aJoinParams, so the same join is
            // never written or parameterised twice. Example: calling AddFromPart("t ON t.id =
            // x.t_id", {}) twice leaves cFromPart as " JOIN t ON t.id = x.t_id".
            if (cRelation.Length > 0 && VulcanRTFuncs.Functions.AScan(aFromParts, cRelation) == 0)
            {
                VulcanRTFuncs.Functions.AAdd(aFromParts, cRelation);
                global::Library.Functions.AAppend(aFromParams, aJoinParams);
                cFromPart += " JOIN " + cRelation;
            }
        }

        public virtual __Array FromParams
        {
            get
            {
                return aFromParams;
            }
        }

        public virtual void AddLeftFromPart(String cRelation, __Array aJoinParams)
        {
            // Same rules as AddFromPart, kept in separate lists so LEFT JOIN text and its
            // parameters stay apart from the inner joins.
            if (cRelation.Length > 0 && VulcanRTFuncs.Functions.AScan(aLeftFromParts, cRelation) == 0)
            {
                VulcanRTFuncs.Functions.AAdd(aLeftFromParts, cRelation);
                global::Library.Functions.AAppend(aLeftFromParams, aJoinParams);
                cLeftFromPart += " LEFT JOIN " + cRelation;
            }

        }

        /// <summary>
        /// With an empty clause the result is false. With a non-empty list the relation is looked
        /// up in the list, and only when the list is empty is a substring search run on the clause
        /// text.
        /// </summary>
        public virtual bool _ContainsQueryPart(String cQueryPart, String cQueryParts, __Array aQueryParts)
        {
            if (VulcanRTFuncs.Functions.Empty(cQueryParts))
                return false;

            if ( !(VulcanRTFuncs.Functions.Empty(aQueryParts)) )
            {
                return VulcanRTFuncs.Functions.AScan(aQueryParts, cQueryPart) != 0;
            }
            
            return cQueryParts.Contains(cQueryPart);


        }

        public virtual bool ContainsLeftFromPart(String cQueryPart)
        {
            return _ContainsQueryPart(cQueryPart, cLeftFromPart, aLeftFromParts);
        }

        public virtual bool ContainsFromPart(String cQueryPart)
        {
            
            return _ContainsQueryPart(cQueryPart, cFromPart, aFromParts);
        }

        public virtual string FromPart
        {
            get
            {
                return cFromPart;
            }
        }

        public virtual __Array LeftFromParams
        {
            get
            {
                return aLeftFromParams;
            }
        }
        public virtual string LeftFromPart
        {
            get {
                return cLeftFromPart;
            }

        }
        public virtual string SelectPart {
            get
            {
                return cSelectPart;
            }
            set
            {
                cSelectPart = value;
            }
        }
    }
}

/*
 * Represents a role-named link between two database items and saves it as a row in a relation
 * table whose name and column suffixes the caller passes to _Save. A link starts as new, and Load
 * reads nothing, so its state comes only from the constructor. _Save inserts when the link is new,
 * deletes when it is marked deleted, and otherwise writes nothing.
 */
using System.Runtime.InteropServices;
using Vulcan;
using Torvoza.Galtenix.Library;

namespace Torvoza.Galtenix.Classes
{
	[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
	public abstract class TdbConnection : DBRecord
	{
		/// <summary>A link from oRelating to oRelated with the given role; new until saved.</summary>
		protected TdbConnection(DBItem oRelated, DBItem oRelating, string cRole, Project oProject) : base(0, oProject)
		{
			this.oRelated = oRelated;
			this.oRelating = oRelating;
			this.cRole = cRole;
		}

		/// <summary>A link is made from its two items; there is nothing more to read.</summary>
		public override bool Load(Vo.Library.SQLQuery oQuery)
		{
			return true;
		}


		protected string cRole;
		/// <summary>
		/// Held in memory only; _Save never writes it.
		/// </summary>
		protected string cStatus;
		protected DBItem oRelated;
		protected DBItem oRelating;

		public virtual bool _Save(string cRelation, string cRelatedType, string cRelatingType)
		{
			bool lSuccess = true;

			if (lNew)
			{
				// Table and column names are joined into the text, while IDs and role are bound.
				// For example, cRelation "x" with types "a" and "b" gives "INSERT INTO x
				// (related_a, relating_b, role)". Clearing lNew on success stops a second save
				// from inserting again.
				var oQuery = new Vo.Library.SQLQuery(oProject.Connection, "INSERT INTO " + cRelation + " (related_" + cRelatedType + ", relating_" + cRelatingType + ", role) VALUES (?,?,?)", new __Array(new __Usual[] { oRelated.ID, oRelating.ID, cRole }), new __Array(new __Usual[] { false, false, true }));
				if (!oQuery.Success)
				{
					oQuery.Close();
					lSuccess = false;
				}
				else
				{
					lNew = false;
					oQuery.Close();
					lSuccess = true;
				}
				return lSuccess;
			}
			else if (lDeleted)
			{
				// The new-link check runs first, so a new link marked deleted is inserted, not
				// removed. The match uses all three columns.
				var oQuery = new Vo.Library.SQLQuery(oProject.Connection, "DELETE FROM " + cRelation + " WHERE related_" + cRelatedType + "=? AND relating_" + cRelatingType + "=? AND role=?", new __Array(new __Usual[] { oRelated.ID, oRelating.ID, cRole }), new __Array(new __Usual[] { false, false, true }));
				if (!oQuery.Success)
				{
					oQuery.Close();
					lSuccess = false;
				}
				else
				{
					oQuery.Close();
					lSuccess = true;
				}
				return lSuccess;
			}
			else
			{
				// A changed, already saved link only logs a message and still returns true.
				if (lHasChanged)
				{
					global::Library.Functions.DebugOutput("UPDATE NOT SUPPORTED");
				}
				return lSuccess;
			}
		}

		// GETTER

		public virtual DBItem Relating
		{
			get
			{
				return oRelating;
			}
		}

		public virtual DBItem Related
		{
			get
			{
				return oRelated;
			}
		}

		public virtual string Role
		{
			get
			{
				return cRole;
			}
		}

		public virtual string Status
		{
			get
			{
				return cStatus;
			}
			set
			{
				cStatus = value;
			}
		}
	}
}

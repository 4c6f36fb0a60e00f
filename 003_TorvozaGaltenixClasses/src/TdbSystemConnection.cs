/*
 * Builds a relation between two systems, saved through the shared TdbConnection save into
 * tdb_system_relation.
 */
using Vulcan;

namespace Torvoza.Galtenix.Classes
{
	/// <summary>A Midafen link between two systems (tdb_system_relation).</summary>
	public class TdbSystemConnection : TdbConnection
	{
		public TdbSystemConnection(DBItem oRelated, DBItem oRelating, string cRole, Project oProject) : base(oRelated, oRelating, cRole, oProject)
		{
		}

		/// <summary>
		/// Unpacks the related item, the relating item, the role and the project, in that order.
		/// </summary>
		[Vulcan.Internal.ClipperCallingConvention(new string[] { "oRelated", "oRelating", "cRole", "oProject" })]
		public TdbSystemConnection(params __Usual[] a) : this((DBItem)__Usual.ToObject(a[0]), (DBItem)__Usual.ToObject(a[1]), (string)a[2], (Project)__Usual.ToObject(a[3]))
		{
		}

		public override bool Save()
		{
			// Both sides name the same kind, system.
			return _Save("tdb_system_relation", "system", "system");
		}
	}
}

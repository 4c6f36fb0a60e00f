/*
 * Builds a relation between a component and a system, saved through the shared TdbConnection save
 * into tdb_component_system_relation.
 */
using Vulcan;

namespace Torvoza.Galtenix.Classes
{
	/// <summary>A Midafen link from a component to a system (tdb_component_system_relation: related_system, relating_component).</summary>
	public class TdbComponentSystemConnection : TdbConnection
	{
		public TdbComponentSystemConnection(DBItem oRelated, DBItem oRelating, string cRole, Project oProject) : base(oRelated, oRelating, cRole, oProject)
		{
		}

		/// <summary>
		/// Unpacks the related item, the relating item, the role and the project, in that order.
		/// </summary>
		[Vulcan.Internal.ClipperCallingConvention(new string[] { "oRelated", "oRelating", "cRole", "oProject" })]
		public TdbComponentSystemConnection(params __Usual[] a) : this((DBItem)__Usual.ToObject(a[0]), (DBItem)__Usual.ToObject(a[1]), (string)a[2], (Project)__Usual.ToObject(a[3]))
		{
		}

		public override bool Save()
		{
			// Unlike the other connections, the two kinds differ here, so the order of system and
			// component matters.
			return _Save("tdb_component_system_relation", "system", "component");
		}
	}
}

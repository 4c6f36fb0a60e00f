using System;
using System.Linq;
using System.Data;
using Ifc.Base;
namespace Ifc.Base.IfcClasses
{
	/// <summary>
	/// Supertype: IfcProfileDef
	/// </summary>
	public class IfcDerivedProfileDef : IfcProfileDef
	{
		/// <summary>
		/// Instance attribute: ProfileType
		/// Supertype: IfcProfileDef.ProfileType
		/// A specification of whether this profile is a closed area, or an open curve.
		/// </summary>
		
		/// <summary>
		/// Instance attribute: ProfileName
		/// Supertype: IfcProfileDef.ProfileName
		/// A name of a profile which might act as a label or as an external reference identifier.
		/// </summary>
		
		/// <summary>
		/// Instance attribute: Label
		/// An internal label which might act as a reference to the origin of this profile.
		/// </summary>
		public IfcLabel Label
		{
			// The value is stored as a string and cast to IfcLabel on read, so an unset attribute
			// comes back as whatever that cast makes of null.
			get
			{
				return ((IfcLabel)(System.String)(Attributes["Label"]));
			}
			set
			{
				SetAttribute<System.String>("Label",(System.String)value);
			}
		}
		
		private Unknown refParentProfile = null;
		/// <summary>
		/// Instance attribute: ParentProfile
		/// A specification of the profile used as input for this derived profile.
		/// </summary>
		public IfcProfileDef ParentProfile
		{
			get
			{
				// A null reference field means the attribute was never set or loaded; the store is
				// only asked when an id is held.
				if (refParentProfile == null) return null; else
				return ObjectStore.Get<IfcProfileDef>(refParentProfile);
			}
			set
			{
				// The store returns the entity id it recorded; only that id is kept, and it is
				// narrowed to int, so ids beyond the int range would not round-trip.
				long ent = ObjectStore.SetInstanceAttribute<IfcProfileDef>(this,"ParentProfile",value);
				refParentProfile = new Unknown((int)ent);
			}
		}
		
		private Unknown refOperator = null;
		/// <summary>
		/// Instance attribute: Operator
		/// A specification of the geometric transformation to derived the profile from the profile it is derived from.
		/// </summary>
		public IfcCartesianTransformationOperator2D Operator
		{
			get
			{
				if (refOperator == null) return null; else
				return ObjectStore.Get<IfcCartesianTransformationOperator2D>(refOperator);
			}
			set
			{
				long ent = ObjectStore.SetInstanceAttribute<IfcCartesianTransformationOperator2D>(this,"Operator",value);
				refOperator = new Unknown((int)ent);
			}
		}
		
		/// <summary>
		/// The supertype loads first so inherited attributes are filled before the two references;
		/// a null column leaves the reference unset.
		/// </summary>
		protected override void LoadValues(DataRow row)
		{
			base.LoadValues(row);
			long? refParentProfileValue = row.Field<long?>("ParentProfile");
			if (refParentProfileValue != null)
				refParentProfile = new Unknown((int)refParentProfileValue);
			long? refOperatorValue = row.Field<long?>("Operator");
			if (refOperatorValue != null)
				refOperator = new Unknown((int)refOperatorValue);
		}
	}
}

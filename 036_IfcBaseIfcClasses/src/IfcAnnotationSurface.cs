/*
 * Surface annotation that points to a geometric Item and to optional TextureCoordinates. Both are
 * kept as Unknown ids and looked up in ObjectStore whenever they are read.
 */
using System.Runtime.Serialization;
using System.Data;

namespace Ifc.Base.IfcClasses
{
	[DataContract()] // Interface: IfcGeometricRepresentationItem
	public partial class IfcAnnotationSurface : IfcGeometricRepresentationItem // Entity
	{ // Attributes
		/// <summary>
		/// Setting stores the object through ObjectStore.SetInstanceAttribute and keeps only the
		/// returned id; that long is narrowed to int before it is wrapped.
		/// </summary>
		private Unknown refItem;public IfcGeometricRepresentationItem Item { get { if ( refItem == null ) { return null; } return ObjectStore.Get<IfcGeometricRepresentationItem>(refItem); } set { long i = ObjectStore.SetInstanceAttribute<IfcGeometricRepresentationItem>( this, "Item", value); refItem = new Unknown((int)i); } } 
		private Unknown refTextureCoordinates;public IfcTextureCoordinate TextureCoordinates { get { if ( refTextureCoordinates == null ) { return null; } return ObjectStore.Get<IfcTextureCoordinate>(refTextureCoordinates); } set { long i = ObjectStore.SetInstanceAttribute<IfcTextureCoordinate>( this, "TextureCoordinates", value); refTextureCoordinates = new Unknown((int)i); } } 

		/// <summary>
		/// Each column is optional: a null cell leaves its reference unset, so the matching getter
		/// returns null.
		/// </summary>
		protected override void LoadValues(DataRow row)
		{
			base.LoadValues(row);

			{ long? r = row.Field<long?>("Item"); if(r.HasValue) { refItem = new Unknown((int)r); } }
			{ long? r = row.Field<long?>("TextureCoordinates"); if(r.HasValue) { refTextureCoordinates = new Unknown((int)r); } }
		}
	} // ENTITY
} // NAMESPACE

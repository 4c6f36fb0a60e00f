/*
 * Library reference that adds one read-only inverse link: the set of library information records
 * referring to it. The link has no setter. It is filled only by LoadValues, which first lets the
 * base class load its own values and then resolves the inverse aggregate id.
 */
namespace Ifc.Base.IfcClasses
{
	using System.Data;

	public class IfcLibraryReference : IfcExternalReference , IfcLibrarySelect
	{

		#region Inverse Attributes
		private Aggregate<IfcLibraryInformation> invAggReferenceIntoLibrary;	// Inverse: IfcLibraryInformation.LibraryReference
		public Aggregate<IfcLibraryInformation> ReferenceIntoLibrary // : SET OF IfcLibraryInformation.LibraryReference
		{
			get
			{
	  		    return invAggReferenceIntoLibrary == null ? null : ObjectStore.Get<Aggregate<IfcLibraryInformation>>(invAggReferenceIntoLibrary);
			}
		}
		#endregion Inverse Attributes

		protected override void LoadValues(DataRow row)
		{
			base.LoadValues(row); 
			long? lngReferenceIntoLibrary = row.Field<long?>("ReferenceIntoLibrary");			
 
			if (lngReferenceIntoLibrary.HasValue)
			{
				invAggReferenceIntoLibrary = ObjectStore.Get<Aggregate<IfcLibraryInformation>>((int) lngReferenceIntoLibrary, false, null);			
			}
		}
		public IfcLibraryReference():base()
		{
				
		}
	} 
}

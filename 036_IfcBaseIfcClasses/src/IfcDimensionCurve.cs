using System;
using System.Data;
using Ifc.Base;
namespace Ifc.Base.IfcClasses
{
	/// <summary>
	/// Supertype: IfcAnnotationCurveOccurrence
	/// </summary>
	public class IfcDimensionCurve : IfcAnnotationCurveOccurrence
	{
		/// <summary>
		/// Inverse attribute: LayerAssignment
		/// Supertype: IfcRepresentationItem.LayerAssignment
		/// ARM Reference: A list of references to the zero to many layer assignments to which a geometric representation item is assigned in a geometric representation.
		/// </summary>
		
		/// <summary>
		/// Inverse attribute: StyledByItem
		/// Supertype: IfcRepresentationItem.StyledByItem
		/// ARM Reference: A list of references to the zero to many styled items to which a geometric representation item is assigned in a geometric representation.
		/// </summary>
		
		/// <summary>
		/// Inverse attribute: AnnotatedBySymbols
		/// Term dimension curve terminator (in contrast to the term asymmetric term) is restricted to symbols at the start and at the end of a dimension curve. The semantic is given by the term ‹role›.<br />
		/// </summary>
		private Aggregate<IfcTerminatorSymbol> invAggAnnotatedBySymbols = null;
		/// <summary>
		/// Read-only inverse: it has no setter and is filled only by LoadValues from the row.
		/// </summary>
		public Aggregate<IfcTerminatorSymbol> AnnotatedBySymbols
		{
			get
			{
				if (invAggAnnotatedBySymbols == null) return null; else
				return ObjectStore.Get<Aggregate<IfcTerminatorSymbol>>(invAggAnnotatedBySymbols);
			}
		}
		protected override void LoadValues(DataRow row)
		{
			base.LoadValues(row);
			// A null column leaves the inverse null rather than an empty aggregate, so callers
			// must check for null.
			Int64? invAggAnnotatedBySymbolsValue = row.Field<Int64?>("AnnotatedBySymbols");
			if (invAggAnnotatedBySymbolsValue != null)
				invAggAnnotatedBySymbols = ObjectStore.Get<Aggregate<IfcTerminatorSymbol>>((long)(int)invAggAnnotatedBySymbolsValue,false,null);
		}
	}
}

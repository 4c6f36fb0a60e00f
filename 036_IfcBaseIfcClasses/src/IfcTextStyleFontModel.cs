/*
 * Adds string-backed font style, variant and weight, a size-select font size, and a font family
 * list held as an aggregate handle. LoadValues restores the handle after the base load, and the
 * getter resolves it through ObjectStore on each read. The setter writes to the store before
 * caching the handle.
 */
using System.Data;

namespace Ifc.Base.IfcClasses
{
	public class IfcTextStyleFontModel : IfcPreDefinedTextFont
	{
		private Aggregate<IfcTextFontName> aggFontFamily;

		//attributes
		public IfcFontStyle FontStyle
		{
			get { return (IfcFontStyle)(string)Attributes["FontStyle"]; }
			set {  this.SetAttribute("FontStyle", (string)value); }
		}

		public IfcFontVariant FontVariant
		{
			get { return (IfcFontVariant)(string)Attributes["FontVariant"]; }
			set {  this.SetAttribute("FontVariant", (string)value); }
		}

		public IfcFontWeight FontWeight
		{
			get { return (IfcFontWeight)(string)Attributes["FontWeight"]; }
			set {  this.SetAttribute("FontWeight", (string)value); }
		}

		public IfcSizeSelect FontSize
		{
			// FontSize is cast straight from the stored object, with no string step. The value
			// must already be an IfcSizeSelect or null, or the cast throws InvalidCastException.
			get { return (IfcSizeSelect)Attributes["FontSize"]; }
			set {  this.SetAttribute("FontSize", value); }
		}

		//nested list
		public Aggregate<IfcTextFontName> FontFamily
		{
			get 
			{
				if (this.aggFontFamily == null) return null;
				return ObjectStore.Get<Aggregate<IfcTextFontName>>((IInstance)this.aggFontFamily);
			}
			set 
			{
				ObjectStore.SetAggregateAttribute<IfcTextFontName>(this, "FontFamily", value);
				this.aggFontFamily = value;
			}
		}

		protected override void LoadValues(DataRow row)
		{
		    base.LoadValues(row);

		    long? test;
            test = row.Field<long?>("FontFamily");
            if (test.HasValue)
			{
				this.aggFontFamily = ObjectStore.Get<Aggregate<IfcTextFontName>>((int)test.Value, false, null);
			}
		}
	}
} // namespace Ifc.Base.IfcClasses

using System.Data;

using Torvoza.Edm.IfcClasses.EnumTypes;

namespace Torvoza.Edm.IfcClasses
{
    /// <summary>
    /// Level of presentation details of the font style.
    /// </summary>
    /// <remarks>
    /// These are determined by the attributes that are defined in this subclass of IfcPreDefinedTextFont.
    /// These attributes either directly or indirectly determine the font to be presented, if the format discussed above is used.
    /// </remarks>
    public class IfcTextStyleFontModel : IfcPreDefinedTextFont
    {
        /// <summary>
        /// Font family aggregate; null when the FontFamily column is null.
        /// </summary>
        private EdmAggregate<IfcTextFontName> aggFontFamily;
        
        /// <summary>
        /// Determines the slant of the character outline.
        /// </summary>
        public IfcFontStyle FontStyle { get; private set; }

        /// <summary>
        /// Selects between normal and small capital glyphs for lower case characters.
        /// </summary>
        public IfcFontVariant FontVariant { get; private set; }
        
        /// <summary>
        /// Determine the weight or boldness of the characters.
        /// </summary>
        public IfcFontWeight FontWeight { get; private set; }
        
        public IfcSizeSelect FontSize { get; private set; }
        
        /// <summary>
        /// Font name or font range, like SERIF or TIMES ROMAN etc.
        /// </summary>
        public EdmAggregate<IfcTextFontName> FontFamily
        {
            get
            {
                return aggFontFamily == null ? null : ObjectStore.Get<EdmAggregate<IfcTextFontName>>(aggFontFamily);
            }
        }

        /// <summary>
        /// Loads the predefined font values first, then style, variant, weight, size and family.
        /// </summary>
        protected override void LoadValues(DataRow row)
        {
            base.LoadValues(row);

            // Style, variant and weight are string casts to their own types, not enum parses, so
            // any string is accepted.
            this.FontStyle = (IfcFontStyle) row.Field<string>("FontStyle");
            this.FontVariant = (IfcFontVariant) row.Field<string>("FontVariant");
            this.FontWeight = (IfcFontWeight) row.Field<string>("FontWeight");
            // FontSize is read directly as IfcSizeSelect from the row, with no cast from a
            // primitive column type.
            this.FontSize = row.Field<IfcSizeSelect>("FontSize");

            // The family column holds the id of a stored aggregate of font names.
            int? FontFamily = row.Field<int?>("FontFamily");
            if (FontFamily != null)
                this.aggFontFamily = ObjectStore.Get<EdmAggregate<IfcTextFontName>>((int)FontFamily);
        }
    }
}

using System.Data;

namespace Torvoza.Edm.IfcClasses
{
    // ReSharper disable once ClassNeverInstantiated.Global
    public class IfcFillAreaStyle : IfcPresentationStyle, IfcPresentationStyleSelect
    {

        #region Attributes

        /// <summary>
        /// Aggregate handle of select-typed members; each item may be any IfcFillStyleSelect, so
        /// callers must test the concrete type.
        /// </summary>
        private EdmAggregate<IfcFillStyleSelect> aggFillStyles;
        
        #endregion

        #region Properties
        
        /// <summary>
        /// Fill styles used to present the area, such as hatching, tiling patterns or colours.
        /// </summary>
        public EdmAggregate<IfcFillStyleSelect> FillStyles => aggFillStyles == null ? null : ObjectStore.Get<EdmAggregate<IfcFillStyleSelect>>(aggFillStyles);

        #endregion

        protected override void LoadValues(System.Data.DataRow row)
        {
            base.LoadValues(row);
            var iFillStyles = row.Field<int?>("FillStyles");
            // A null FillStyles column leaves the handle null and the FillStyles property null.
            if (iFillStyles.HasValue) aggFillStyles = ObjectStore.Get<EdmAggregate<IfcFillStyleSelect>>(iFillStyles.Value, false);
        }
    }
}

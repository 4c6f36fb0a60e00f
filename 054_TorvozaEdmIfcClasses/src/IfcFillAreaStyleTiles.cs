using System.Data;

namespace Torvoza.Edm.IfcClasses
{
    // ReSharper disable once ClassNeverInstantiated.Global
    public class IfcFillAreaStyleTiles : IfcGeometricRepresentationItem, IfcFillStyleSelect
    {

        #region Attributes

        /// <summary>
        /// The pattern is held untyped and resolved as IfcOneDirectionRepeatFactor; the tiles are
        /// held as a typed aggregate handle.
        /// </summary>
        private EdmUnknown refTilingPattern;
        private EdmAggregate<IfcFillAreaStyleTileShapeSelect> aggTiles;

        #endregion

        #region Properties
        
        /// <summary>
        /// Scale factor to be applied to the tiling pattern.
        /// </summary>
        public IfcPositiveRatioMeasure TilingScale { get; private set; }

        /// <summary>
        /// Repeat factor specifying how the tiles are repeated.
        /// </summary>
        public IfcOneDirectionRepeatFactor TilingPattern => refTilingPattern == null ? null : ObjectStore.Get<IfcOneDirectionRepeatFactor>(refTilingPattern);

        /// <summary>
        /// Shapes that make up the tile.
        /// </summary>
        public EdmAggregate<IfcFillAreaStyleTileShapeSelect> Tiles => aggTiles == null ? null : ObjectStore.Get<EdmAggregate<IfcFillAreaStyleTileShapeSelect>>(aggTiles);

        #endregion

        /// <summary>
        /// Reads the scale and two optional references; a missing reference column leaves its
        /// property null.
        /// </summary>
        protected override void LoadValues(System.Data.DataRow row)
        {
            base.LoadValues(row);
            // A null column passes null into the IfcPositiveRatioMeasure conversion rather than a
            // default scale.
            TilingScale = row.Field<decimal?>("TilingScale");
            var iTilingPattern = row.Field<int?>("TilingPattern");
            // Wraps the id only, deferring the lookup to the TilingPattern getter.
            if (iTilingPattern.HasValue) refTilingPattern = new EdmUnknown(iTilingPattern.Value);
            var iTiles = row.Field<int?>("Tiles");
            // Tile shapes are select-typed, so each member may be a different concrete class.
            if (iTiles.HasValue) aggTiles = ObjectStore.Get<EdmAggregate<IfcFillAreaStyleTileShapeSelect>>(iTiles.Value, false);
        }
    }
}

/*
 * Fills a door panel property set from one data row: depth and width as decimals, operation and
 * position as enum names, and the shape aspect as a row id turned into a stored reference. The
 * ShapeAspectStyle getter looks that reference up again in ObjectStore on every read, so it
 * returns null until LoadValues has run with a non-null ShapeAspectStyle column.
 */
using Torvoza.Edm;
using Torvoza.Edm.IfcClasses;
using System;
using System.Data;

namespace Torvoza.Edm.IfcClasses
{
    public class IfcDoorPanelProperties : IfcPropertySetDefinition
    {
        
        /// <summary>
        /// Stays null when the ShapeAspectStyle column is null; the getter then returns null
        /// without calling ObjectStore.
        /// </summary>
        private IfcShapeAspect refShapeAspectStyle = null;
        public IfcPositiveLengthMeasure PanelDepth { get; private set; }
        public IfcDoorPanelOperationEnum PanelOperation { get; private set; }
        public IfcNormalisedRatioMeasure PanelWidth { get; private set; }
        public IfcDoorPanelPositionEnum PanelPosition { get; private set; }
        public IfcShapeAspect ShapeAspectStyle { get { if (refShapeAspectStyle == null) { return null; } return ObjectStore.Get<IfcShapeAspect>(refShapeAspectStyle); } }
        protected override void LoadValues(DataRow row)
        {
            base.LoadValues(row);
            this.PanelDepth = row.Field<Decimal?>("PanelDepth");
            String pPanelOperation = row.Field<String>("PanelOperation");
            // A null or empty column leaves PanelOperation at its enum default, and an unknown
            // name makes Enum.Parse throw.
            if (!String.IsNullOrEmpty(pPanelOperation)) {
                this.PanelOperation = (IfcDoorPanelOperationEnum)Enum.Parse(typeof(IfcDoorPanelOperationEnum), pPanelOperation);
            }
            this.PanelWidth = row.Field<Decimal?>("PanelWidth");
            String pPanelPosition = row.Field<String>("PanelPosition");
            if (!String.IsNullOrEmpty(pPanelPosition)) {
                this.PanelPosition = (IfcDoorPanelPositionEnum)Enum.Parse(typeof(IfcDoorPanelPositionEnum), pPanelPosition);
            }
            Int32? pShapeAspectStyle = row.Field<Int32?>("ShapeAspectStyle");
            if (pShapeAspectStyle != null) {
                refShapeAspectStyle = ObjectStore.Get<IfcShapeAspect>((Int32)pShapeAspectStyle, false);
            }
        }
        
    }
}

namespace Torvoza.Edm.IfcClasses
{
    /// <summary>
    /// Represents an EXPRESS declaration of type IfcDimensionCurveDirectedCallout, semantical definition, see IFC documentation.
    /// </summary>
    public class IfcDimensionCurveDirectedCallout : IfcDraughtingCallout
    {

        //✢MethodeDefinitions

        //✢AggregateFactoryMethods

        /// <summary>
        /// Loads the values given in the <see cref="System.Data.DataRow"/> into the current instance.
        /// </summary>
        /// <param name="row">Data store record of this instance.</param>
        protected override void LoadValues(System.Data.DataRow row)
        {
            // This class adds no columns. It only passes the row up so that the inherited callout
            // references still get loaded.
            base.LoadValues(row);
            //✢AttributeInitialization

        }
    }
}

namespace Torvoza.Edm.IfcClasses
{
    /// <summary>
    /// Represents an EXPRESS declaration of type IfcAngularDimension, semantical definition, see IFC documentation.
    /// </summary>
    public class IfcAngularDimension : IfcDimensionCurveDirectedCallout
    {

        //✢MethodeDefinitions

        //✢AggregateFactoryMethods

        /// <summary>
        /// Loads the values given in the <see cref="System.Data.DataRow"/> into the current instance.
        /// </summary>
        /// <param name="row">Data store record of this instance.</param>
        protected override void LoadValues(System.Data.DataRow row)
        {
            // This class declares no attributes of its own. The call up the chain loads the
            // callout and geometric fields.
            base.LoadValues(row);
            //✢AttributeInitialization

        }
    }
}

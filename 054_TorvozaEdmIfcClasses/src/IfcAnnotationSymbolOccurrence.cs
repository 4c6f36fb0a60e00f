namespace Torvoza.Edm.IfcClasses
{
    /// <summary>
    /// Represents an EXPRESS declaration of type IfcAnnotationSymbolOccurrence, semantical definition, see IFC documentation.
    /// </summary>
    public class IfcAnnotationSymbolOccurrence : IfcAnnotationOccurrence, IfcDraughtingCalloutElement
    {

        //✢MethodeDefinitions

        //✢AggregateFactoryMethods

        /// <summary>
        /// Loads the values given in the <see cref="System.Data.DataRow"/> into the current instance.
        /// </summary>
        /// <param name="row">Data store record of this instance.</param>
        protected override void LoadValues(System.Data.DataRow row)
        {
            // This class has no columns of its own. It is marked as a callout element, and all of
            // its data comes from the base load.
            base.LoadValues(row);
            //✢AttributeInitialization

        }
    }
}

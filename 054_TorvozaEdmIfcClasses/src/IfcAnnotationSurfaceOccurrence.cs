namespace Torvoza.Edm.IfcClasses
{
    /// <summary>
    /// Represents an EXPRESS declaration of type IfcAnnotationSurfaceOccurrence, semantical definition, see IFC documentation.
    /// </summary>
    public class IfcAnnotationSurfaceOccurrence : IfcAnnotationOccurrence
    {


        //✢MethodeDefinitions

        //✢AggregateFactoryMethods

        /// <summary>
        /// Loads the values given in the <see cref="System.Data.DataRow"/> into the current instance.
        /// </summary>
        /// <param name="row">Data store record of this instance.</param>
        protected override void LoadValues(System.Data.DataRow row)
        {
            // This class adds no columns. It keeps the base chain so the styled occurrence fields
            // still load.
            base.LoadValues(row);

            //✢AttributeInitialization

        }
    }
}

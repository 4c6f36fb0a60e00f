namespace Torvoza.Edm.IfcClasses
{
    /// <summary>
    /// Represents an EXPRESS declaration of type IfcAnnotationOccurrence, semantical definition, see IFC documentation.
    /// </summary>
    public abstract class IfcAnnotationOccurrence : IfcStyledItem
    {


        //✢MethodeDefinitions

        //✢AggregateFactoryMethods
        
        /// <summary>
        /// Loads the values given in the <see cref="System.Data.DataRow"/> into the current instance.
        /// </summary>
        /// <param name="row">Data store record of this instance.</param>
        protected override void LoadValues(System.Data.DataRow row)
        {
            // This class adds no columns of its own. It passes the row up so the styled item's
            // Name, Item and Styles get loaded.
            base.LoadValues(row);

            //✢AttributeInitialization

        }
    }
}

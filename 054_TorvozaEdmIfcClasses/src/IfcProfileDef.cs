using System.Data;

namespace Torvoza.Edm.IfcClasses
{
    /// <summary>
    /// Represents an EXPRESS declaration of type IfcProfileDef, semantical definition, see IFC documentation.
    /// </summary>
    public abstract class IfcProfileDef : EdmInstance
    {


        //✢MethodeDefinitions

        //✢AggregateFactoryMethods

        /// <summary>
        /// Gets the <see cref="IfcProfileTypeEnum"/> ProfileType.
        /// </summary>
        public IfcProfileTypeEnum ProfileType { get; private set; }

        /// <summary>
        /// Gets the <see cref="IfcLabel"/> ProfileName.
        /// </summary>
        public IfcLabel ProfileName { get; private set; }

        /// <summary>
        /// Loads the values given in the <see cref="System.Data.DataRow"/> into the current instance.
        /// </summary>
        /// <param name="row">Data store record of this instance.</param>
        protected override void LoadValues(System.Data.DataRow row)
        {
            // A null or empty column leaves ProfileType at its default enum value. Any other text
            // must be an exact member name, or Enum.Parse throws.
            string t = row.Field<string>("ProfileType");
            if (!string.IsNullOrEmpty(t))
            {
                ProfileType = (IfcProfileTypeEnum)System.Enum.Parse(typeof(IfcProfileTypeEnum), t);
            }

            // Subclasses call this method first, so ProfileType and ProfileName are set before
            // their own curve columns are read.
            ProfileName = (IfcLabel)row.Field<string>("ProfileName");

            //✢AttributeInitialization

        }
    }
}

using System;
using System.Data;

namespace Torvoza.Edm.IfcClasses
{
    /// <summary>
    /// Represents an EXPRESS declaration of type IfcApplication, semantical definition, see IFC documentation.
    /// </summary>
    public class IfcApplication : EdmInstance
    {
        /// <summary>
        /// The developer reference is fetched as a typed object at load time, not kept as an
        /// untyped handle.
        /// </summary>
        private IfcOrganization refApplicationDeveloper;
        //✢MethodeDefinitions

        //✢AggregateFactoryMethods

        /// <summary>
        /// Gets the <see cref="IfcLabel"/> Version.
        /// </summary>
        public IfcLabel Version { get; private set; }

        /// <summary>
        /// Gets the <see cref="IfcLabel"/> ApplicationFullName.
        /// </summary>
        public IfcLabel ApplicationFullName { get; private set; }

        /// <summary>
        /// Gets the <see cref="IfcIdentifier"/> ApplicationIdentifier.
        /// </summary>
        public IfcIdentifier ApplicationIdentifier { get; private set; }

        /// <summary>
        /// Represents an EXPRESS declaration of IfcApplication attribute ApplicationDeveloper, semantical definition see IFC documentation.
        /// </summary>
        public IfcOrganization ApplicationDeveloper
        {
            get
            {
                if (refApplicationDeveloper != null)
                {
                    // The stored object is passed back to ObjectStore on every read rather than
                    // being returned directly.
                    return ObjectStore.Get<IfcOrganization>(refApplicationDeveloper);
                }
                return null;
            }
        }

        /// <summary>
        /// Loads the values given in the <see cref="System.Data.DataRow"/> into the current instance.
        /// </summary>
        /// <param name="row">Data store record of this instance.</param>
        protected override void LoadValues(System.Data.DataRow row)
        {

            // This class derives directly from EdmInstance and its override does not call
            // base.LoadValues, so only the columns read here are loaded.
            Version = (IfcLabel)row.Field<string>("Version");
            ApplicationFullName = (IfcLabel)row.Field<string>("ApplicationFullName");
            ApplicationIdentifier = (IfcIdentifier)row.Field<string>("ApplicationIdentifier");

            //✢AttributeInitialization

            //Attribute ApplicationDeveloper
            {
                // A null column leaves ApplicationDeveloper null. The int cast only runs when the
                // column has a value.
                int? t = row.Field<int?>("ApplicationDeveloper");
                if (t != null)
                    //non base type
                    refApplicationDeveloper = ObjectStore.Get<IfcOrganization>((int)t, false);
            }
        }
    }
}

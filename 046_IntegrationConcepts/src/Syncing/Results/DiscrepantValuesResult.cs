namespace Integration.Concepts.Syncing.Results
{
    using Infrastructure.ORM;

    /// <summary>
    /// Holds configuration and values of a single discrepant attribute (case: import configuration).
    /// </summary>
    public class DiscrepantValuesResult
    {
        /// <summary>
        /// Both definitions are stored as given and never checked for null, so a null here surfaces
        /// only when a caller reads the matching property.
        /// </summary>
        private readonly IAttributeDefinition dbAttribute;
        private readonly IExternalAttributeDefinition externalAttribute;

        /// <summary>
        /// Initializes a new instance of the <see cref="DiscrepantValuesResult" /> class.
        /// </summary>
        public DiscrepantValuesResult(IAttributeDefinition dbAttribute, IExternalAttributeDefinition externalAttribute)
        {
            this.dbAttribute = dbAttribute;
            this.externalAttribute = externalAttribute;
        }

        /// <summary>
        /// Gets configuration attribute from the GALTENIX DB (there is just one in import tab online case).
        /// </summary>
        public virtual IAttributeDefinition DbConfigurationAttribute
        {
            get { return this.dbAttribute; }
        }

        /// <summary>
        /// Direction of sync operation as configured.
        /// Should always be <see cref="AttributeConfigurationElementDirection.ToGaltenix"/> in case of import sync.
        /// </summary>
        public virtual AttributeConfigurationElementDirection DirectionOfSyncOperation
        {
            // Fixed regardless of the stored attributes; this result type only describes import,
            // so the direction never varies per instance.
            get { return AttributeConfigurationElementDirection.ToGaltenix; }
        }

        /// <summary>
        /// Gets configuration attribute on the external side (there is just one in import tab case).
        /// </summary>
        public virtual IExternalAttributeDefinition ExternalConfigurationAttribute
        {
            get { return this.externalAttribute; }
        }
    }
}

using Infrastructure.ORM;

namespace Integration.Concepts.Syncing.Result
{
    /// <summary>
    /// Pairs a database attribute definition with its external counterpart when their values
    /// differ; the sync direction is fixed to ToGaltenix for every instance.
    /// </summary>
    public class DiscrepantValuesResult
    {
        private readonly IAttributeDefinition dbAttribute;
        private readonly IExternalAttributeDefinition externalAttribute;

        public DiscrepantValuesResult(IAttributeDefinition dbAttribute, IExternalAttributeDefinition externalAttribute)
        {
            this.dbAttribute = dbAttribute;
            this.externalAttribute = externalAttribute;
        }

        public virtual IAttributeDefinition DbConfigurationAttribute => dbAttribute;

        /// <summary>
        /// Constant, not stored: every discrepancy from this class resolves toward the database
        /// side.
        /// </summary>
        public virtual AttributeConfigurationElementDirection DirectionOfSyncOperation => AttributeConfigurationElementDirection.ToGaltenix;

        public virtual IExternalAttributeDefinition ExternalConfigurationAttribute => externalAttribute;
    }
}

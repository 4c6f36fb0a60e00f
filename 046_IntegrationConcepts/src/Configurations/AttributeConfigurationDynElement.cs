using System;
using Domain.DynGui;
using Infrastructure;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Infrastructure.Syntax;
using Integration.Concepts.Import;

namespace Integration.Concepts.Configurations
{
    /// <summary>
    /// A configuration element that applied to RFP data
    /// </summary>
    public abstract class AttributeConfigurationDynElement : AttributeConfigurationElement
    {
        /// <summary>
        /// These stay null until SetGaltenixAttributeDefinition finds a dyn gui attribute
        /// definition.
        /// </summary>
        public string FlagNo { get; private set; }
        public string GroupNo { get; private set; }
        public string GroupElementNo { get; private set; }
        public string FieldNo { get; private set; }

        /// <summary>
        /// Sets the shared Galtenix fields first, then copies the dyn gui ids when the attribute is
        /// a dyn gui field.
        /// </summary>
        public override void SetGaltenixAttributeDefinition(IAttributeDefinition attributeDefinition, string attributeLabel, Func<IAttributeDefinition, Maybe<IImportAttribute>> getImportAttribute, string galtenixKeyId)
        {
            base.SetGaltenixAttributeDefinition(attributeDefinition, attributeLabel, getImportAttribute, galtenixKeyId);

            // The cast throws when the definition is not an AttributeDefinition, so callers must
            // pass that concrete type.
            var concreteAttributeDefinition = (AttributeDefinition) attributeDefinition;
            if (concreteAttributeDefinition.IsDynGui())
            {
                var dynGuiDefinition = (FieldCache) concreteAttributeDefinition.GetDynGuiFieldDefinition();
                SetDynGuiIds(dynGuiDefinition.FlagNo, dynGuiDefinition.GroupNo, dynGuiDefinition.GroupElementNo, dynGuiDefinition.FieldNo);
            }
            else if (GaltenixInfo.DebugBuild())
            {
                throw new ArgumentException("Trying to set a dyn gui field config element but not able to extract dyn gui ids!");
            }
        }

        /// <summary>
        /// The ids are only set together, so they always come from the same field definition.
        /// </summary>
        private void SetDynGuiIds(string flagNo, string groupNo, string groupElementNo, string fieldNo)
        {
            this.FlagNo = flagNo;
            this.GroupNo = groupNo;
            this.GroupElementNo = groupElementNo;
            this.FieldNo = fieldNo;
        }
    }
}

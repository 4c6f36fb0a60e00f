using System;
using Infrastructure.ORM;
using Infrastructure.Syntax;
using Integration.Concepts.Import;

namespace Integration.Concepts.Configurations
{
    /// <summary>
    /// An AttributeConfigurationElement configures how a galtenix Model attribute should be used by an external system.
    /// 
    /// An AttributeConfigurationElement describes the configuration of a single attribute. 
    /// It describes which attribute in galtenix to connect and extract (eg. the source attribute). 
    /// It further describes which attribute in an external system to use for the connection to the galtenix attribute (eg. the target attribute).
    /// It describes the direction that the connection should extract data in (eg. does it read or write to the target attribute).
    /// An AttributeConfigurationElement can also describe if the configuration is read-only (can not be edited/deleted by a user) or not.
    /// 
    /// A AttributeConfigurationElement is used defined as followed in the different systems:
    /// 
    /// Revit: A AttributeConfigurationElement goes into a Configuration  which configures associations between galtenix model attributes 
    ///        and Revit model attributes (source attribute). An AttributeConfigurationElement defines the 
    ///        galtenix model attribute in the property GaltenixAttributeId, and the Revit model attribute in the property 
    ///        ExternalAttributeId. 
    ///        A set of AttributeConfigurationElement can be stored in a AttributeConfiguration in the AttributeConfigurationManager.
    ///        The AttributeConfigurationElement have a Direction having the value ToExternalSystem, which means that the data
    ///        will flow from the galtenix model attribute, a custom property in Galtenix with the id configured in GaltenixAttributeId, 
    ///        to the Revit model attribute with the id configured in ExternalAttributeId.
    /// 
    ///        Configutation is set to not be readonly since these can be added by a user.
    /// 
    /// RFP: A AttributeConfigurationElement goes into a Configuration which configures associations between galtenix model attributes 
    ///      and RFP dyn gui fields (target attribute). Configurations (with elements) are located on galtenix. Configurations
    ///      can be applied to plans and exported to RFP. 
    ///      To configure the use of an attribute, the AttributeConfigurationElement has th field
    ///      ExternalAttributeId configured with an id that corrospond to a dyn gui rfp field that shoule be written to. 
    ///      The galtenix attribute id is specified in the field GaltenixAttributeId. The AttributeConfigurationElement has the
    ///      Direction property with the value ToExternalSystem and the IsReadOnly property set to true.
    /// </summary>
    public class AttributeConfigurationElement : DbParametricItem, IAttributeConfigurationElement
    {
        /// <summary>
        /// Set only through SetGaltenixAttributeDefinition, so it stays null on elements loaded
        /// from the database until that call.
        /// </summary>
        private IAttributeDefinition galtenixAttributeDef;
        private IExternalAttributeDefinition externalAttributeDef;
        /// <summary>
        /// Kept so the import attribute is looked up lazily each time GaltenixImportAttribute is
        /// read.
        /// </summary>
        private Func<IAttributeDefinition, Maybe<IImportAttribute>> getImportAttributeFunc;

        public int Id { get; set; }

        /// <summary>
        /// Id of the AttributeConfiguration this element belongs to.
        /// </summary>
        public int Configuration { get; set; }

        /// <summary>
        /// Stores the galtenix model attribute global unique id
        /// </summary>
        public string GaltenixAttributeId { get; set; }

        /// <summary>
        /// Stores the galtenix model attribute label
        /// </summary>
        public string GaltenixAttributeLabel { get; set; }

        /// <summary>
        /// Typed view over DbDirection; setting either one changes the other.
        /// </summary>
        public AttributeConfigurationElementDirection Direction
        {
            get { return (AttributeConfigurationElementDirection) this.DbDirection; }
            set { this.DbDirection = (int) value; }
        }

        /// <summary>
        /// Plain int holding the direction, so any stored value converts to the enum even when no
        /// named member matches it.
        /// </summary>
        public int DbDirection { get; set; }

        /// <summary>
        /// Stores the model attribute in the external system
        /// </summary>
        public string ExternalAttributeId { get; set; }

        /// <summary>
        /// Stores the external system model attribute label
        /// </summary>
        public string ExternalAttributeLabel { get; set; }

        /// <summary>
        /// Indicates if this configuration can be modified by the users or not
        /// </summary>
        public bool IsReadOnly { get; set; }

        public IAttributeDefinition GaltenixAttributeDefinition
        {
            get { return galtenixAttributeDef; }
        }

        /// <summary>
        /// Returns Nothing when no lookup function or no Galtenix definition has been set, and
        /// never throws for that reason.
        /// </summary>
        public Maybe<IImportAttribute> GaltenixImportAttribute
        {
            get
            {
                if (getImportAttributeFunc == null || galtenixAttributeDef == null)
                {
                    return Maybe<IImportAttribute>.Nothing;
                }
                // Runs the lookup on every read, so the result follows the current state of the
                // source rather than a cached copy.
                return getImportAttributeFunc(galtenixAttributeDef);
            }
        }

        public IExternalAttributeDefinition ExternalAttributeDefinition
        {
            get { return externalAttributeDef; }
            // Setting the definition also overwrites ExternalAttributeId and
            // ExternalAttributeLabel, keeping them in step with it.
            set
            {
                // Null is rejected, so the stored id and label never end up without a definition
                // behind them.
                if (value == null)
                {
                    throw new ArgumentException("The AttributeConfigurationElement.ExternalAttributeDefinition parameter should not be set to NULL.");
                }

                externalAttributeDef = value;
                ExternalAttributeId = externalAttributeDef.StringId;
                ExternalAttributeLabel = externalAttributeDef.Label;
            }
        }

        public bool ExternalSystemSupportsAttributeCreation { get; set; }

        /// <summary>
        /// Virtual so dyn gui elements can add their field ids after these base fields are set.
        /// </summary>
        public virtual void SetGaltenixAttributeDefinition(IAttributeDefinition attributeDefinition, string attributeLabel, Func<IAttributeDefinition, Maybe<IImportAttribute>> getImportAttribute, string galtenixKeyId)
        {
            galtenixAttributeDef = attributeDefinition;
            getImportAttributeFunc = getImportAttribute;

            // The stored id is the key passed in, which may differ from
            // attributeDefinition.StringId.
            GaltenixAttributeId = galtenixKeyId;
            GaltenixAttributeLabel = attributeLabel;
        }

        public override string ToString()
        {
            return string.Format("{0}: '{1}' {2} {3}: '{4}'",
                Languages.Language.GetLang("LANG_GALTENIX_ATTRIBUTE"),
                GaltenixAttributeLabel,
                Languages.Language.GetLang("LANG_MODEL_PARAMETER"),
                Direction,
                ExternalAttributeLabel);
        }

        /// <summary>
        /// Returns a runtime element built from this one and the new attribute, reusing this
        /// element's import lookup function.
        /// </summary>
        public IAttributeConfigurationElement Clone(IAttributeDefinition newDbAttribute)
        {
            return new RuntimeConfigurationElement(this, newDbAttribute, getImportAttributeFunc);
        }
    }
}

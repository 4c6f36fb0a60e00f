/*
 * Persists one mapping between a Galtenix attribute and an external model attribute, with its sync
 * direction, in the external_app_configuration_element relation. The live definitions are attached
 * after loading through SetGaltenixAttributeDefinition and the ExternalAttributeDefinition setter.
 * Each writes the id and display label back into stored values. While a definition is missing, the
 * label properties fall back to the stored label wrapped in localized error text. Validate records
 * external ids in a set passed in by the caller, so one set spans all elements checked together.
 */
using System;
using System.Collections.Generic;
using Infrastructure;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Integration.Concepts;
using Integration.Concepts.Import;
using Torvoza.Galtenix.Language;
using Torvoza.Galtenix.ORM;
using Infrastructure.Syntax;

namespace Torvoza.Galtenix.Addins.Classes
{
    public class AttributeConfigurationElement : DbItem, IAttributeConfigurationElementPersisted
    {
        /// <summary>
        /// Null until SetGaltenixAttributeDefinition is called; GaltenixAttributeLabel and Validate
        /// treat null as a missing attribute.
        /// </summary>
        private IAttributeDefinition galtenixAttributeDef;
        private string galtenixAttributeLabel;
        private IExternalAttributeDefinition externalAttributeDef;

        /// <summary>
        /// Looks up the import attribute for a definition; it is kept so Clone can hand the same
        /// lookup to the runtime copy.
        /// </summary>
        private Func<IAttributeDefinition, Maybe<IImportAttribute>> getImportAttributeFunc;

        public string ExternalAttributeId
        {
            get { return (string)GetValue("external_attribute_id"); }
        }

        public bool IsReadOnly { get; set; }
     
        /// <summary>
        /// Galtenix attribute definition
        /// </summary>
        public IAttributeDefinition GaltenixAttributeDefinition
        {
            get { return galtenixAttributeDef; }
        }

        /// <summary>
        /// Evaluated on each read; returns Nothing when either the lookup function or the
        /// definition has not been supplied.
        /// </summary>
        public Maybe<IImportAttribute> GaltenixImportAttribute
        {
            get
            {
                if (getImportAttributeFunc == null || galtenixAttributeDef == null)
                {
                    return Maybe<IImportAttribute>.Nothing;
                }
                return getImportAttributeFunc(galtenixAttributeDef);
            }
        }

        public IExternalAttributeDefinition ExternalAttributeDefinition
        {
            get { return externalAttributeDef; }
            // The field is assigned before the label is stored, so ExternalAttributeLabel yields
            // the "GroupLabel: Label" form rather than a fallback text.
            set
            {
                if (value == null)
                {
                    throw new ApplicationException("The AttributeConfigurationElement.ExternalAttributeDefinition parameter should not be set to NULL.");
                }
                externalAttributeDef = value;
                SetValue("external_attribute_id", externalAttributeDef.StringId);
                SetValue("external_attribute_label", ExternalAttributeLabel);
            }
        }

        public bool IsSelected { get; set; }

        public string GaltenixAttributeLabel
        {
            get
            {
                if (galtenixAttributeDef != null)
                {
                    // An explicit label passed to SetGaltenixAttributeDefinition wins over the
                    // definition's own label.
                    return galtenixAttributeLabel ?? galtenixAttributeDef.Label;
                }
                // Fallback when no definition is attached: the last stored label framed by the
                // localized error and does-not-exist texts.
                return string.Format("{0}: {1} {2}", Language.Language.GetLang("LANG_ERROR"), GetValue("galtenix_attribute_label"), Language.Language.GetLang("LANG_DOES_NOT_EXIST"));
            }
        }

        public string ExternalAttributeLabel
        {
            get
            {
                if (externalAttributeDef != null)
                {
                    return externalAttributeDef.GroupLabel + ": " + externalAttributeDef.Label;
                }

                // When the external system can create attributes, a missing definition is shown as
                // pending creation instead of as an error.
                if (ExternalSystemSupportsAttributeCreation)
                {
                    return string.Format("{0}  ({1})", GetValue("external_attribute_label"), Language.Language.GetLang("LANG_DOES_NOT_EXIST_BUT_WILL_BE_CREATED"));
                }
                return string.Format("{0}: {1} {2}", Language.Language.GetLang("LANG_ERROR"), GetValue("external_attribute_label"), Language.Language.GetLang("LANG_DOES_NOT_EXIST"));
            }
        }

        /// <summary>
        /// The arrows read with the Galtenix attribute on the left and the external one on the
        /// right, as ToString lays them out, so ToModel points right.
        /// </summary>
        public string SyncDirection
        {
            get
            {
                switch (Direction)
                {
                    case AttributeConfigurationElementDirection.Both:
                        return "==";
                    case AttributeConfigurationElementDirection.ToModel:
                        return "-->";
                    case AttributeConfigurationElementDirection.ToGaltenix:
                        return "<--";
                    default:
                        return Language.Language.GetLang("LANG_NOT_AVAILABLE");
                }
            }
        }

        public string SyncDirectionLabel
        {
            get
            {
                switch (Direction)
                {
                    case AttributeConfigurationElementDirection.Both:
                        return Language.Language.GetLang("LANG_KEY_ATTRIBUTE_USED_FOR_COMPARING");
                    case AttributeConfigurationElementDirection.ToModel:
                        return Language.Language.GetLang("LANG_WRITE_DATA_TO_MODEL");
                    case AttributeConfigurationElementDirection.ToGaltenix:
                        return Language.Language.GetLang("LANG_WRITE_DATA_TO_GALTENIX");
                    default:
                        return Language.Language.GetLang("LANG_NOT_AVAILABLE");
                }
            }
        }
     
        public AttributeConfigurationElementDirection Direction
        {
            // Unboxes the stored direction attribute; ToString checks HasAttribute("direction")
            // before going through here.
            get { return (AttributeConfigurationElementDirection)((Attribute<DbAttributeDefinition>)GetAttribute("direction")).Value; }
        }

        public override bool IsEditable
        {
            // Editable only for users whose AdmRights equals exactly 1.
            get { return Torvoza.Galtenix.Classes.ProjectBase.CurrentInstance.CurrentUser.AdmRights == 1; }
        }

        public bool ExternalSystemSupportsAttributeCreation { get; set; }

        protected override string DbRelationName
        {
            get { return "external_app_configuration_element"; }
        }

        /// <summary>
        /// The definition is stored before the label value because GaltenixAttributeLabel reads it;
        /// the key id rather than the definition's own id is what gets persisted.
        /// </summary>
        public virtual void SetGaltenixAttributeDefinition(IAttributeDefinition attributeDefinition, string label, Func<IAttributeDefinition, Maybe<IImportAttribute>> getImportAttribute, string galtenixKeyId)
        {
            galtenixAttributeDef = attributeDefinition;
            galtenixAttributeLabel = label;
            getImportAttributeFunc = getImportAttribute;
            SetValue("galtenix_attribute_id", galtenixKeyId);
            SetValue("galtenix_attribute_label", GaltenixAttributeLabel);
        }

        public override string ToString()
        {
            return string.Format("{0}: '{1}' {2} {3}: '{4}'",
                Language.Language.GetLang("LANG_GALTENIX_ATTRIBUTE"), GaltenixAttributeLabel, Language.Language.GetLang("LANG_MODEL_PARAMETER"),
                                 HasAttribute("direction") ? SyncDirection : "NO DIRECTION",
                                 ExternalAttributeLabel
                );
        }

        public bool Validate(HashSet<string> uniqueNames, out string errorMsg)
        {
            // Messages from every failed check are appended, except that a missing Galtenix
            // definition returns at once.
            errorMsg = string.Empty;
           
            // A missing Galtenix definition ends validation here, so the element's external id is
            // never added to uniqueNames.
            if (GaltenixAttributeDefinition == null)
            {
                if (GaltenixAttributeDefinition == null)
                {
                    errorMsg += string.Format("{0}: {1} '{2}' {3}", Language.Language.GetLang("LANG_ERROR"), Language.Language.GetLang("LANG_GALTENIX_ATTRIBUTE"), GetValue("galtenix_attribute_label"),
                                              Language.Language.GetLang("LANG_DOES_NOT_EXIST")) + Environment.NewLine;
                }
                return false;
            }

            // A missing external definition is an error only when the external system cannot
            // create it.
            if (ExternalAttributeDefinition == null && !ExternalSystemSupportsAttributeCreation)
            {
                errorMsg += string.Format("{0}: {1} '{2}' {3}", Language.Language.GetLang("LANG_ERROR"), Language.Language.GetLang("LANG_MODEL_ATTRIBUTE"), GetValue("external_attribute_label"),
                                          Language.Language.GetLang("LANG_DOES_NOT_EXIST")) + Environment.NewLine;
            }

            var attrHasImportDefinition = !GaltenixImportAttribute.HasValue;

            // ToGaltenix is rejected when GaltenixImportAttribute has no value, including when no
            // lookup function or definition was supplied.
            if (Direction == AttributeConfigurationElementDirection.ToGaltenix && attrHasImportDefinition)
            {
                errorMsg += string.Format("{0}: \"{1}\" {2}.", Language.Language.GetLang("LANG_ERROR"), GaltenixAttributeLabel, Language.Language.GetLang("LANG_IS_SET_TO_BE_OVERWRITTEN_WITH_DATA_BUT_IT_IS_MARKED_AS_READ_ONLY"));
            }

            // ToModel is rejected when the external attribute is read-only; a missing external
            // definition skips this check.
            if (Direction == AttributeConfigurationElementDirection.ToModel && ExternalAttributeDefinition != null && ExternalAttributeDefinition.IsReadOnly)
            {
                errorMsg += string.Format("{0}: \"{1}\" {2}.", Language.Language.GetLang("LANG_ERROR"), ExternalAttributeLabel, Language.Language.GetLang("LANG_IS_SET_TO_BE_OVERWRITTEN_WITH_DATA_BUT_IT_IS_MARKED_AS_READ_ONLY"));
            }
            
            var extId = (string) GetValue("external_attribute_id");
            // uniqueNames is shared across calls, so the first element with a given external id
            // claims it and every later one fails. For ids A, B, A, the third call reports the
            // duplicate.
            if (uniqueNames.Contains(extId))
            {
                errorMsg += string.Format("{0}: \"{1}\" {2}.", Language.Language.GetLang("LANG_ERROR"), ExternalAttributeLabel, Language.Language.GetLang("LANG_PARAMETER_NAME_IS_NOT_UNIQUE_ONLY_UNIQUE_ATTRIBUTE_NAMES_CAN_BE_USED_IN_CONFIGURATION"));          
            }
            else
            {
                uniqueNames.Add(extId);
            }
            
            // The element is valid only if no check appended text.
            return string.IsNullOrEmpty(errorMsg);
        }

        public IAttributeConfigurationElement Clone(IAttributeDefinition newDbAttribute)
        {
            // The runtime copy receives this element, the new definition and the same import
            // lookup function.
            return new RuntimeConfigurationElement(this, newDbAttribute, getImportAttributeFunc);
        }
    }
}

/*
 * Checks one attribute mapping element and collects every localized error it finds into one
 * message, returning true only when that message stays empty. A missing Galtenix attribute
 * definition ends the check at once. Every later check runs regardless of earlier failures, so one
 * call can report several errors. The caller owns the uniqueNames set and passes the same set for
 * every element of a configuration, so an external attribute id seen a second time is reported as
 * not unique.
 */
namespace Integration.Concepts
{
    using System;
    using System.Collections.Generic;

    using static Languages.Language;

    public class AttributeElementValidator
    {
        private readonly IAttributeConfigurationElement element;

        /// <summary>
        /// When true, a missing external attribute definition is not an error, since the external
        /// side can create the attribute.
        /// </summary>
        private readonly bool externalSystemSupportsAttributeCreation;

        public AttributeElementValidator(IAttributeConfigurationElement element, bool externalSystemSupportsAttributeCreation)
        {
            this.element = element;
            this.externalSystemSupportsAttributeCreation = externalSystemSupportsAttributeCreation;
        }

        public bool Validate(HashSet<string> uniqueNames, out string errorMsg)
        {
            errorMsg = string.Empty;

            // Returning here skips the uniqueness check, so this element's external id is never
            // added to uniqueNames.
            if (this.element.GaltenixAttributeDefinition == null)
            {
                if (this.element.GaltenixAttributeDefinition == null)
                    errorMsg += GetLang("LANG_ERROR") + ": " + GetLang("LANG_GALTENIX_ATTRIBUTE") + "  '" + this.element.GaltenixAttributeLabel + "' " + GetLang("LANG_DOES_NOT_EXIST") + Environment.NewLine;

                return false;
            }

            if (this.element.ExternalAttributeDefinition == null && !this.externalSystemSupportsAttributeCreation)
                errorMsg += GetLang("LANG_ERROR") + ": " + GetLang("LANG_MODEL_ATTRIBUTE") + "  '" + this.element.ExternalAttributeLabel + "' " + GetLang("LANG_DOES_NOT_EXIST") + Environment.NewLine;

            // With no import attribute, data cannot be written to the Galtenix side, so a mapping
            // toward Galtenix is rejected.
            var isGaltenixReadonly = !this.element.GaltenixImportAttribute.HasValue;

            if (this.element.Direction == AttributeConfigurationElementDirection.ToGaltenix && isGaltenixReadonly)
                errorMsg += GetLang("LANG_ERROR") + ": \"" + this.element.GaltenixAttributeLabel + "\"  " + GetLang("LANG_IS_SET_TO_BE_OVERWRITTEN_WITH_DATA_BUT_IT_IS_MARKED_AS_READ_ONLY") + ".";

            // The null check is needed because a missing external definition is allowed above when
            // attribute creation is supported.
            if (this.element.Direction == AttributeConfigurationElementDirection.ToExternalApplication && this.element.ExternalAttributeDefinition != null && this.element.ExternalAttributeDefinition.IsReadOnly)
                errorMsg += GetLang("LANG_ERROR") + ": \"" + this.element.ExternalAttributeLabel + "\"  " + GetLang("LANG_IS_SET_TO_BE_OVERWRITTEN_WITH_DATA_BUT_IT_IS_MARKED_AS_READ_ONLY") + ".";

            var key = this.element.ExternalAttributeId;

            // An id is recorded only the first time it is seen. An element with other errors still
            // claims its id, so a later element with the same id is the one reported.
            if (uniqueNames.Contains(key))
                errorMsg += GetLang("LANG_ERROR") + ": \"" + this.element.ExternalAttributeLabel + "\"  " + GetLang("LANG_PARAMETER_NAME_IS_NOT_UNIQUE_ONLY_UNIQUE_ATTRIBUTE_NAMES_CAN_BE_USED_IN_CONFIGURATION") + ".";
            else
                uniqueNames.Add(key);

            return string.IsNullOrEmpty(errorMsg);
        }
    }
}

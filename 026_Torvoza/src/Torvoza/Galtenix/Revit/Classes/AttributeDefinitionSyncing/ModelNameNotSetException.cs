using Frontend.Infrastructure;
using Languages;

namespace Torvoza.Galtenix.Revit.Classes.AttributeDefinitionSyncing
{
    using Language = Languages.Language;
    /// <summary>
    /// Represents an expception that is thrown if the model name should be set, but it is NULL or EMPTY
    /// </summary>
    public class ModelNameNotSetException : GaltenixException
    {
        /// <summary>
        /// Message text comes from the language resources, so it follows the active language.
        /// </summary>
        public ModelNameNotSetException()
            : base(Language.GetLang("LANG_THE_CURRENT_CONFIGURATION_REQUIRES_A_MODEL_NAME_TO_BE_SET"))
        {
        }
    }
}

/*
 * Exception carrying the localised message that the current configuration needs a model name to be
 * set.
 */
using Frontend.Infrastructure;

namespace Torvoza.Galtenix.Revit.Classes.AttributeDefinitionSyncing {
	public class ModelNameNotSetException : GaltenixException {
		public ModelNameNotSetException() : base(Language.Language.GetLang("LANG_THE_CURRENT_CONFIGURATION_REQUIRES_A_MODEL_NAME_TO_BE_SET")) {
		}
	}
}

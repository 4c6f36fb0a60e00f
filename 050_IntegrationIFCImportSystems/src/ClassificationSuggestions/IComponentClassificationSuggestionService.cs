/*
 * Declares the service that builds a ClassificationSuggestion for one component from its IFC type,
 * its instance and its component import configuration.
 */
using Ifc.Base.IfcClasses;
using Integration.IFCImport.Systems.ImportConfiguration;
using Integration.IFCImport.Systems.Model;

namespace Integration.IFCImport.Systems.ClassificationSuggestions
{
    internal interface IComponentClassificationSuggestionService
    {
        /// <summary>
        /// The fourth parameter has the type SystemAndComponentBuilder, although it is named
        /// logger.
        /// </summary>
        ClassificationSuggestion GetClassificationSuggestion(IfcTypeObject ifcType, IfcObject ifcInstance, TdbImportComponentConfiguration importConfiguration, SystemAndComponentBuilder logger);
    }
}

/*
 * Declares the step that writes a system classification suggestion into an existing
 * ClassificationSuggestion instead of returning a new one.
 */
using Ifc.Base.IfcClasses;
using Integration.IFCImport.Systems.ImportConfiguration;
using Integration.IFCImport.Systems.Model;
using Integration.Ifc;

namespace Integration.IFCImport.Systems.ClassificationSuggestions
{
    internal interface ISetSystemClassificationSuggestionService
    {
         /// <summary>
         /// res is changed in place. The implementation in this document leaves it unchanged when
         /// none of its cases match.
         /// </summary>
         void SetSystemClassificationSuggestion(ClassificationSuggestion res, IfcTypeObject ifcType, IfcObject ifcInstance, TdbImportComponentConfiguration importConfiguration, SystemAndComponentBuilder logger);
    }
}

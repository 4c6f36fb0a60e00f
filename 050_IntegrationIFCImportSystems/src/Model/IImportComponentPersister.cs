/*
 * Declares the writes made while importing a component. It is created from an article,
 * classifications and IFC instances. Its GUIDs are then updated, it joins a system as primary or
 * non-primary, and attribute values are set on its occurrence and article.
 */
using System.Collections.Generic;
using Ifc.Base.IfcClasses;
using Integration.IFCImport.Systems.ImportConfiguration;
using Integration.IFCImport.Systems.ViewModel;

namespace Integration.IFCImport.Systems.Model
{
    public interface IImportComponentPersister
    {
        IImportComponent ImportComponent(IImportArticle selectedArticle, IImportComponentClassification classification, IEnumerable<IfcObject> instances, IClassificationEntryCacheManager classificationCacheManger, IImportSystemClassification systemClassification, IImportComponentPersisterLogger logger);
        void UpdateGuids(IImportComponent component, IEnumerable<IfcObject> instances);
        void SetSystemMembership(IImportComponent component, IImportSystem system, bool primary);
        void SetOccurrenceAttributeValues(Domain.Occurrence occurrence, Dictionary<string, object> attributeIdsAndValues);
        void SetArticleAttributeValues(Domain.Article article, Dictionary<string, object> attributeIdsAndValues);
    }
}

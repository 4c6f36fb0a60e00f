/*
 * Picks whether classification reads its properties from an IFC type object or from its instance,
 * based on how the requested property names are set up in the import configuration. The
 * single-name overload wraps the name in a list and passes it to the list overload. Each name is
 * looked up; a missing name, or found names of mixed kinds, forces a fallback and logs a build
 * warning unless the configuration is a runtime one.
 */
using System.Collections.Generic;
using System.Linq;
using Ifc.Base;
using Ifc.Base.IfcClasses;
using Integration.IFCImport.Systems.ImportConfiguration;
using Integration.IFCImport.Systems.Model;
using PGK.Extensions;

namespace Integration.IFCImport.Systems.ClassificationSuggestions {
  internal abstract class ClassificationSuggestionServiceCommon {
    protected IfcObjectDefinition GetTypeOrInstanceBasedOnConfig(IfcTypeObject ifcType, IfcObject ifcInstance, string propertyValueToGet,
                                                                 TdbImportComponentConfiguration importConfiguration, SystemAndComponentBuilder logger) {
      return GetTypeOrInstanceBasedOnConfig(ifcType, ifcInstance, new List<string> { propertyValueToGet }, importConfiguration, logger);
    }

    protected IfcObjectDefinition GetTypeOrInstanceBasedOnConfig(IfcTypeObject ifcType, IfcObject ifcInstance, IList<string> propertyValuesToGet,
                                                                 TdbImportComponentConfiguration importConfiguration, SystemAndComponentBuilder logger) {
      var useDefaultElement = true;
      var attributeConfigurations = new List<TdbImportComponentAttributeConfiguration>();
      // Holds the class names, joined by " or " only when both objects are present; it is used
      // only in warning text.
      var elements = string.Empty;

      if (ifcType != null) {
        elements += ifcType.ClassName;
      }

      if (ifcType != null && ifcInstance != null) {
        elements += " or ";
      }
      
      if (ifcInstance != null) {
        elements += ifcInstance.ClassName;
      }

      foreach (var name in propertyValuesToGet) {
        var attributeConfiguration = importConfiguration.GetAttributeConfiguration(name);
        if (attributeConfiguration == null) {
          // A missing name turns off the configuration-driven choice, but the loop goes on so that
          // each missing name gets its own warning.
          useDefaultElement = false;
          if (!importConfiguration.IsRuntimeConfiguration) {
            logger.LogBuildWarning("Property '{0}' must be part of configuration for '{1}' in order to classify correct.".FormatWith(name, elements));
          }
        } else {
          attributeConfigurations.Add(attributeConfiguration);
        }
      }

      // Zero or one found configuration cannot disagree; two found, one of kind Type and one of
      // another kind, count as mixed.
      if (attributeConfigurations.Count > 1) {
        var firstType = attributeConfigurations[0].Type;
        if (attributeConfigurations.Any(a => a.Type != firstType)) {
          if (!importConfiguration.IsRuntimeConfiguration) {
            logger.LogBuildWarning("All required propertes '{0}' must be part of configuration for either '{1}' in order to classify correct."
                  .FormatWith(string.Join(", ", propertyValuesToGet), elements));
          }

          useDefaultElement = false;
        }
      }

      if (!useDefaultElement) {
        // The fallback prefers the type whenever it is not null, and returns null when both
        // arguments are null.
        return ifcType != null ? (IfcObjectDefinition) ifcType : ifcInstance;
      }
      // Only a configured attribute of kind Type selects ifcType, and only when ifcType is not null;
      // otherwise the instance is used. With no names to look up, All is true over the empty list and
      // ifcType is returned when present.
      return ifcType != null && attributeConfigurations.All(a => a.Type == TdbImportComponentAttributeConfiguration.ConfigurationAttributeType.Type) ? (IfcObjectDefinition)ifcType : ifcInstance;
    }
  }
}

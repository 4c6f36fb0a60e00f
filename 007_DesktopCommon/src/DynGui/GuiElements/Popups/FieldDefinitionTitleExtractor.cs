/*
 * Picks the text to show as a field definition's title by matching its runtime type: a FieldCache
 * gives its group name, and a PropertyField gives the label of its displayable definition when
 * that is one of two attribute-definition kinds. Anything else, including null, gives an empty
 * string.
 */
using Desktop.Common.Property.Model;
using Domain.DynGui;
using Infrastructure.DynGUI;
using Infrastructure.ORM.Attribute;

namespace Desktop.Common.DynGui.GuiElements.Popups
{
   /// <summary>
   /// Ermittelt den anzuzeigenden Titel einer IFieldDefinition Instanz.
   /// </summary>
   internal static class FieldDefinitionTitleExtractor
   {
      internal static string GetTitle(IFieldDefinition fieldDefinition)
      {
         switch (fieldDefinition)
         {
            case FieldCache fieldCache:
               return fieldCache.FieldGroupName;
            // Cases are tried top to bottom, so a PropertyField whose definition is neither kind
            // falls through to the default.
            case PropertyField propertyField when propertyField.DisplayablePropertyDefinition is DisplayableAttributeDefinitionProxy displayableAttributeDefinitionProxy:
               return displayableAttributeDefinitionProxy.Label;
            case PropertyField propertyField when propertyField.DisplayablePropertyDefinition is DbValueAttributeDefinition attributeDefinition:
               return attributeDefinition.Label;
            default:
               return string.Empty;
         }
      }
   }
}

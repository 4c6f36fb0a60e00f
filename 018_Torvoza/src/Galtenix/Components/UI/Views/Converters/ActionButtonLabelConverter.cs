/*
 * Turns a command object into a localized action-button label, looked up by the object's runtime
 * type. A SimpleTaskOwnerCommand is unwrapped first, so the label comes from the command it
 * carries. The type-to-label table is filled once per converter instance, so each label text is
 * fetched when the converter is created, not on every conversion. Types not in the table give an
 * empty label. ConvertBack throws, so only one-way bindings can use this converter.
 */
using Galtenix.Components.UI.Views.Mapping;
using Integration.Components.Updating.Occurrences;
using Torvoza.Galtenix.Language;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Data;
using Integration.Components.Updating;

namespace Galtenix.Components.UI.Views.Converters
{
    public class ActionButtonLabelConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The wrapper has no label of its own, so its inner Command's type is looked up
            // instead.
            var simple = value as SimpleTaskOwnerCommand;
            if (simple != null)
            {
                return GetLabelForType(simple.Command.GetType());
            }
            return GetLabelForType(value.GetType());
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// The match is on the exact type, so a subclass of AddOccurrence gets an empty string
        /// rather than the AddOccurrence label.
        /// </summary>
        private string GetLabelForType(Type type)
        {
            if (mappingDictionary.ContainsKey(type))
            {
                return mappingDictionary[type];
            }
            return string.Empty;
        }

        private readonly Dictionary<Type, string> mappingDictionary = new Dictionary<Type, string>()
        {
            {typeof(AddOccurrence), Torvoza.Galtenix.Language.Language.GetLang("LANG_ADD_OCCURRENCE_X")},
            {typeof(RemovePlannedOnlyOccurrence), Torvoza.Galtenix.Language.Language.GetLang("LANG_REMOVE_OCCURRENCE")},
            {typeof(UpdateOccurenceQuantityToMatchModel), Torvoza.Galtenix.Language.Language.GetLang("LANG_MATCH_QUANTITY_TO_MODEL")},
            {typeof(SyncOccurrence), Torvoza.Galtenix.Language.Language.GetLang("LANG_SYNC_OCCURRENCE")},
            {typeof(AggregateTaskOwnerCommandForModel), Torvoza.Galtenix.Language.Language.GetLang("LANG_UPDATE_REVIT")},
            {typeof(AggregateTaskOwnerCommandForPlan), Torvoza.Galtenix.Language.Language.GetLang("LANG_UPDATE_GALTENIX")},
            {typeof(AggregateTaskOwnerCommandForSync), Torvoza.Galtenix.Language.Language.GetLang("LANG_SYNCHRONIZE")},
            {typeof(ShowInModel), Torvoza.Galtenix.Language.Language.GetLang("LANG_SHOW_IN_MODEL")},
        };
    }
}

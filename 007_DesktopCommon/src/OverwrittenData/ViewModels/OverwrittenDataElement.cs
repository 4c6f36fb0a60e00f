/*
 * Wraps one derived field record for display. It shows the inherited and overwritten values as
 * text and gets the field and flag names from the window cache. Both values pass through
 * ToDisplayField, which trims them and swaps certain raw markers for display text. IsToRevert is a
 * bindable flag that the view can set.
 */
using System.Collections.Generic;
using Domain.DynGui;
using Domain.Services.DynGUI;
using Frontend.WPF.ViewModel;
using Languages;

namespace Desktop.Common.OverwrittenData.ViewModels
{
    public class OverwrittenDataElement : ViewModelBase
    {
        private readonly WindowCache cache;
        /// <summary>
        /// Built once for each instance when it is created, so the yes and no texts use the
        /// language that is current at that moment.
        /// </summary>
        private readonly IDictionary<string, string> conversionMap = new Dictionary<string, string>
        {
            { "NIL", string.Empty },
            { ".T.", Language.GetLang("LANG_YES") },
            { ".F.", Language.GetLang("LANG_ANSWER_NO") },
            { "/  /", string.Empty }
        };

        private bool isToRevert;

        public OverwrittenDataElement(WindowCache cache, IDerivedFieldData model)
        {
            IsToRevert = false;
            this.cache = cache;
            Model = model;
        }

        public IDerivedFieldData Model { get; private set; }

        public bool IsToRevert
        {
            get { return isToRevert; }
            set
            {
                isToRevert = value;
                OnPropertyChanged("IsToRevert");
            }
        }

        public string ParentValue
        {
            get { return ToDisplayField(Model.StdValueAsObject?.ToString()); }
        }

        public string Value
        {
            get { return ToDisplayField(Model.OverwrittenValueAsObject?.ToString()); }
        }

        public string Alignment
        {
            get
            {
                // Only the field type numeric_data aligns right; every other type, including null,
                // aligns left.
                return Model.FieldType == "numeric_data"
                           ? "Right"
                           : "Left";
            }
        }

        public string FieldName
        {
            // Looked up in the cache on every read, using all four numbers of the record.
            get { return cache.GetField(Model.FlagNo, Model.GroupNo, Model.GroupElementNo, Model.FieldNo).FieldGroupName; }
        }

        public string FlagName
        {
            get { return cache.GetFlag(Model.FlagNo).Name; }
        }

        private string ToDisplayField(string property)
        {
            if (property == null)
            {
                return string.Empty;
            }

            // Trimming comes before the lookup, so ' .T. ' still maps to the yes text, while null
            // has already become an empty string above.
            string toDisplay = property.Trim();
            return (conversionMap.ContainsKey(toDisplay))
                       ? conversionMap[toDisplay]
                       : toDisplay;
        }
    }
}

/*
 * Represents one choice of how much of the model to consider as an enum value paired with a
 * localized label. The constructor looks up that label by key. All supplies the four choices in
 * enum order as a collection ready for data binding.
 */
namespace Torvoza.Galtenix.Revit.RevitServices
{
    using Language = Languages.Language;
    using System.Collections.ObjectModel;
    using global::Torvoza.Galtenix.Addins.Classes;
    using Language;

    /// <summary>
    ///     Determines how much of the model should be looked at.
    /// </summary>
    public class RevitObjectFilter : IModelItemFilter
    {
        public enum RevitObjectFilterType
        {
            AllInSchedule = 0,
            AllPlaced = 1,
            AllInCurrentLevel = 2,
            AllSelected = 3
        }

        public RevitObjectFilter(RevitObjectFilterType type)
        {
            this.Index = type;

            // An enum value outside the four named cases leaves Label null, because the switch has
            // no default branch.
            switch (type)
            {
                case RevitObjectFilterType.AllInSchedule:
                    this.Label = Language.GetLang("LANG_ALL_IN_SCHEDULE");
                    break;
                case RevitObjectFilterType.AllPlaced:
                    this.Label = Language.GetLang("LANG_ALL_PLACED");
                    break;
                case RevitObjectFilterType.AllInCurrentLevel:
                    this.Label = Language.GetLang("LANG_CURRENT_LEVEL_ONLY");
                    break;
                case RevitObjectFilterType.AllSelected:
                    this.Label = Language.GetLang("LANG_SELECTION_ONLY");
                    break;
            }
        }

        /// <summary>
        /// The property body runs on every read, so each read builds new filter objects, repeats
        /// all four label lookups and returns a different collection.
        /// </summary>
        public static ObservableCollection<RevitObjectFilter> All => new ObservableCollection<RevitObjectFilter> { new RevitObjectFilter(RevitObjectFilterType.AllInSchedule), new RevitObjectFilter(RevitObjectFilterType.AllPlaced), new RevitObjectFilter(RevitObjectFilterType.AllInCurrentLevel), new RevitObjectFilter(RevitObjectFilterType.AllSelected) };

        /// <summary>Gets the index.</summary>
        /// <value>The index.</value>
        public System.IConvertible Index { get; private set; }

        /// <summary>Gets the label.</summary>
        /// <value>The label.</value>
        public string Label { get; private set; }
    }
}

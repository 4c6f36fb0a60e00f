using System;
using System.Collections.ObjectModel;
using Languages;
using Torvoza.Galtenix.Addins.Classes;

namespace Torvoza.Galtenix.Revit.RevitServices
{
	using Language = Languages.Language;
	/// <summary>
	/// Specifies the different filter modes that can be used for collecting Revit Elements.
	/// </summary>
	[CLSCompliant(true)]
    public class RevitObjectFilter : IModelItemFilter
    {
		/// <summary>
		/// An enumeration of all supported filter modes.
		/// </summary>
		[CLSCompliant(true)]
        public enum RevitObjectFilterType {
            /// <summary>
            /// Filter that only collects those items that are visible in a schedule.
            /// </summary>
            AllInSchedule,

            /// <summary>
            /// Filter that only collects those items that are placed in the model.
            /// </summary>
            AllPlaced,

            /// <summary>
            /// Filter that only collects those items that are placed on the current level.
            /// </summary>
            AllInCurrentLevel,

            /// <summary>
            /// Filter that only collects the items that are currently selected.
            /// </summary>
            AllSelected
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="RevitObjectFilter"/> class.
        /// </summary>
        /// <param name="type">The filter type.</param>
        public RevitObjectFilter(RevitObjectFilterType type) {
            // Index holds the enum value itself, so callers compare it against
            // RevitObjectFilterType values.
            Index = type;

            // A type with no case here leaves Label null; each new filter type needs its own
            // translated label.
            switch (type) {
                case RevitObjectFilterType.AllInSchedule:
                    Label = Language.GetLang("LANG_ALL_IN_SCHEDULE");
                    break;
                case RevitObjectFilterType.AllPlaced:
                    Label = Language.GetLang("LANG_ALL_PLACED");
                    break;
                case RevitObjectFilterType.AllInCurrentLevel:
                    Label = Language.GetLang("LANG_CURRENT_LEVEL_ONLY");
                    break;
                case RevitObjectFilterType.AllSelected:
                    Label = Language.GetLang("LANG_SELECTION_ONLY");
                    break;
            }
        }

        /// <summary>
        /// Gets a <see cref="ObservableCollection{T}"/> containing all available <see cref="RevitObjectFilter"/>s.
        /// </summary>
        /// <value>
        /// All available filters.
        /// </value>
        public static ObservableCollection<RevitObjectFilter> All {
            get {
                // A new collection with fresh labels is built on every read, so labels follow the
                // current language and callers can't change a shared list.
                var result = new ObservableCollection<RevitObjectFilter>();
                // The order here is the order the choices are listed in.
                result.Add(new RevitObjectFilter(RevitObjectFilterType.AllInSchedule));
                result.Add(new RevitObjectFilter(RevitObjectFilterType.AllPlaced));
                result.Add(new RevitObjectFilter(RevitObjectFilterType.AllInCurrentLevel));
                result.Add(new RevitObjectFilter(RevitObjectFilterType.AllSelected));
                
                return result;
            }
        }

		/// <summary>
		/// Gets the filter type of this <see cref="RevitObjectFilter"/>.
		/// </summary>
		/// <value>
		/// The index.
		/// </value>
		[CLSCompliant(false)]
        public IConvertible Index { get; }

		/// <summary>
		/// Gets the list item label.
		/// </summary>
		/// <value>
		/// The label.
		/// </value>
		public string Label { get; }
    }
}

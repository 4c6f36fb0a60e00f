using AddIns.Frontend.WPF;
using Integration.Concepts;
using Torvoza.Galtenix.Revit.Classes;
using System.Collections.Generic;

namespace Torvoza.Galtenix.Revit
{
	/// <summary>
	/// Builds (flattens in effect) selection sets based on a hierarchical data structures in the Rvit API.
	/// Selection sets are used to display possible filters the user can choose from to the end user.
	/// These selections sets are aquired when the extention is started and are then stored in memory and served from there.
	/// </summary>
    public interface ISelectionBuilder
    {
        /// <summary>
        /// Each method flattens the given Revit items into filter selections shown to the user.
        /// </summary>
        IReadOnlyCollection<ExternalSelection> CreateInstanceSelection(
            IRevitCommandData data,
            IEnumerable<RevitInstance> instances);

        IReadOnlyCollection<ExternalSelection> CreateElementTypeSelection(
            IRevitCommandData data,
            IEnumerable<RevitElementType> elementTypes);

        IReadOnlyCollection<ExternalSelection> CreateSpatialElementSelection(
            IRevitCommandData data,
            IEnumerable<RevitSpatialElement> spatialElements);

        IReadOnlyCollection<ExternalSelection> CreateSystemSelection(IRevitCommandData data, IEnumerable<RevitSystem> systemElements);
    }
}

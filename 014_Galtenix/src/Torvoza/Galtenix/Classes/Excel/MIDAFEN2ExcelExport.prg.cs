using Vulcan;
using Vulcan.VO;
using Vulcan.Internal;

namespace Torvoza.Galtenix.Classes.Excel
{
	using global::Torvoza.Galtenix.Library;
	using static global::Infrastructure.Utils;
	using global::Infrastructure.Preferences;
	using global::Torvoza.Galtenix.Gui;
	using global::Torvoza.Galtenix.Library;
	using global::Torvoza.Galtenix.Language;
	using static global::Infrastructure.Utils;
	using global::Infrastructure.Preferences;
	using global::System.Windows.Forms;
	using global::Torvoza.Galtenix.Gui;
	using global::Evrevel.Enterprise.Manager.Geometry;
	using global::Torvoza.Galtenix.Library;
	using global::SYVARO.ExcelExport;
	using global::Torvoza.Galtenix.Language;
	using global::Torvoza.Galtenix.Classes.Excel;

	/// <summary>The VoFunctions class.</summary>
	public static partial class VoFunctions
	{
	}
	
}

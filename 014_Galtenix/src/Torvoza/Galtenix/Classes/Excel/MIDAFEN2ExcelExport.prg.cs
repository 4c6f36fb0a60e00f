using Vulcan;
using Vulcan.Windows;
using Vulcan.VO;
using Vulcan.Internal;
using static Vulcan.__VulcanXpp;

namespace Torvoza.Galtenix.Classes.Excel
{
	using global::Torvoza.Galtenix.Gui.Utils;
	using global::Torvoza.Galtenix.Classes.Folders;
	using global::Torvoza.Galtenix.Classes.DatabaseFolders;
	using global::Torvoza.Galtenix.Classes.Gui;
	using global::Torvoza.Galtenix.Frontend.Controls.WPF.GridListView;
	using global::Torvoza.Galtenix.Frontend.Controls.WPF.GraphBuilder.Graph;
	using global::Torvoza.Galtenix.Library;
	using global::Torvoza.Galtenix.Domain;
	using global::Infrastructure.Utils;
	using global::Infrastructure.Preferences;
	using global::Torvoza.Galtenix.Gui;
	using global::Torvoza.Galtenix.Gui.Utils;
	using global::Torvoza.Galtenix.Classes.Folders;
	using global::Torvoza.Galtenix.Classes.DatabaseFolders;
	using global::Torvoza.Galtenix.Classes.Gui;
	using global::Torvoza.Galtenix.Frontend.Controls.WPF.GraphBuilder.Graph;
	using global::Torvoza.Galtenix.Library;
	using global::Torvoza.Galtenix.Domain;
	using global::Torvoza.Galtenix.Language;
	using global::Infrastructure.Utils;
	using global::Torvoza.Galtenix.Domain.Interfaces;
	using global::Infrastructure.Preferences;
	using global::System.Windows.Forms;
	using global::Torvoza.Galtenix.Gui;
	using global::Evrevel.Enterprise.Manager.Geometry;
	using global::Torvoza.Galtenix.Gui.Utils;
	using global::Torvoza.Galtenix.Classes.Gui;
	using global::Torvoza.Galtenix.Classes.DatabaseFolders;
	using global::Torvoza.Galtenix.Library;
	using global::Torvoza.Galtenix.Domain;
	using global::SYVARO.ExcelExport;
	using global::SYVARO.MidafenTable;
	using global::Torvoza.Galtenix.Classes.SubFolders;
	using global::Torvoza.Galtenix.Language;
	using global::Torvoza.Galtenix.Common.Extensions;
	using global::Torvoza.Galtenix.Classes.Excel;

	/// <summary>The VoFunctions class.</summary>
	public static partial class VoFunctions
	{
	}
	
}

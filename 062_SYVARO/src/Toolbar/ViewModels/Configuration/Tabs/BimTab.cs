/*
 * Builds the BIM toolbar tab as five button groups: model connection, 3D viewer, article
 * synchronization, match reports and systems. The constructor stores the mediator scope, the
 * project, the IFC connection status and the command factory. OnBuildGroups reads them to create
 * each button's command, either directly from the scope or through commandFactory.Create. Each
 * group after the connection group gets its own VisibilityRules instance holding a
 * HideIfNotConnectedToIFCRule over the same projectBase, so those groups share one condition
 * without sharing a rules object. The tab itself adds no tab-level rules.
 */
using System.Collections.Generic;
using Desktop.Common.Commands;
using Desktop.Common.Notification;
using Desktop.Common.Toolbar.Controls;
using Domain;
using Frontend.Infrastructure;
using Infrastructure.Data;
using Integration.Concepts;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Language;
using SYVARO.ExternalSystems.Commands;
using ArticleMatchResultCommand = Desktop.Ifc.Commands.ArticleMatchResultCommand;
using OpenImportSystemsCommand = Desktop.Ifc.Commands.OpenImportSystemsCommand;
using RoomMatchResultCommand = Desktop.Ifc.Commands.RoomMatchResultCommand;
using SynchronizeArticleWithIfcCommand = Desktop.Ifc.Commands.SynchronizeArticleWithIfcCommand;
using SystemMatchResultCommand = Desktop.Ifc.Commands.SystemMatchResultCommand;
using OccurrenceComparisonListViewModel = Desktop.Common.Occurrences.ExternalComparison.OccurrenceMatchListInArticlePerspectivePaneViewModel;
using SYVARO.VisibilityRules;
using IfcViewerViewModel = Desktop.Ifc.IfcViewerViewModel;

namespace SYVARO.Toolbar.ViewModels.Configuration.Tabs
{
	public class BimTab : ToolbarTabViewModel
	{
		private readonly IUserPermission currentUser;
		private readonly ISqlExecuter executer;
		private readonly IIfcConnectionStatus ifcConnectionStatus;
		/// <summary>
		/// The project is handed to every visibility rule built in OnBuildGroups; no button command
		/// receives it.
		/// </summary>
		private readonly ProjectBase projectBase;
		/// <summary>
		/// Builds the current generation's commands in the perspective of this toolbar.
		/// </summary>
		private readonly ICommandFactory commandFactory;
		/// <summary>
		/// The same mediator instance is passed to every button and to every command constructed
		/// here with new, so all controls on this tab are bound to one scope.
		/// </summary>
		private readonly Mediator scope;

		/// <summary>
		/// The tab type and focus behavior are fixed in the base call rather than injected, so
		/// every instance registers as TabType.Bim with TabFocusBehavior.IsAlwaysVisible.
		/// </summary>
		public BimTab(Mediator scope,
					  ProjectBase projectBase,
					  IIfcConnectionStatus ifcConnectionStatus,
					  ISqlExecuter executer,
					  IUserPermission currentUser,
					  ICommandFactory commandFactory)
			: base(TabType.Bim, TabFocusBehavior.IsAlwaysVisible)
		{
			this.scope = scope;
			this.commandFactory = commandFactory;
			this.projectBase = projectBase;
			this.ifcConnectionStatus = ifcConnectionStatus;
			this.executer = executer;
			this.currentUser = currentUser;
			// The header text is looked up by language key once, when the tab is constructed.
			Header = Language.GetLang("LANG_BIM");
		}

		/// <summary>
		/// Groups are returned in the order they are added: connection, viewer, articles, match
		/// reports, systems.
		/// </summary>
		protected override IEnumerable<IToolbarGroupViewModel> OnBuildGroups()
		{
			List<ToolbarGroupViewModel> groups = new List<ToolbarGroupViewModel>();

			// The connection group is the only one here created without a rule set argument.
			// Reconnect and Connect share the CloudAdd60 icon, so only their tooltips tell them
			// apart.
			groups.Add(new ToolbarGroupViewModel(
				new ToolbarButtonViewModel[]
				{
					new ToolbarButtonViewModel(scope, new ReconnectToModelCommand(scope), "common", "CloudAdd60")
					{
						UseLargeIcon = true,
						ToolTipConstant = "LANG_TOOLTIP_RECONNECT"
					},
					new ToolbarButtonViewModel(scope, new ConnectToModelCommand(scope), "common", "CloudAdd60")
					{
						UseLargeIcon = true,
						ToolTipConstant = "LANG_TOOLTIP_CONNECT"
					},
					new ToolbarButtonViewModel(scope, new DisconnectFromModelCommand(scope), "common", "CloudDelete60")
					{
						UseLargeIcon = true,
						ToolTipConstant = "LANG_TOOLTIP_DISCONNECT"
					}
				})
			{
				Header = Language.GetLang("LANG_MODEL_CONNECTION"),
				LargeImageSource = Frontend.WPF.Icons.IconManager.GetCommonImage("Bim32")
			});

			// Each group gets a freshly built VisibilityRules object, even though the viewer,
			// article, match-report and system groups all add the same rule type. With one shared
			// instance, any later Add on it would show up in every group.
			Desktop.Common.VisibilityRules.VisibilityRules viewerRules = new Desktop.Common.VisibilityRules.VisibilityRules(null);
			viewerRules.Add(new HideIfNotConnectedToIFCRule(projectBase));

			// Only the two toggle commands, for IFC spaces and for occurrence highlighting,
			// receive ifcConnectionStatus. The other viewer commands are built from the scope
			// alone.
			groups.Add(new ToolbarGroupViewModel(
				new ToolbarButtonViewModel[]
				{
					new TogglePaneButtonViewModel<IfcViewerViewModel>(scope, Language.GetLang("LANG_IFC_VIEWER"), null)
					{
						// The pane toggle sets its icon through the IconGroup and Icon properties
						// instead of constructor arguments. IsolateCommand's button below uses an
						// Image file name instead.
						IconGroup = "common",
						Icon = "Bim32",
						UseLargeIcon = true,
						ToolTipConstant = "LANG_TOOLTIP_3D_VIEWER"
					},
					new ToolbarButtonViewModel(scope, new ZoomInTopCommand(scope), "common", "ZoomIn60")
					{
						UseLargeIcon = true,
						ToolTipConstant = "LANG_TOOLTIP_ZOOM_TOP"
					},
					new ToolbarButtonViewModel(scope, new ZoomOutCommand(scope), "common", "ZoomOut60")
					{
						UseLargeIcon = true,
						ToolTipConstant = "LANG_TOOLTIP_ZOOM_OUT"
					},
					new ToolbarButtonViewModel(scope, new CreateImageFromViewerCommand(scope), "file", "FileImage60")
					{
						UseLargeIcon = true,
						ToolTipConstant = "LANG_TOOLTIP_SAVE_AS_IMAGE"
					},
					new ToolbarButtonViewModel(scope, new ZoomInClipCommand(scope), "common", "ZoomIn60")
					{
						UseLargeIcon = true,
						ToolTipConstant = "LANG_TOOLTIP_ZOOM_IN_CUT"
					},
					new ToolbarButtonViewModel(scope, new IsolateCommand(scope))
					{
						Image = "camera-view.png",
						UseLargeIcon = true,
						ToolTipConstant = "LANG_TOOLTIP_ISOLATE"
					},
					new RefreshableToolbarButtonViewModel(scope, new ToggleIfcSpacesCommand(scope, ifcConnectionStatus), "show.png", "hide.png")
					{
						UseLargeIcon = true,
						ToolTipConstant = "LANG_TOOLTIP_HIDE_SPACES"
					},
					new RefreshableIconToolbarButtonViewModel(scope, new ToggleHighlightOccurrencesInRoomCommand(scope, ifcConnectionStatus), "occurrence", "OccurrenceInRoom32", "Occurrence32")
					{
						UseLargeIcon = true,
						ToolTipConstant = "LANG_TOOLTIP_HIGHLIGHT_OCCURRENCES"
					}
				}, 0, viewerRules)
			{
				Header = Language.GetLang("LANG_VIEWER"),
				LargeImageSource = Frontend.WPF.Icons.IconManager.GetCommonImage("Bim32")
			});

			Desktop.Common.VisibilityRules.VisibilityRules articleRules = new Desktop.Common.VisibilityRules.VisibilityRules(null);
			articleRules.Add(new HideIfNotConnectedToIFCRule(projectBase));

			// The article group holds one button, and its synchronize command comes from the
			// factory rather than being constructed directly like the viewer commands.
			groups.Add(new ToolbarGroupViewModel(
				new ToolbarButtonViewModel[]
				{
					new ToolbarButtonViewModel(scope, commandFactory.Create<SynchronizeArticleWithIfcCommand>(), "common", "Synchronize60")
					{
						UseLargeIcon = true,
						ToolTipConstant = "LANG_TOOLTIP_SYNCHRONIZE_WITH_MODEL"
					}
				}, 0, articleRules)
			{
				Header = Language.GetLang("LANG_ARTICLES"),
				LargeImageSource = Frontend.WPF.Icons.IconManager.GetCommonImage("Synchronize60")
			});

			Desktop.Common.VisibilityRules.VisibilityRules matchReportRules = new Desktop.Common.VisibilityRules.VisibilityRules(null);
			matchReportRules.Add(new HideIfNotConnectedToIFCRule(projectBase));

			// Both match-result commands come from the factory. The third button toggles the
			// occurrence comparison list pane, referred to here through the
			// OccurrenceComparisonListViewModel alias.
			groups.Add(new ToolbarGroupViewModel(
				new ToolbarButtonViewModel[]
				{
					new ToolbarButtonViewModel(scope, commandFactory.Create<ArticleMatchResultCommand>())
					{
						Image = "Link_30.png",
						UseLargeIcon = true,
						ToolTipConstant = "LANG_TOOLTIP_ITEM_MATCH"
					},
					new ToolbarButtonViewModel(scope, commandFactory.Create<RoomMatchResultCommand>())
					{
						Image = "Link_30.png",
						UseLargeIcon = true,
						ToolTipConstant = "LANG_TOOLTIP_ROOM_MATCH"
					},
					new TogglePaneButtonViewModel<OccurrenceComparisonListViewModel>(
						scope, Language.GetLang("LANG_OCCURRENCE_COMPARISON_LIST"), null)
					{
						Image = "Link_30.png",
						UseLargeIcon = true,
						ToolTipConstant = "LANG_OCCURRENCE_COMPARISON_LIST_TOOLTIP"
					}
				}, 0, matchReportRules)
			{
				Header = Language.GetLang("LANG_MATCH_REPORTS"),
				LargeImageSource = Frontend.WPF.Icons.IconManager.GetCommonImage("Synchronize60")
			});

			// The import button carries its own importRules with a
			// HideIfCantImportSystemsFromIFCRule, set on the button itself. The group as a whole
			// gets systemRules with the connection rule.
			Desktop.Common.VisibilityRules.VisibilityRules importRules = new Desktop.Common.VisibilityRules.VisibilityRules(null);
			importRules.Add(new HideIfCantImportSystemsFromIFCRule(projectBase));

			Desktop.Common.VisibilityRules.VisibilityRules systemRules = new Desktop.Common.VisibilityRules.VisibilityRules(null);
			systemRules.Add(new HideIfNotConnectedToIFCRule(projectBase));

			groups.Add(new ToolbarGroupViewModel(
				new ToolbarButtonViewModel[]
				{
					new ToolbarButtonViewModel(scope, commandFactory.Create<OpenImportSystemsCommand>())
					{
						Image = "Arrow_Left_30.png",
						UseLargeIcon = true,
						ToolTipConstant = "LANG_TOOLTIP_IMPORT_IFC",
						VisibilityRules = importRules
					},
					new ToolbarButtonViewModel(scope, commandFactory.Create<SystemMatchResultCommand>())
					{
						Image = "Link_30.png",
						UseLargeIcon = true,
						ToolTipConstant = "LANG_TOOLTIP_SYSTEM_MATCH"
					}
				}, 0, systemRules)
			{
				Header = Language.GetLang("LANG_SYSTEMS"),
				LargeImageSource = Frontend.WPF.Icons.IconManager.GetCommonImage("Synchronize60")
			});

			return groups;
		}

		/// <summary>
		/// Returns a new empty list on each call, so this tab contributes no tab-level visibility
		/// rules. All hiding here is defined per group or per button.
		/// </summary>
		protected override IEnumerable<Desktop.Common.IVisibilityRule> OnBuildRules()
		{
			return new List<Desktop.Common.IVisibilityRule>();
		}
	}
}

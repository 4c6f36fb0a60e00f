/*
 * Builds the right-click menu for a node in the reports tree. GetContextMenu picks a builder by
 * the node's view model type. Each builder asks the command factory for a set of commands and adds
 * admin-only commands where user permission allows. CreateMenuItemsFor then wraps the commands as
 * WPF menu items that pass the node as the command parameter. Favorite levels, built-in levels and
 * unmatched types get null instead of a menu.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Desktop.Common.Commands;
using Desktop.Reports.ExcelExport;
using Desktop.Reports.ExcelExport.Commands;
using Desktop.Reports.ReportViewModels;
using Desktop.Reports.Toolbar.ToolbarCommands;
using Domain;

namespace Desktop.Reports.Commands.ContextMenuItemsCommands
{
	class ReportContextMenuCommandFactory : IReportContextMenuCommandFactory
	{
		private readonly ICommandFactory commandFactory;
		private readonly IUserPermission userPermission;

		public ReportContextMenuCommandFactory(ICommandFactory commandFactory, IUserPermission userPermission)
		{
			this.commandFactory = commandFactory;
			this.userPermission = userPermission;
		}

		/// <summary>
		/// C# takes the first matching case, so a derived view model type has to be listed above
		/// its base type to reach its own builder; reordering cases can silently change which menu
		/// a node gets.
		/// </summary>
		public IEnumerable<MenuItem> GetContextMenu(ReportTreeItemViewModel vm)
		{
			switch (vm)
			{
				case FavoriteLevelViewModel _:
				case BuiltInReportLevelViewModel _:
				case BuiltInExcelLevelViewModel _:
					// Null rather than an empty list: these nodes get no menu items at all.
					return null;
				case ExcelExportRootCustomLevelViewModel excelExportLevel:
					return GetContextMenuForExcelExportProjectLevelRoot(excelExportLevel);
				case PdfRootCustomReportLevelViewModel pdfExportLevel:
					return GetContextMenuForProjectLevelRoot(pdfExportLevel);
				case ExcelExportProjectReportLevelViewModel excelExportLevel:
					return GetContextMenuForExcelExportLevels(excelExportLevel);
				case PdfProjectReportLevelViewModel pdfProjexpLevel:
					return GetContextMenuForPdfProjectLevels(pdfProjexpLevel);
				case ExcelExportViewModel excelExport:
					return GetContextMenuForExcelReports(excelExport);
				case PdfFavoriteViewModel pdfFavorite:
					return GetContextMenuForPdfFavoriteReport(pdfFavorite);
				case PdfReportViewModel pdfReport:
					return GetContextMenuForPdfReports(pdfReport);
				case ExcelFavoriteViewModel excelFavorite:
					return GetContextMenuForExcelFavorites(excelFavorite);
				default:
					return null;
			}
		}

		/// <summary>
		/// CommandParameter is the tree node itself, so each command acts on the node the menu was
		/// opened on. ToList runs the projection once, so every enumeration sees the same MenuItem
		/// instances.
		/// </summary>
		private static IReadOnlyCollection<MenuItem> CreateMenuItemsFor(IEnumerable<IDesktopCommand> commands,
			ReportTreeItemViewModel treeItem)
		{
			return commands.Select(command => new MenuItem
			{
				Header = command.Title, 
				Command = command, 
				CommandParameter = treeItem, 
				VerticalContentAlignment = VerticalAlignment.Center, 
				HorizontalContentAlignment = HorizontalAlignment.Center
			}).ToList();
		}

		/// <summary>
		/// Excel favorites get the copy, edit and remove report commands plus favorite add and
		/// remove; admins also get the shared-favorite command.
		/// </summary>
		private IEnumerable<MenuItem> GetContextMenuForExcelFavorites(ExcelFavoriteViewModel excelFavorite)
		{
			var commands = new List<IDesktopCommand>
			{
				commandFactory.Create<CopyExcelReportCommand>(),
				commandFactory.Create<EditExcelReportCommand>(),
				commandFactory.Create<RemoveExcelReportCommand>(),
				commandFactory.Create<AddExcelFavoriteCommand>(),
				commandFactory.Create<RemoveExcelFavoriteCommand>()
			};

			if (userPermission.IsAdmin)
			{
				commands.Add(commandFactory.Create<AddSharedExcelFavoriteCommand>());
				commands.Add(commandFactory.Create<RemoveExcelFavoriteCommand>());
			}

			return CreateMenuItemsFor(commands, excelFavorite);
		}

		/// <summary>
		/// Built-in reports get only save-as and the favorite commands, while user reports also get
		/// edit and delete. Admins get the shared-favorite command in both cases.
		/// </summary>
		private IEnumerable<MenuItem> GetContextMenuForPdfReports(PdfReportViewModel pdfReport)
		{
			var commands = !pdfReport.Report.BuiltIn
				? new List<IDesktopCommand>
				{
					commandFactory.Create<SaveReportAsCommand>(),
					commandFactory.Create<EditReportCommand>(),
					commandFactory.Create<DeleteReportCommand>(),
					commandFactory.Create<AddPdfFavoriteCommand>(),
					commandFactory.Create<RemovePdfFavoriteCommand>()
				}
				: new List<IDesktopCommand>
				{
					commandFactory.Create<SaveReportAsCommand>(),
					commandFactory.Create<AddPdfFavoriteCommand>(),
					commandFactory.Create<RemovePdfFavoriteCommand>()
				};

			if (userPermission.IsAdmin)
			{
				commands.Add(commandFactory.Create<AddSharedPdfFavoriteCommand>());
			}

			return CreateMenuItemsFor(commands, pdfReport);
		}

		/// <summary>
		/// Favorites get the full editable list without checking BuiltIn, unlike plain PDF reports.
		/// </summary>
		private IEnumerable<MenuItem> GetContextMenuForPdfFavoriteReport(PdfFavoriteViewModel pdfFavorite)
		{
			var commands = new List<IDesktopCommand>
			{
				commandFactory.Create<SaveReportAsCommand>(),
				commandFactory.Create<EditReportCommand>(),
				commandFactory.Create<DeleteReportCommand>(),
				commandFactory.Create<AddPdfFavoriteCommand>(),
				commandFactory.Create<RemovePdfFavoriteCommand>()
			};

			if (userPermission.IsAdmin)
			{
				commands.Add(commandFactory.Create<AddSharedPdfFavoriteCommand>());
			}

			return CreateMenuItemsFor(commands, pdfFavorite);
		}

		/// <summary>
		/// Plain Excel exports get copy, edit and remove but no favorite commands.
		/// </summary>
		private IEnumerable<MenuItem> GetContextMenuForExcelReports(ExcelExportViewModel excelExport)
		{
			return CreateMenuItemsFor(new List<IDesktopCommand>
			{
				commandFactory.Create<CopyExcelReportCommand>(),
				commandFactory.Create<EditExcelReportCommand>(),
				commandFactory.Create<RemoveExcelReportCommand>()
			}, excelExport);
		}

		/// <summary>
		/// The PDF root only creates folders; rename and delete appear only on the project levels
		/// below it.
		/// </summary>
		private IEnumerable<MenuItem> GetContextMenuForProjectLevelRoot(PdfRootCustomReportLevelViewModel reportLevel)
		{
			return CreateMenuItemsFor(new List<IDesktopCommand>
			{
				commandFactory.Create<NewFolderCommand>(),
			}, reportLevel);
		}

		/// <summary>
		/// The Excel root offers the advanced editor next to folder creation.
		/// </summary>
		private IEnumerable<MenuItem> GetContextMenuForExcelExportProjectLevelRoot(ExcelExportRootCustomLevelViewModel excelExportLevel)
		{
			return CreateMenuItemsFor(new List<IDesktopCommand>
			{
				commandFactory.Create<NewExcelExportFolderCommand>(),
				commandFactory.Create<OpenAdvancedEditorCommand>()
			}, excelExportLevel);
		}

		/// <summary>
		/// Excel project levels add rename and delete to the root's commands.
		/// </summary>
		private IReadOnlyCollection<MenuItem> GetContextMenuForExcelExportLevels(ExcelExportProjectReportLevelViewModel excelExportLevel)
		{
			return CreateMenuItemsFor(new List<IDesktopCommand>
			{
				commandFactory.Create<NewExcelExportFolderCommand>(),
				commandFactory.Create<RenameExcelExportFolderCommand>(),
				commandFactory.Create<DeleteExcelExportFolderCommand>(),
				commandFactory.Create<OpenAdvancedEditorCommand>()
			}, excelExportLevel);
		}

		/// <summary>
		/// PDF project levels add rename and delete to folder creation, with no editor command.
		/// </summary>
		private IEnumerable<MenuItem> GetContextMenuForPdfProjectLevels(PdfProjectReportLevelViewModel reportLevel)
		{
			return CreateMenuItemsFor(new List<IDesktopCommand>
			{
				commandFactory.Create<NewFolderCommand>(),
				commandFactory.Create<RenamePdfFolderCommand>(),
				commandFactory.Create<DeletePdfFolderCommand>(),
			}, reportLevel);
		}
	}
}

/*
 * Runs the Excel export management dialog: a tree of exports with their pages and data sources, a
 * toolbar of create, copy, delete and refresh actions, and a detail pane for the selected node.
 * The constructor loads the lists the user may see, builds the tree and toolbar, and subscribes to
 * each toolbar event. Those handlers update the tree's lists and move the selection to the
 * affected item. Selecting a node goes through CanChangeDetail, which can offer to save a dirty
 * detail, then builds the matching detail view model. It records the selection in one of the
 * export, page or data source fields and passes it to the toolbar. Detail's setter disposes the
 * previous pane and moves the Reload subscription, which refreshes the tree selection.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Input;
using Desktop.Common.ExcelExport.Views;
using Desktop.Common.ViewModels;
using ISaveable = Desktop.Common.ViewModels.ISaveable;
using Domain;
using Domain.Services.ExcelExports;
using Frontend.Controls.WPF.TreeView;
using Frontend.Infrastructure;
using Frontend.Infrastructure.Commands;
using Frontend.WPF.ViewModel;
using Infrastructure.Data;
using Infrastructure.ORM;
using Infrastructure.ORM.Persistence;
using Languages;

namespace Desktop.Common.ExcelExport.ViewModels
{
    public class ExcelExportDialogViewModel : ViewModelBase<ExcelExportDialogView>
    {
        private readonly IUser user;
        private ExcelExportsTreeViewModel treeView;
        private readonly ToolbarViewModel toolbar;
        /// <summary>
        /// The pane for the selected node. Replace it only through the Detail property, so the old
        /// pane is unsubscribed and disposed.
        /// </summary>
        private IExcelDetail detail;
        private readonly ISqlExecuter sqlExecuter;
        private readonly IExcelExportFileService excelFileService;
        private readonly IDbItemMapperBuilderFactory builderFactory;
        private readonly IDbItemPersisterFactory persisterFactory;

        /// <summary>
        /// A targetExportId of -1 means no initial selection. Any other value selects the export
        /// with that Id if it is among the loaded exports.
        /// </summary>
        public ExcelExportDialogViewModel(ExcelExportDialogView view, IUser user, int targetExportId = -1) : base(view)
        {
            this.user = user;

            sqlExecuter = DI.Container.Instance.Get<ISqlExecuter>();
            builderFactory = DI.Container.Instance.Get<IDbItemMapperBuilderFactory>();
            persisterFactory = DI.Container.Instance.Get<IDbItemPersisterFactory>();

            excelFileService = new ExcelExportFileService(sqlExecuter);

            // The wait cursor covers the database loading below and is cleared once the tree and
            // toolbar are built.
            System.Windows.Input.Mouse.OverrideCursor = Cursors.Wait;

            TreeView = new ExcelExportsTreeViewModel(this.user)
            {
                Exports = GetExportsWithPermissions(),
                Pages = builderFactory.Get<Domain.ExcelExportPage>().GetAllItems().ToList(),
                DataSources = builderFactory.Get<ExcelExportDataSource>().GetAllItems().ToList()
            };

            // The toolbar gets these delegates instead of the dialog. One reports whether the
            // current detail has unsaved edits; the other lists a page's data sources from the
            // tree's current list.
            Func<bool> areEllipseablesDirty = () => (Detail as ISaveable)?.IsDirty == true;

            Func<Domain.ExcelExportPage, IEnumerable<ExcelExportDataSource>> getDataSourcesForPage = page =>
                TreeView.DataSources.Where(dataSource => dataSource.PageId == page.Id).ToList();

            toolbar = new ToolbarViewModel(sqlExecuter, 
                                            builderFactory,
                                            persisterFactory,
                                            areEllipseablesDirty,
                                            getDataSourcesForPage);
            toolbar.ExportCreated += export =>
            {
                // New exports are named from the localized export text plus the next count. With
                // three exports loaded, the new one gets the suffix 4, formatted with the
                // invariant culture.
                export.Name = $"{Language.GetLang("LANG_EXPORT")} {(treeView.Exports.Count + 1).ToString(CultureInfo.InvariantCulture)}";
                TreeView.Exports.Add(export);
                treeView.Refresh();
                // The item is added to the tree's list and refreshed before the save prompt, so
                // its node exists when it is selected.
                if (CanChangeDetail())
                {
                    ChangeDetailTo(export);
                    treeView.SetSelectionTo(export);
                }
            };

            toolbar.ExportCopied += export =>
            {
                // A copied export can bring pages and data sources along, so all three lists are
                // reloaded from the database instead of adding one item.
                TreeView.Exports = GetExportsWithPermissions();
                TreeView.Pages = builderFactory.Get<Domain.ExcelExportPage>().GetAllItems().ToList();
                TreeView.DataSources = builderFactory.Get<ExcelExportDataSource>().GetAllItems().ToList();

                treeView.Refresh();
                if (CanChangeDetail())
                {
                    ChangeDetailTo(export);
                    treeView.SetSelectionTo(export);
                }
            };

            toolbar.ExportDeleted += export =>
            {
                treeView.Exports.Remove(export);
                treeView.Refresh();
                // After a delete the toolbar is given an empty selection; the detail pane is left
                // as it was.
                toolbar.SetSelection(null, null, null);
            };

            toolbar.ExportPageCreated += page =>
            {
                treeView.Pages.Add(page);
                treeView.Refresh();
                if (CanChangeDetail())
                {
                    ChangeDetailTo(page);
                    treeView.SetSelectionTo(page);
                }
            };

            toolbar.ExportPageCopied += page =>
            {
                // A copied page leads to selecting its owning export, found by ExcelExportId.
                // First throws if that export is not in the tree's list.
                var export = treeView.Exports.First(e => e.Id == page.ExcelExportId);
                if (CanChangeDetail())
                {
                    ChangeDetailTo(export);
                    treeView.SetSelectionTo(export);
                }
            };

            toolbar.Refresh += page =>
            {
                // The toolbar's Refresh reloads all three lists from the database, then reselects
                // the page it passed.
                treeView.Exports = GetExportsWithPermissions();
                treeView.Pages = builderFactory.Get<Domain.ExcelExportPage>().GetAllItems().ToList();
                treeView.DataSources = builderFactory.Get<ExcelExportDataSource>().GetAllItems().ToList();
                treeView.Refresh();
                treeView.SetSelectionTo(page);
            };

            toolbar.ExportPageDeleted += page =>
            {
                treeView.Pages.Remove(page);
                treeView.Refresh();
                // After a page delete the detail moves to the owning export directly, without
                // going through CanChangeDetail.
                var export = treeView.Exports.First(e => e.Id == page.ExcelExportId);
                ChangeDetailTo(export);
                treeView.SetSelectionTo(export);
            };


            toolbar.DataSourceCreated += source =>
            {
                TreeView.DataSources.Add(source);
                treeView.Refresh();
                if (CanChangeDetail())
                {
                    ChangeDetailTo(source);
                    treeView.SetSelectionTo(source);
                }
            };

            toolbar.DataSourceDeleted += source =>
            {
                treeView.DataSources.Remove(source);
                // Deleting a data source clears the detail, which disposes it, then selects the
                // page it belonged to, found by PageId.
                Detail = null;
                treeView.Refresh();
                treeView.SetSelectionTo(treeView.Pages.First(e => e.Id == source.PageId));
            };

            TreeView.Refresh();
            // FirstOrDefault passes null to SetSelectionTo when no loaded export has the requested
            // Id.
            if (targetExportId != -1)
                treeView.SetSelectionTo(treeView.Exports.FirstOrDefault(x => x.Id == targetExportId));


            Mouse.OverrideCursor = null;
            CloseCommand = new DelegateCommand(args => Close(), args => CanClose());
        }

        public ICommand CloseCommand { get; }

        public Action<object> CloseEventHandler { get; set; }
        public ToolbarViewModel Toolbar => toolbar;
        public ExcelExportsTreeViewModel TreeView
        {
            get { return treeView; }
            set
            {
                treeView = value;
                // Reapplies GetCurrentSelection; during construction nothing is selected yet, so
                // this passes null. Every assignment subscribes the three selection events on the
                // new tree.
                treeView.SetSelectionTo(GetCurrentSelection());
                value.ExportPageSelected += OnExportPageSelected;
                value.ExportSelected += OnExportSelected;
                value.DataSourceSelected += OnDataSourceSelected;
                Notify(() => TreeView);
            }
        }

        public IExcelDetail Detail
        {
            get { return detail; }
            set
            {
                // The outgoing detail loses its Reload handler and is disposed before the new one
                // is stored, so only the shown pane can trigger a tree refresh.
                if (detail != null)
                {
                    detail.Reload -= OnReload;
                    detail.Dispose();
                }

                detail = value;
                if (detail != null)
                    value.Reload += OnReload;

                Notify(() => Detail);
            }
        }

        private Domain.ExcelExport export;
        /// <summary>
        /// Export, Page and DataSource are write-only and keep the selection exclusive. Each one
        /// clears the other two fields and pushes export, page and data source to the toolbar. For
        /// a page or data source, the export is looked up by Id.
        /// </summary>
        private Domain.ExcelExport Export
        {
            set
            {
                export = value;
                page = null;
                dataSource = null;
                toolbar.SetSelection(export, page, dataSource);
            }
        }

        private Domain.ExcelExportPage page;
        private Domain.ExcelExportPage Page
        {
            set
            {
                page = value;
                export = null;
                dataSource = null;
                toolbar.SetSelection(GetExcelExportWithId(page.ExcelExportId), page, dataSource);
            }
        }

        private ExcelExportDataSource dataSource;
        private ExcelExportDataSource DataSource
        {
            set
            {
                dataSource = value;
                page = null;
                export = null;
                toolbar.SetSelection(GetExcelExportWithId(dataSource.ExportId), page, dataSource);
            }
        }

        protected override void HandleWindowClosing()
        {
            if (CloseEventHandler != null)
                CloseEventHandler(null);
        }

        /// <summary>
        /// Scans every tree node, keeps those holding an export, and returns the first with the
        /// given Id, or null when none matches.
        /// </summary>
        private Domain.ExcelExport GetExcelExportWithId(int excelExportId)
        {
            return treeView.TreeView.AllItems.ToList()
                .Where(i => i.Item is Domain.ExcelExport)
                .Select(i => (Domain.ExcelExport)i.Item)
                .FirstOrDefault(e => e.Id == excelExportId);
        }

        private bool CanChangeDetail()
        {
            var saveable = Detail as ISaveable;
            // A prompt appears only when the detail is saveable, dirty and its save command can
            // run. Yes executes the save, No skips it, and both then refresh the tree selection.
            if (saveable != null && saveable.IsDirty && Detail.SaveCommand.CanExecute(null))
            {
                MessageBoxResult result = AskFor(Language.GetLang("LANG_CONFIRM_SAVE"));
                if (result == MessageBoxResult.Yes)
                {
                    Detail.SaveCommand.Execute(null);
                    OnReload();
                    return true;
                }

                if (result == MessageBoxResult.No)
                {
                    OnReload();
                    return true;
                }
            }

            return true;
        }

        private List<Domain.ExcelExport> GetExportsWithPermissions()
        {
            List<Domain.ExcelExport> exports;
            // Admins get every export; other users get those they created or that are shared. Both
            // lists are then narrowed to exports the permission service lets this user run.
            if (user.IsAdmin)
            {
                exports = builderFactory.Get<Domain.ExcelExport>().GetAllItems().ToList();
            }
            else
            {
                exports = builderFactory.Get<Domain.ExcelExport>()
                    .Filter(f => f.Where(x => x.CreatedBy).IsEqualTo(user.UserName).Or(x => x.Shared).IsTrue())
                    .Including(x => x.CreatedBy)
                    .Get()
                    .ToList();
            }

            var exportPermissionService = new ExportPermissionService();
            return exports.Where(x => exportPermissionService.CanUserRunExport(x.Id, user)).ToList();
        }

        private void OnExportPageSelected(Domain.ExcelExportPage newPage)
        {
            if (CanChangeDetail())
                ChangeDetailTo(newPage);
        }

        private void ChangeDetailTo(Domain.ExcelExportPage newPage)
        {
            Detail = new ExcelExportPageDetailViewModel(new ExcelExportPageDetailView(), newPage, persisterFactory.Get<Domain.ExcelExportPage>());
            Page = newPage;
        }

        private void OnExportSelected(Domain.ExcelExport excelExport)
        {
            if (CanChangeDetail())
                ChangeDetailTo(excelExport);
        }

        private void ChangeDetailTo(Domain.ExcelExport excelExport)
        {
            var excelExportDetailViewModel = new ExcelExportDetailViewModel(new ExcelExportDetailView(), excelExport, excelFileService, persisterFactory);
            // Pages built from a newly saved template are added to the tree's list and shown
            // without reloading from the database.
            excelExportDetailViewModel.PagesCreated += pages =>
            {
                treeView.Pages.AddRange(pages);
                treeView.Refresh();
            };
            Detail = excelExportDetailViewModel;
            Export = excelExport;
        }

        private void OnDataSourceSelected(ExcelExportDataSource source)
        {
            if (CanChangeDetail())
            {
                // A TargetInvocationException from building the data source detail is shown as a
                // localized error box instead of propagating.
                try
                {
                    ChangeDetailTo(source);
                }
                catch (TargetInvocationException)
                {
                    System.Windows.MessageBox.Show(Language.GetLang("LANG_INVALID_EXCEL_EXPORT_DATA_SOURCE"), Language.GetLang("LANG_ERROR"), MessageBoxButton.OK, MessageBoxImage.Error);
                }
            }
        }

        private void ChangeDetailTo(ExcelExportDataSource source)
        {
            // Attribute data sources get the attribute editor; all others get the standard editor,
            // which also receives the user. The detail is built before DataSource is set, so a
            // constructor that throws leaves the selection fields and toolbar unchanged.
            if (source.IsAttribute)
                Detail = new DataSourceAttributesViewModel(new DataSourceAttributesView(), source, persisterFactory.Get<ExcelExportDataSource>());
            else
                Detail = new DataSourceStandardViewModel(new DataSourceStandardView(), source, user, persisterFactory.Get<ExcelExportDataSource>());

            DataSource = source;
        }

        private void OnReload()
        {
            // A Reload from the detail pane re-applies the tree's current selection.
            TreeView.TreeView.RefreshSelection();
        }

        private object GetCurrentSelection()
        {
            // The selection setters keep at most one of these three fields non-null, so only one
            // branch can return a value.
            if (export != null)
                return export;
            if (page != null)
                return page;
            if (dataSource != null)
                return dataSource;

            return null;
        }
    }
}

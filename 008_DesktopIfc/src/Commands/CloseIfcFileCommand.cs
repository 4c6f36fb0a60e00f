/*
 * Closes the IFC data source, first offering to save when the model has unsaved changes. The
 * source is found by scanning the registry's available data sources for the first IIfcDataSource,
 * not by taking the current one. If there is none, the command does nothing. The unsaved-change
 * flag comes from the injected IIfcFileStatus factory, which is called only when the source is
 * connected. An ApplicationException raised while saving or closing is shown as an error message
 * instead of propagating; other exception types are not caught.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Desktop.Common.Commands;
using Frontend.Infrastructure.Notification;
using Frontend.WPF.Services;
using Integration.Concepts.ConnectionStatus;
using Integration.Concepts.ExternalDataSources;
using Integration.Ifc;
using Languages;

namespace Desktop.Ifc.Commands
{
    public class CloseIfcFileCommand : DesktopCommand
    {
        private readonly IExternalDataSourceRegistry dataSourceRegistry;
        private readonly Func<IIfcFileStatus> fileStatusFunc;
        private readonly IMessageBoxService messageBoxService;

        public CloseIfcFileCommand(Mediator scope,
                                   IExternalDataSourceRegistry dataSourceRegistry,
                                   Func<IIfcFileStatus> fileStatusFunc,
                                   IMessageBoxService messageBoxService) : base(scope)
        {
            this.dataSourceRegistry = dataSourceRegistry;
            this.fileStatusFunc = fileStatusFunc;
            this.messageBoxService = messageBoxService;
            RefreshCanExecuteWhen(this.dataSourceRegistry.ConnectionChanged);
        }

        public override string Title => Language.GetLang("LANG_CLOSE");

        protected override bool CanExecuteCore(object parameter)
        {
            return dataSourceRegistry.IsConnected;
        }

        protected override void ExecuteCore(object parameter)
        {
            try
            {
                // FirstOrDefault yields null when no IFC source is registered, and the cast only
                // converts the matched item.
                var source = dataSourceRegistry.GetAvailableDataSources().FirstOrDefault(ds => ds is IIfcDataSource) as IIfcDataSource;
                if (source == null) return;

                if (source.IsConnected && fileStatusFunc().IfcFileHasChanged)
                {
                    // If the user declines, saving is skipped but Close still runs below, so the
                    // unsaved changes are dropped.
                    bool save = messageBoxService.Confirm(
                        Language.GetLang("LANG_CONFIRM_SAVING_IFC_MODEL_BEFORE_CLOSING_CONNECTION"),
                        Language.GetLang("LANG_CLOSING_IFC_CONNECTION"));

                    if (save) source.SaveConfirm();
                }

                source.Close();
            }
            catch (ApplicationException ex)
            {
                messageBoxService.Error(ex.Message);
            }
        }

        protected override IEnumerable<IStaticPermissionCheck> GetMinimumPermissions()
        {
            return EmptyPermissionChecks;
        }
    }
}

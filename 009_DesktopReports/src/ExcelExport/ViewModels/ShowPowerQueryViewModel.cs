/*
 * Supplies the Power Query text and API URL for the data source being edited in the current Excel
 * content view, plus the API username, and a command that copies a string to the clipboard.
 * PowerQuery and ApiUrl look up the current instance and its updated data source on every read and
 * pass it to DataSourceToPowerQuery. A NotImplementedException from that chain yields an empty
 * string instead of propagating.
 */
using System;
using System.Windows;
using System.Windows.Input;
using Frontend.Infrastructure.Commands;
using Frontend.WPF.ViewModel;
using Integration.Office.ExcelExport;

namespace Desktop.Reports.ExcelExport.ViewModels
{
    public class ShowPowerQueryViewModel : ViewModelBase
    {
        private readonly DataSourceToPowerQuery toPowerQuery;

        public ShowPowerQueryViewModel(DataSourceToPowerQuery toPowerQuery)
        {
            this.toPowerQuery = toPowerQuery;

            this.CopyToClipboardCommand = new DelegateCommand(
                o =>
                {
                    // Command parameters that are not strings are ignored.
                    if (o is string pq)
                    {
                        Clipboard.SetText(pq);
                    }
                });
        }

        public ICommand CopyToClipboardCommand { get; }

        public string PowerQuery
        {
            get
            {
                try
                {
                    var currentInstance = CurrentExcelContentViewModelDelegateManager.CurrentInstance();
                    // If there is no current instance or edit view model, null is passed to
                    // ToPowerQuery.
                    return this.toPowerQuery.ToPowerQuery(currentInstance?.EditDataSourceVm?.GetUpdatedDataSource());
                }
                catch (NotImplementedException)
                {
                    return string.Empty;
                }
            }
        }

        public string Username => this.toPowerQuery.GetApiUsername();

        public string ApiUrl
        {
            get
            {
                try
                {
                    var currentInstance = CurrentExcelContentViewModelDelegateManager.CurrentInstance();
                    return this.toPowerQuery.GetApiUrl(currentInstance?.EditDataSourceVm?.GetUpdatedDataSource());
                }
                catch (NotImplementedException)
                {
                    return string.Empty;
                }
            }
        }
    }
}

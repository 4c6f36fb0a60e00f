/*
 * Backs the form for a new export. It takes the first data source of the first page of the
 * selected export and lets the user choose that source's target type from the types available for
 * export. Choosing a type stores its mapped name and uses the type's display text as the name of
 * both the data source and the detail editor; CanOK turns true once a type is set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Domain;
using Frontend.Infrastructure.Notification;
using Frontend.WPF.ViewModel;

namespace Desktop.Reports.ExcelExport.ViewModels
{
  using ExcelExport = Domain.ExcelExport;

  public class NewExcelExportViewModel : ViewModelBase
  {
    private readonly Mediator scope;
    private readonly ExcelExport excelExport;
    public ExcelExportDataSource DataSource { get; set; }
    public ExcelExportDetailViewModel DetailViewModel { get; }
    public IEnumerable<Tuple<Type, string>> Types { get; }
    public bool CanOK => TargetType != null;
    public bool IsEditable => DetailViewModel.IsEditable;
 
    public Tuple<Type, string> TargetType
    {
      get
      {
        if (DataSource?.TargetType == null)
          return null;
        // First throws if the data source's type is not among Types.
        return Types.First(x => x.Item1 == DataSource.TargetType);
      }
      set
      {
        var name = NameToTypeMapping.GetNameForType(value.Item1);
        // Picking the same type again returns early, so names the user has changed are not
        // overwritten.
        if (DataSource.TargetTypeName == name)
          return;
        DataSource.TargetTypeName = name;
        DataSource.Name = value.Item2;
        DetailViewModel.Name = value.Item2;
        Notify(() => CanOK);
      }
    }

    public NewExcelExportViewModel(Mediator scope, 
      AvailableExportTypesForUserService availableTypesService, ExcelExportDetailViewModel editVm)
    {
      this.scope = scope;
      excelExport = scope.For<ExcelExport>().Selection.Get().FirstOrDefault();
      // This is null when no export is selected; with a selected export it needs at least one page
      // holding at least one data source.
      DataSource = excelExport?.Pages[0].DataSources[0];
      DetailViewModel = editVm;
      Types = availableTypesService.GetTypesForExport();
    }
  }
}

/*
 * View model for the group of systems that has no component in the model. The user gives the group
 * a base in one of two ways: by picking a classification entry in a dialog, or by picking an
 * existing occurrence from a searchable list. Either choice is written to the aggregate and fired
 * as an event. The labels and every system row are then refreshed, because whether a system is
 * enabled depends on that base.
 */
using System.Linq;
using Domain;
using Frontend.Controls.WPF.GridListView.Builders;
using Frontend.Controls.WPF.Lists;
using Frontend.Infrastructure;
using Frontend.Infrastructure.Commands;
using Frontend.Infrastructure.DI;
using Frontend.WPF.Dialogs;
using Frontend.WPF.ViewModel;
using Infrastructure.Data;
using Infrastructure.Extensions;
using Infrastructure.Notification;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Infrastructure.ORM.Property.Mapper;
using Infrastructure.Syntax;
using Integration.Import;
using Languages;
using Torvoza.Galtenix.Classes;
using Article = Domain.Article;
using DbFilter = Infrastructure.ORM.DbFilter;
using Occurrence = Domain.Occurrence;
using System.ComponentModel;
using Desktop.Common;
using Desktop.Common.Classification;
using Desktop.Common.Classification.Views;
using Desktop.Common.Dialogs.EntitySelection.Single;
using Domain.Services;
using Torvoza.Galtenix.Library;

namespace AddIns.Revit.Import.Instances.ContextSystem.UI.ChooseSystemsToImport {
    // The enclosing AddIns holds 027's planned occurrence types of the same names.
    using IAmPlannedOccurrence = Integration.Import.IAmPlannedOccurrence;

  public class NoBaseComponentVM : SystemAggregateVM  {
    private readonly InModelSystemsAggregate dataModel;
    private readonly IItemPropertyMapperFactory itemPropertyMapperFactory;
    private readonly IInjectionFactory<IColumnBuilder<Occurrence>> occurrenceColumnBuilderFactory;
    private readonly IListExporter listExporter;
    private DelegateCommand cmdSelectClassification;
    private DelegateCommand cmdSelectBaseComponent;

    public WeakEvent<ClassificationEntry> ClassificationSelected = new WeakEvent<ClassificationEntry>();
    public WeakEvent<Occurrence> BaseComponentSelected = new WeakEvent<Occurrence>();

    public NoBaseComponentVM(InModelSystemsAggregate dataModel, IInjectionFactory<IColumnBuilder<Occurrence>> occurrenceColumnBuilderFactory, IItemPropertyMapperFactory itemPropertyMapperFactory, IListExporter listExporter){
      this.dataModel = dataModel;
      this.itemPropertyMapperFactory = itemPropertyMapperFactory;
      this.occurrenceColumnBuilderFactory = occurrenceColumnBuilderFactory;
      this.listExporter = listExporter;
    }


    /// <summary>
    /// Shows a prompt text while no classification is chosen. That includes the state after a base
    /// component was picked, because SetBaseComponent clears the classification.
    /// </summary>
    public string LblDescription { get { return dataModel.ClassificationMaybe.Take(c => c.CodeAndName).Else(() => Language.GetLang("LANG_CHOOSE_CLASSIFICATION")); } }
    public string LblBaseComponent { get { return dataModel.BaseCmpPlannedMaybe.Take(c => c.Description).Else(() => Language.GetLang("LANG_CHOOSE_BASE_COMPONENT")); } }


    /// <summary>
    /// Each command is created on first access and the same instance is returned afterwards.
    /// </summary>
    public DelegateCommand CmdSelectClassification {
      get { return cmdSelectClassification ?? (cmdSelectClassification = new DelegateCommand(o => CmdSelectClassificationExecute())); }
    }

    public DelegateCommand CmdSelectBaseComponent {
      get { return cmdSelectBaseComponent ?? (cmdSelectBaseComponent = new DelegateCommand(o => CmdSelectBaseComponentExecute())); }
    }


    private void CmdSelectClassificationExecute() {
      var sqlExecuter = global::Frontend.Infrastructure.DI.Container.Instance.Get<ISqlExecuter>();
      // The dialog lists only classification types from the current project's cache that are at
      // the same time system, number-giving and item classifications.
      var selectViewModel = new SelectClassificationEntryDialog(sqlExecuter,
        ProjectBase.CurrentInstance.Cache,
        new SelectClassificationEntryView(),
        new DefaultClassificationTreeWidgetBoldManager(),
        ProjectBase.CurrentInstance.Cache.Items<ClassificationType>().Where(x => x.IsSystemClassification && x.IsNumberGiving && x.IsItemClassification)
        );
      // The aggregate is updated first, so listeners of ClassificationSelected and the refreshed
      // labels already see the new classification.
      selectViewModel.ClassificationEntrySelected += systemClassification => {
        dataModel.SetClassification(systemClassification);
        ClassificationSelected.Fire(systemClassification);
        RefreshView();
      };
      DialogHelper.ShowDialog(selectViewModel.View, selectViewModel, true);
    }

    private void CmdSelectBaseComponentExecute() {
      // The list is sorted by article number and shows article number, BIM id, name and the
      // occurrence's classification number as default columns.
      var itemListparameters = new ItemListParameters<Occurrence>(itemPropertyMapperFactory.Get<Occurrence>())
        .SortBy(LegacyItemPropertyMapperFactory.Create<Occurrence>().GetRelatedMapper<Occurrence, Article>(x => x.Article).GetProperty(x => x.Number))
        .DefaultColumns(cb => {
          cb.SetDefaultColumn<Article, string>(o => o.Article, a => a.Number);
          cb.SetDefaultColumn<Article, string>(o => o.Article, a => a.BimId);
          cb.SetDefaultColumn<Article, string>(o => o.Article, a => a.Name);
          cb.SetDefaultColumn(o => o.ClassificationNumber);
        }).SearchFilter(searchText => {
          // Search text is matched as a substring with ILIKE, which ignores case in PostgreSQL.
          // For example, "pump" becomes the pattern %pump% and is tried against the occurrence's
          // classification number and the article's classification number, number, name and BIM
          // id. The chain is also combined by And with a condition that the occurrence's
          // classification number IS NOT null.
          var occurrenceMapper = LegacyItemPropertyMapperFactory.Create<Occurrence>();
          var articleMapper = occurrenceMapper.GetRelatedMapper(x => x.Article);
          return new DbFilter(new DbFilterAttribute(occurrenceMapper.GetDbProperty(x => x.ClassificationNumber), "ILIKE", "%{0}%".FormatWith(searchText)))
            .Or(new DbFilter(new DbFilterAttribute(articleMapper.GetDbProperty(x => x.ClassificationNumber), "ILIKE", "%{0}%".FormatWith(searchText))))
            .Or(new DbFilter(new DbFilterAttribute(articleMapper.GetDbProperty(x => x.Number), "ILIKE", "%{0}%".FormatWith(searchText))))
            .Or(new DbFilter(new DbFilterAttribute(articleMapper.GetDbProperty(x => x.Name), "ILIKE", "%{0}%".FormatWith(searchText))))
            .Or(new DbFilter(new DbFilterAttribute(articleMapper.GetDbProperty(x => x.BimId), "ILIKE", "%{0}%".FormatWith(searchText))))
            .And(new DbFilter(new DbFilterAttribute(occurrenceMapper.GetDbProperty(x => x.ClassificationNumber), "IS NOT", null)));
        });
      var viewModel = new SingleSuggestionDialogViewModel<Occurrence>(GaltenixClient.Current.MainWindow, itemListparameters,
        (Occurrence occurrence) => {
          // Setting the base component clears any classification, and this happens before the
          // event fires and the view refreshes.
          dataModel.SetBaseComponent(occurrence);
          BaseComponentSelected.Fire(occurrence);
          RefreshView();
        }, occurrenceColumnBuilderFactory.Create(),
        new DbItemBuilderFactory(new Torvoza.Galtenix.Library.SqlExecuter(ErrorHandling.Throw), ProjectBase.CurrentInstance, DbItemMapperFactory.Instance), listExporter,
        "SelectComponent", Language.GetLang("LANG_SELECT_COMPONENT"));
      viewModel.View.Height = 350;
      viewModel.View.Width = 300;
      viewModel.View.ShowDialog();
    }

    public void RefreshView() {
      Notify(() => LblDescription);
      Notify(() => LblBaseComponent );
      // Each system row must refresh, because its IsEnabled and IsChecked are derived from the
      // aggregate's base, which just changed.
      LstSystems.ForEach(sVM => sVM.RefreshView());
    }
  }
}

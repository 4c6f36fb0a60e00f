/*
 * Opens a checkbox selection dialog. Each call resolves a fresh MultiCheckboxDialogViewModel,
 * hands it the configuration, then shows its view modally through a newly created dialog helper.
 */
using System.Windows;
using Desktop.Common.Dialogs.MultiCheckbox;
using Frontend.Infrastructure;
using Frontend.WPF.Dialogs;
using Infrastructure.ORM;
using Infrastructure.ORM.Property.Mapper;

namespace Desktop.Common.Dialogs.EntitySelection.Multiple.Setup.WithoutDropdown
{
    public class MultiCheckboxFactory<T> : ReportDialogFactory<MultiCheckboxDialogConfiguration>
    {
        private readonly IInjectionFactory<MultiCheckboxDialogViewModel> dialogFactory;

        public MultiCheckboxFactory(IInjectionFactory<IDialogHelper> dialogHelper, IDbItemBuilderFactory mapperBuilderFactory, IItemPropertyMapperFactory propertyMapperFactory, IInjectionFactory<MultiCheckboxDialogViewModel> dialogFactory) : base(dialogHelper, mapperBuilderFactory, propertyMapperFactory)
        {
            this.dialogFactory = dialogFactory;
        }

        public override void ConfigureAndDisplayDialog(MultiCheckboxDialogConfiguration configuration)
        {
            var viewModel = dialogFactory.Create();
            viewModel.Configure(configuration);

            // Configure must run before the view is shown. The view is cast to Window, so a view
            // of any other type throws InvalidCastException here.
            DialogHelper.Create().ShowModal((Window)viewModel.View);
        }
    }
}

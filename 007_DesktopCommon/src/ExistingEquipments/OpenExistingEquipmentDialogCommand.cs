/*
 * Opens the modal existing equipment dialog for the item set on Item or, when Item is null, for
 * the first selected existing equipment. The title follows the same choice: it is the equipment
 * label when Item is set and the generic open text otherwise. The dialog view model is created
 * lazily on first execution and the same instance is reused on later ones.
 */
using System.Collections.Generic;
using System.Linq;
using Desktop.Common.Commands;
using Desktop.Common.Commands.StaticRules;
using Desktop.Common.Queries;
using Domain;
using Frontend.Infrastructure.Notification;
using Frontend.WPF.Dialogs;
using Languages;

namespace Desktop.Common.ExistingEquipments
{
    public class OpenExistingEquipmentDialogCommand : DesktopCommand
    {
        private readonly IDialogHelper dialogService;
        private readonly IUserPermission userPermission;
        private readonly ExistingEquipmentLabel label;
	    private readonly System.Lazy<ExistingEquipmentDialogViewModel> getVm;

        public OpenExistingEquipmentDialogCommand(Mediator scope, IDialogHelper dialogService, IUserPermission userPermission, 
            ExistingEquipmentLabel label, System.Lazy<ExistingEquipmentDialogViewModel> vm) : base(scope)
        {
            this.dialogService = dialogService;
            this.userPermission = userPermission;
            this.label = label;
            this.getVm = vm;
            // Selection changes re-evaluate CanExecute, which matters only while Item is null.
            RefreshCanExecuteWhenSelectionChange<ExistingEquipment>();
        }

        public override string Title
            => Item == null ? Language.GetLang("LANG_OPEN") : label.Get(Item);

        public ExistingEquipment Item { get; set; }

        protected override IEnumerable<IStaticPermissionCheck> GetMinimumPermissions()
        {
            return new IStaticPermissionCheck[]
            {
                new HasAtLeastReadEquipmentPermission(userPermission)
            };
        }

        protected override bool CanExecuteCore(object parameter)
        {
            // Any non-empty selection enables the command, even with several items; execution then
            // opens only the first.
            return Item != null || Scope.For<ExistingEquipment>().Selection.Any();
        }

        protected override void ExecuteCore(object parameter)
        {
            var item = Item ?? Scope.For<ExistingEquipment>().Selection.Get().FirstOrDefault();
            if (item == null)
                return;

            var vm = getVm.Value;
            var view = new ExistingEquipmentDialogView() { Title = Title };
            // The item is loaded into the view model before ShowModal, so the dialog opens with
            // its data.
            vm.Load(item);
            dialogService.ShowModal(view, vm);
        }
    }
}

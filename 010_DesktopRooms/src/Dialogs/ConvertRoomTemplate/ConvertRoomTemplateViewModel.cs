/*
 * View model for the dialog that lets the user pick a new type for a room template. It captures
 * the room template selection once when constructed, shows the first selected template's current
 * type name, and offers the conversion options the template service returns for that template. OK
 * and Cancel set the dialog result and close; the chosen option stays in SelectedNewTemplateType
 * for whoever reads it after the dialog.
 */
using System.Collections.Generic;
using System.Linq;
using Domain.Services.Rooms;
using Frontend.Infrastructure.Notification;
using Frontend.WPF.Dialogs;
using Domain;
using Frontend.Infrastructure.Commands;
using Frontend.WPF.ViewModel;
using Languages;
using IItemCache = Domain.Services.IItemCache;

namespace Desktop.Rooms.Dialogs.ConvertRoomTemplate
{
    public class ConvertRoomTemplateViewModel : ViewModelBase
    {
        private readonly IRoomTemplateService templateRoomService;
        private readonly IItemCache itemCache;
        private readonly IList<RoomTemplate> selectedRoomTemplates;

        public ConvertRoomTemplateViewModel(Mediator scope, IRoomTemplateService templateRoomService, IItemCache itemCache) : base()
        {
            this.templateRoomService = templateRoomService;
            this.itemCache = itemCache;
            OkCommand = new DelegateCommand(Ok);
            CancelCommand = new DelegateCommand(Cancel);

            selectedRoomTemplates = scope.For<RoomTemplate>().Selection.Get();
        }

        public string CurrentTemplateTypeName
        {
            get
            {
                // Needs a non-empty selection, since First throws otherwise. Type "E" looks up the
                // equipment list type name by id in the item cache, which also throws if no id
                // matches; "R" and every other code map to fixed labels.
                var selectedRoomTemplate = selectedRoomTemplates.First();
                switch (selectedRoomTemplate.TemplateType)
                {
                    case "E":
                        var currentTemplateTypeId = selectedRoomTemplate.EquipmentListTypeId;
                        return itemCache.Items<EquipmentListType>().First(et => et.Id == currentTemplateTypeId).Name;
                    case "R":
                        return Language.GetLang("LANG_RFP");
                }
                return Language.GetLang("LANG_STANDARD_ROOM");
            }
        }

        public IEnumerable<IConversionTypeOption> TemplateTypeOptions
        {
            get
            {
                // Recomputed on every read, from the first selected template only.
                return templateRoomService.GetConversionTypeOptions(selectedRoomTemplates.First());
            }
        }

        public IConversionTypeOption SelectedNewTemplateType { get; set; }

        public DelegateCommand CancelCommand { get; private set; }
        public DelegateCommand OkCommand { get; private set; }

        private void Cancel(object args)
        {
            DialogResult = false;
            Close();
        }

        private void Ok(object args)
        {
            DialogResult = true;
            Close();
        }
    }
}

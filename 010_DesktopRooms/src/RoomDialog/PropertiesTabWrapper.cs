/*
 * Hosts the property dialog view model as the core tab of a room or template dialog. Each load
 * builds a fresh data provider from the room cast to TRoom, the displayable-properties provider
 * and the SQL executer. Save and change detection delegate to the view model's Save and CanSave.
 */
using Desktop.Common.Events;
using Desktop.Common.Property;
using Desktop.Common.Property.Model;
using Domain;
using Frontend.Controls.WPF.Property;
using Infrastructure.Data;
using Languages;

namespace Desktop.Rooms.RoomDialog
{
    public class PropertiesTabWrapper<TRoom> : TabWrapperBase<PropertyDialogViewModel> where TRoom:AbstractRoom, new()
    {
        private readonly ISqlExecuterWithParams sqlExecuter;

        public PropertiesTabWrapper(ISqlExecuterWithParams sqlExecuter) 
            : base(Language.GetLang("LANG_ROOMCORE"), RoomDialogTabType.Core, new PropertyDialogViewModel(new ElementGroupBuilder()))
        {
            this.sqlExecuter = sqlExecuter;
        }

        /// <summary>
        /// Assigned by the tab providers in their constructors and passed into each new data
        /// provider on load.
        /// </summary>
        public DbParametricItemDisplayablePropertiesProvider<TRoom> DisplayableProperties { get; set; }
        
        public override void Save()
        {
            InternalViewModel.Save(null);
        }

        public override bool HasChanges()
        {
            return InternalViewModel.CanSave();
        }

        protected override void OnLoad(AbstractRoom room)
        {
            InternalViewModel.Load(new RoomPropertyDialogDataProvider<TRoom>((TRoom) room, DisplayableProperties, sqlExecuter), null);
        }
    }
}

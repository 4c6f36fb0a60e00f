/*
 * Specialises the shared room dialog for room templates with its caption, icon, template report
 * manager and template tab provider. Because that provider can rebuild its tab list when the
 * template type changes, the view model listens for TabsLoaded and reselects the matching tab in
 * the new list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Desktop.Common.Configuration;
using Desktop.Common.Events;
using Desktop.Common.Reports;
using Domain;
using Frontend.Infrastructure.Notification;
using Frontend.WPF.Dialogs;
using Frontend.WPF.Icons;
using Infrastructure.Data;
using Infrastructure.Extensions;
using Infrastructure.ORM;

namespace Desktop.Rooms.RoomDialog
{
    public class RoomTemplateDialogViewModel : AbstractRoomDialogViewModel<RoomTemplate>
    {
        private readonly IIconHelper iconHelper;

        public RoomTemplateDialogViewModel(
            [PerspectiveContext] Mediator globalMediator,
            ISqlExecuterWithParams sqlExecuter,
            Mediator roomDialogMediator,
            IDialogService dialogService,
            IDbItemBuilderFactory itemMapperBuilderFactory,
            RoomTemplateMapper mapper,
            RoomTemplateDialogTabProvider tabProvider,
            IIconHelper iconHelper,
            IUserPermission userPermission,
            RoomTemplateDialogReportManager reportManager)
            : base(globalMediator, sqlExecuter, roomDialogMediator, dialogService, tabProvider, itemMapperBuilderFactory, userPermission, mapper)
        {
            this.iconHelper = iconHelper;
            ReportManager = reportManager;
            tabProvider.TabsLoaded += TabsProviderOnTabsLoaded;
        }

        /// <summary>
        /// With no template loaded the caption is a single space, since concatenation treats null
        /// as empty.
        /// </summary>
        public override string Caption => Room?.RoomFunctionNumber + " " + Room?.Name;

        public override object Icon => iconHelper.GetIcon("RoomTemplateIconBw");

        public override void LoadSelection<T>(IEnumerable<T> dialogSelection)
        {
            // Elements are cast to TemplateOccurrence, so a selection of another type throws once
            // it is enumerated.
            base.LoadSelection(dialogSelection.Cast<TemplateOccurrence>());
        }

        private void TabsProviderOnTabsLoaded(object sender, EventArgs eventArgs)
        {
            if (SelectedTab != null)
            {
                // Matches by tab type, and for equipment-list tabs also by list Id; the lambda
                // still sees the old SelectedTab. With no match SelectedTab becomes null, e.g. an
                // RDS tab after switching to type "E".
                SelectedTab = Tabs.FirstOrDefault(i =>
                {
                    if (i.TabType == SelectedTab.TabType)
                    {
                        if (SelectedTab.TabType == RoomDialogTabType.EquipmentList)
                        {
                            return (i as IEquipmentListTab)?.EquipmentListId == (SelectedTab as IEquipmentListTab)?.EquipmentListId;
                        }
                        
                        return true;
                    }

                    return false;
                });
            }
        }
    }
}

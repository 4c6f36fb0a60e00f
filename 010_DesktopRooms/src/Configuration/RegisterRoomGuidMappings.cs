/*
 * Registers the room module's panes by linking fixed GUID strings to pane configurations, each
 * naming the view model type to create. The mappings are built in a local dictionary and then
 * merged into the shared static map with AddRangeUnique. The instance keeps the injected user
 * permission so the permission-gated entries can carry their check objects.
 */
using System;
using System.Collections.Generic;
using Desktop.Common;
using Desktop.Common.ModuleRegistration;
using Desktop.Rooms.Area;
using Desktop.Rooms.Navigation;
using Domain;
using Desktop.Rooms.TemplateOccurrences;
using Desktop.Rooms.TemplateUsageList;
using Desktop.Rooms.RoomTemplateList;
using Desktop.Rooms.Occurrences;
using Desktop.Rooms.RDS.Panes;
using Desktop.Rooms.RoomList;
using Infrastructure.Extensions;
using Desktop.Common.Commands.StaticRules;
using Desktop.Common.Navigation;

namespace Desktop.Rooms.Configuration
{
    public class RegisterRoomGuidMappings : INeedToRegisterGuidMappings
    {
        private readonly IUserPermission userPermission;

        public RegisterRoomGuidMappings(IUserPermission userPermission)
        {
            this.userPermission = userPermission;
        }

        public void RegisterGuidToTypeMappings()
        {
            // Keys compare case-insensitively, so the lowercase GUIDs below match the same
            // identifiers written in upper case; two keys differing only in case would make this
            // initializer throw, since collection initializers add through Add.
            var guidToPaneConfigurationMapping = new Dictionary<string, PaneConfiguration>(StringComparer.OrdinalIgnoreCase)
            {
                {"{D1006F7B-9E59-405E-AD84-840C54864C38}", new PaneConfiguration(typeof(RoomTemplatesPaneViewModel))},
                {"{E80DA49B-AF8B-45B1-8D18-CCA218FF5AAC}", new PaneConfiguration(typeof(TemplateUsageListViewModel))},
                {"{2A17D6C6-9362-4385-B8E2-93DD98F24F7E}", new PaneConfiguration(typeof(TemplateOccurrenceList), null, new[] { new HasAtLeastReadEquipmentPermission(userPermission) })},
                {"{341B8ADC-6881-4163-BDEB-53885642AD7F}", new PaneConfiguration(typeof(RoomListViewModel))},
                {"{31DA8654-6258-4075-9CE3-A752C89925A7}", new PaneConfiguration(typeof(Navigation.RoomFunctionTreeViewModel))},
                
                {"{ec69115a-2d04-4b7c-a575-37209a31f188}", new PaneConfiguration(typeof(RoomOrRoomGroupRdsPaneViewModel))},
                {"{751d5d09-2f4c-4cfb-bfbe-231f2a313f90}", new PaneConfiguration(typeof(OccurrencesInRoomListViewModel), null, new []{new HasAtLeastReadEquipmentPermission(userPermission)})},
                {"{2DA4BF5C-BF95-43B9-81EA-CA0C07F6E942}", new PaneConfiguration(typeof(RoomOrRoomTemplateRdsPaneViewModel))},
                {"{16B2FD5A-61D6-4782-A162-B9F4ADD4062C}", new PaneConfiguration(typeof(RoomGroupTreeViewModel))},

                {"{BC4DA17A-DB05-48BD-A0D1-E18559B8DF56}", new PaneConfiguration(typeof(AreaPaneViewModel))},  
                {"{7B319913-3BD2-4403-9B8E-8321ADDEDD6F}", new PaneConfiguration(typeof(NavigationFiltersViewModel))}

            };


            GuidToPaneConfigurationMap.GuidToPaneConfigurationMapping.AddRangeUnique(guidToPaneConfigurationMapping);
        }
    }
}

/*
 * Registers three pane identifiers in the shared pane-configuration map. Each identifier is tied
 * to a view model type and to the permission rules that are checked against the injected user.
 */
using System;
using System.Collections.Generic;
using System.Windows.Markup.Localizer;
using Desktop.Common;
using Desktop.Common.Commands;
using Desktop.Common.Commands.StaticRules;
using Desktop.Common.Extensions;
using Desktop.Common.ModuleRegistration;
using Desktop.Systems.Lists;
using Domain;
using Infrastructure.Extensions;
using Ninject;
using Ninject.Modules;

namespace Desktop.Systems.Configuration
{
    public class RegisterSystemGuidMappings : INeedToRegisterGuidMappings
    {
        private readonly IUser userPermission;

        public RegisterSystemGuidMappings(IUser userPermission)
        {
            this.userPermission = userPermission;
        }
        public void RegisterGuidToTypeMappings()
        {
            // Keys are compared case-insensitively, so an identifier that differs only in letter
            // case still finds its entry. The graph pane is the only one given two rules:
            // equipment read and system read.
            var paneMappings = new Dictionary<string, PaneConfiguration>(StringComparer.OrdinalIgnoreCase)
            {
                ["{A35D581A-7192-44D8-B6A7-94DD193F9275}"] = new PaneConfiguration(typeof(SystemListViewModel), null, new HasAtLeastReadSystemPermission(userPermission)),
                ["{E5484BAD-E1FE-4C48-B2AE-A00DC094974C}"] = new PaneConfiguration(typeof(SystemGraph.GraphViewModel), null, new HasAtLeastReadEquipmentPermission(userPermission), new HasAtLeastReadSystemPermission(userPermission)),
                ["{b5a0ed47-f89b-4bc8-903a-71008f55553a"] = new PaneConfiguration(typeof(ComponentsViewModel), null, new HasAtLeastReadSystemPermission(userPermission)),
            };

            // Merges this batch into the map reached through its type, so the registration does
            // not depend on this instance staying alive.
            GuidToPaneConfigurationMap.GuidToPaneConfigurationMapping.AddRangeUnique(paneMappings);

        }
    }
}

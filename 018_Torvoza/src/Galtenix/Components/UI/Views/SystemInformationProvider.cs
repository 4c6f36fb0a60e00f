/*
 * Fetches the selected system's links and reduces them to one SystemInformation. One method serves
 * the generic provider interface, the non-generic one and IProvideWith.
 */
using System.Linq;
using Integration.Components;
using Integration.Components.Concepts;
using Integration.Components.Matching;

namespace Galtenix.Components.UI.Views
{
    public class SystemInformationProvider : ISystemInformationProvider, ISystemInformationProvider<SystemInformation>, IProvideWith<SystemInformation>
    {
        readonly ISystemModelledVsPlannedProvider<SystemModelledVsPlanned> systemInfoLoader;

        public SystemInformationProvider (
            ISystemModelledVsPlannedProvider<SystemModelledVsPlanned> systemInfoLoader)
        {
            this.systemInfoLoader = systemInfoLoader;
        }

        public SystemInformation GetSelectedSystemLinkInfo()
        {
            // Materialised once, so Count and Single do not each enumerate the loader's sequence.
            var fetched = systemInfoLoader.GetSelectedSystemLink().ToList();

            // Exactly one link is used as it is. Zero links or several, say two, fall back to a
            // link with empty modelled and planned infos.
            var systemScope = fetched.Count() == 1
                ? fetched.Single()
                : new SystemModelledVsPlanned
                {
                    Modelled = new ModelledSystemInfo(),
                    Planned = new PlannedSystemInfo(),
                };

            return BuildSystemInformation(systemScope);
        }

        private static SystemInformation BuildSystemInformation(SystemModelledVsPlanned systemScope)
        {
            // IsSelected and IsLinked are true only when the modelled side and the planned side,
            // respectively, have Existing status.
            var result = new SystemInformation
            {
                ModelledSystemUniqueId = systemScope.Modelled.Id,
                IsSelected = systemScope.Modelled.Status == RequestStatus.Existing,
                IsLinked = systemScope.Planned.Status == RequestStatus.Existing,
                ModelledSystemName = systemScope.Modelled.Description,
                PlannedSystemName = systemScope.Planned.Description
            };
            return result;
        }

        /// <summary>
        /// Explicit implementation, so Get is reachable only through IProvideWith. It delegates to
        /// GetSelectedSystemLinkInfo.
        /// </summary>
        SystemInformation IProvideWith<SystemInformation>.Get()
        {
            return GetSelectedSystemLinkInfo();
        }
    }
}

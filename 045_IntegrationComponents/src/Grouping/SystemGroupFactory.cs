/*
 * Builds a SystemGroupData from a group's members, applying no checks of its own.
 */
using System.Collections.Generic;

namespace Integration.Components.Grouping
{
    public class SystemGroupFactory : ISystemGroupFactory
    {
        public LinkedInstancesGroup BuildFrom(IEnumerable<LinkedInstanceOccurrence> groupMembers)
        {
            return new SystemGroupData(groupMembers);
        }
    }
}

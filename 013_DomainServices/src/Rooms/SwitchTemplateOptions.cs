/*
 * Choices for a template switch. CopyRDS defaults to true, and a null EquipmentListsToCopy means
 * all cached list types.
 */
using System.Collections.Generic;

namespace Domain.Services.Rooms
{
    public class SwitchTemplateOptions
    {
        public bool CopyArea { get; set; }

        public bool CopyName { get; set; }

        public bool CopyRDS { get; set; } = true;

        public List<EquipmentListType> EquipmentListsToCopy { get; set; }
    }
}

/*
 * Flags enum of options in which each member holds its own bit, so members combine with bitwise
 * OR. The bit order differs from the declaration order: LinkedModels takes bit 7 and
 * StandardRoomConfig takes bit 10.
 */
using System;
using Torvoza.Galtenix.Addins.OccurrenceSync.Model.SyncInstancesMethod;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.View;

namespace Torvoza.Galtenix.Addins.OccurrenceSync.ViewModel
{
    [Flags]
    public enum OptionMask
    {
        None = 0,

        HideSubFFE = 1,
        HideNotToBeModeled = 1 << 1,

        LinkedModels = 1 << 7,

        SyncNotLinked = 1 << 2,
        SyncRandomly = 1 << 3,

        RoomConfig = 1 << 4,

        StandardRoomConfig = 1 << 10,

        ArticleConfig = 1 << 5,
        InstanceConfig = 1 << 6,
        ArticleResponsibilities = 1 << 8,
        Categories = 1 << 9,

        /// <summary>
        /// 0xFFFF sets the low 16 bits, which covers every declared flag, since the highest is 1
        /// &lt;&lt; 10.
        /// </summary>
        All = 0xFFFF

    }
}

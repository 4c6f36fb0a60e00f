/*
 * Tells whether a classification link came from a template; a null map or a null Source gives
 * false.
 */
using Infrastructure.Extensions;

namespace Domain
{
    public static class RoomClassificationMapExtensions
    {
        public static bool IsFromTemplate(this RoomClassificationMap me)
        {
            return me?.Source?.TechnicalEquals(RoomClassificationMap.SOURCE_TEMPLATE) == true;
        }
    }
}

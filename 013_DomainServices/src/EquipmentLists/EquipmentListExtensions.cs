/*
 * Filters equipment list types by the user's responsibilities. Types with no responsibilities are
 * always kept. When responsibilities are given, types sharing at least one responsibility code
 * with them are added after the unrestricted ones.
 */
using System.Collections.Generic;
using System.Linq;
using Infrastructure.Extensions;

namespace Domain.Services.EquipmentLists
{
    public static class EquipmentListExtensions
    {
        public static List<EquipmentListType> LimitByResponsibility(this IEnumerable<EquipmentListType> equipmentListTypes, IEnumerable<Responsibility> responsibilities)
        {
            var existing = new List<EquipmentListType>();

            if (responsibilities.Any())
            {
                existing.AddRange(equipmentListTypes.Where(type => type.Responsibilities.IsNullOrEmpty()));
                // Only the responsibility codes are compared. A type listing "EL" matches a
                // responsibility whose Code is "EL". Types with an empty list never intersect, so
                // they are not added twice.
                existing.AddRange(equipmentListTypes.Where(type => type.Responsibilities.Intersect(responsibilities.Select(r => r.Code)).Any()).ToList());
            }
            else
            {
                existing.AddRange(equipmentListTypes.Where(type => type.Responsibilities.IsNullOrEmpty()).ToList());
            }
            return existing;
        }
    }
}

using Vulcan;

namespace Torvoza.Galtenix.Classes
{
    /// <summary>
    /// The whole order as one multiple-edit consignation item (021 ConsignationOccurrenceTopWindow.EditAll hands it to
    /// ConsignationEquipmentDetailDialog.LoadMultiple with (NIL, order, project)): the bulk Save it inherits works on the
    /// consignation rows of every occurrence of the order, restricted by ooc.order_id as Order's own status query is.
    /// </summary>
    public class ConsignationOrderLevelEquipmentAccumulated : ConsignationMultipleEditOccurrence
    {
        public ConsignationOrderLevelEquipmentAccumulated(__Usual oItem, __Usual oOccursIn, __Usual oProject)
            : base((DBItem)__Usual.ToObject(oItem), (DBItem)__Usual.ToObject(oOccursIn), (Project)__Usual.ToObject(oProject))
        {
            cItemRestrictionQueryPart = " ooc.order_id=? ";
            aItemRestrictionQueryPart = new __Array(new __Usual[] { ((DBItem)__Usual.ToObject(oOccursIn)).ID });
        }
    }
}

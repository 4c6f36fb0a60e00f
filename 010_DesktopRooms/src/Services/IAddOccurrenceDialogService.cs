/*
 * Opens the add-occurrence dialog by category, by list type, or by list type and optional article
 * level; each overload takes an onOkAction that receives a list of articles.
 */
using System;
using System.Collections.Generic;
using Desktop.Common.Lists;
using Desktop.Common.Search;
using Domain;

namespace Desktop.Rooms.Services
{
    public interface IAddOccurrenceDialogService
    {
        void ShowAddOccurrenceDialog(EquipmentListCategory category, Action<IList<Article>> onOkAction);
        void ShowAddOccurrenceDialog(Action<IList<Article>> onOkAction, EquipmentListType equipmentListType);
        void ShowAddOccurrenceDialog(Action<IList<Article>> onOkAction, EquipmentListType equipmentListType, int? articleLevelId);
    }
}

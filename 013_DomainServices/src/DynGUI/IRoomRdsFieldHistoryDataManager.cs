/*
 * Field data manager that also accepts a selected date through SetSelectedDate.
 */
using System;
namespace Domain.Services.DynGUI
{
    public interface IRoomRdsFieldHistoryDataManager : IFieldDataManager
    {
        void SetSelectedDate(DateTime selectedDate);
    }
}

/*
 * Contract for a manager of one item's dynamic field data. It loads the item by id, looks up or
 * creates field entries per field definition, answers read-only and mark questions per flag,
 * reports changes and saves them.
 */
using Domain.DynGui;
using Infrastructure.DynGUI;

namespace Domain.Services.DynGUI
{
    public interface IFieldDataManager
    {
        bool ReadOnly { get; }
        bool MarkElements { get; }
        int ItemId { get; }
        bool Save();
        bool HasAnyFieldDataChanged();
        MarkType GetMarkTypeIfFlagHasAny(string flagNo);
        bool FlagIsReadOnly(string flagNo);
        void LoadById(int id);
        bool HasItem();
        IDynamicFieldData GetField(FieldCache fieldDefinition);
        IDynamicFieldData CreateField(FieldCache fieldDefinition);
        object[] GetAsArrayVulcan(string flagNo);
        object[] GetAllDerivedDataVulcan();
    }
}

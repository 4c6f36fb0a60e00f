/*
 * Declares two column contracts: a manager that lists the available and visible column definitions
 * and adds a column by id, and a persister that loads and saves column state and can save, delete,
 * compare against or reset to a default layout.
 */
using System.Collections.Generic;

namespace Frontend.Controls.WPF.GridListView
{
    public interface IGridListViewColumnDefinitionsManager
    {
    	IList<IGridListViewColumnDefinition> GetAllAvailableColumnsForEditor();
    	IGridListViewColumnDefinition AddColumnColumnById(string id);
    	IList<IGridListViewColumnDefinition> GetCurrentVisibleColumns();
    }
    
    public interface IGridListViewColumnDefinitionsStatePersister
    {
        /// <summary>
        /// Takes the manager as an argument, so loaded state goes to a manager instance rather than
        /// being returned.
        /// </summary>
        void Load(IGridListViewColumnDefinitionsManager manager);
        void Save(IList<IGridListViewColumnDefinition> columnState);
		bool IsDifferentFromDefault(IList<IAttributeDefinition> columnState);
        bool CanSaveDefault();
        void SaveDefault(IList<IAttributeDefinition> columnState);
        bool CanDeleteDefault();
        void DeleteDefault();
        void ResetToDefault(IAttributeDefinition def);
    }
}

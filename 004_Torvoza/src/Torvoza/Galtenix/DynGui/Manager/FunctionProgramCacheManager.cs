/*
 * Configures the dynamic GUI cache manager for the function program. The constructor gives the
 * base class the localized tab name, the function_program relation table names and the data tables
 * that depend on them. The overrides point the base logic at the function program window cache
 * held by BaseAppData and at the function program settings type.
 */
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Language;
using Torvoza.Galtenix.Library;

namespace Torvoza.Galtenix.DynGui.Manager
{
    /// <summary>
    /// Cache manager for the function program
    /// </summary>
    public class FunctionProgramCacheManager : DynamicCacheManager
    {
        public FunctionProgramCacheManager()
        {
            Name = Language.Language.GetLang("LANG_FUNCTION_PROGRAM");
            DrawTab = true;
            UsePlacement = true;
            FlagRelation = "function_program_flag";
            GroupRelation = "function_program_group";
            GroupElementRelation = "function_program_group_element";
            FieldRelation = "function_program_field";
            DataDependantTables = new[]
                                  {
                                      "function_program_data_function_structure", 
                                      "function_program_data_project",
                                  };

            // Built after the three relation names are assigned, because it receives their current
            // values.
            EnableDisableManager = new Domain.DynGui.EnableDisableManager(GroupRelation, GroupElementRelation, FieldRelation);
        }

        public override string ConfirmSavingCacheMessage
        {
            get { return Language.Language.GetLang("LANG_CONFIRM_SAVING_DYNAMIC_GUI_FOR_FUNCTION_PROGRAM"); }
        }

        public override Domain.DynGui.IDynCacheSettings Settings
        {
            // A new settings object is returned on each read.
            get { return new Domain.DynGui.FunctionProgramCacheSettings(); }
        }

        public override Domain.DynGui.WindowCache GetCache(BaseAppData appData)
        {
            return appData.FunctionProgramWindowCache;
        }

        public override void InvalidateCache(BaseAppData appData)
        {
            appData.InvalidateFunctionProgramWindowCache();
        }
    }
}

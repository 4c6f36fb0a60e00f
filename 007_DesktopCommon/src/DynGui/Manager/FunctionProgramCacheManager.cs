/*
 * Sets up the dynamic form cache for function programs. It gives the area a localised name,
 * drawing as a tab and placement without a non-null requirement. It also names the flag, group,
 * group element and field relations and the two dependent data tables. Settings and the function
 * program slot of the window cache come from the overrides below.
 */
using Language = Languages.Language;
using Domain.DynGui;
using Frontend.WPF.Services;

namespace Desktop.Common.DynGui.Manager
{
    public class FunctionProgramCacheManager : DynamicCacheManager
    {
        public FunctionProgramCacheManager(IMessageBoxService messageBoxService) : base(messageBoxService)
        {
            Name = Language.GetLang("LANG_FUNCTION_PROGRAM");
            DrawTab = true;
            UsePlacement = true;

            FlagRelation = "function_program_flag";
            GroupRelation = "function_program_group";
            GroupElementRelation = "function_program_group_element";
            FieldRelation = "function_program_field";
            DataDependantTables = new[] { "function_program_data_function_structure", "function_program_data_project" };
            // Created after the relation names are set, because it receives them as arguments and
            // would otherwise get unset values.
            EnableDisableManager = new EnableDisableManager(GroupRelation, GroupElementRelation, FieldRelation);
        }

        public override string ConfirmSavingCacheMessage => Language.GetLang("LANG_CONFIRM_SAVING_DYNAMIC_GUI_FOR_FUNCTION_PROGRAM");

        /// <summary>
        /// Each read creates a new settings object.
        /// </summary>
        public override IDynCacheSettings Settings => new FunctionProgramCacheSettings();

        public override WindowCache GetCache(IWindowCacheProvider appData) => appData.FunctionProgramWindowCache;
        public override void InvalidateCache(IWindowCacheManager appData) => appData.InvalidateFunctionProgramWindowCache();
    }
}

/*
 * Four modes for what a system picker allows: create only, select only, both, or neither.
 */
namespace SYVARO.Components.Dialogs.SelectArticleAndSystem.Systems
{
    public enum SystemPickerRules
    {
        OnlyCreate,
        OnlySelect,
        SelectAndCreate,
        Neither
    }
}

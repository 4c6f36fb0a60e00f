/*
 * States a settings row can be in; ManyToManyUpdatePersister creates its synthetic row as Default.
 */
namespace Torvoza.Galtenix.Settings.Model
{
    public enum SettingsRowState
    {
        Default, 
        Edited, 
        New,
        Deleted
    }
}

/*
 * Marker decorator with no behaviour; only its type lets IsA<NoInsertSettingsColumn>() find it.
 */
namespace Torvoza.Galtenix.Settings.Model
{
    public class NoInsertSettingsColumn : SettingsColumnDecorator
    {
        public NoInsertSettingsColumn(ISettingsColumn settingsColunm)
            : base(settingsColunm)
        {
        }
    }
}

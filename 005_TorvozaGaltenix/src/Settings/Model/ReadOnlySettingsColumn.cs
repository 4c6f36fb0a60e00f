/*
 * Marker decorator with no behaviour; only its type lets IsA<ReadOnlySettingsColumn>() find it.
 */
namespace Torvoza.Galtenix.Settings.Model
{
    public class ReadOnlySettingsColumn : SettingsColumnDecorator
    {
        public ReadOnlySettingsColumn(ISettingsColumn settingsColunm)
            : base(settingsColunm)
        {
        }
    }
}

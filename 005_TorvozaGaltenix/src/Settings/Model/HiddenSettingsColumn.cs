/*
 * Marker decorator with no behaviour; only its type lets IsA<HiddenSettingsColumn>() find it.
 */
namespace Torvoza.Galtenix.Settings.Model
{
    public class HiddenSettingsColumn : SettingsColumnDecorator
    {
        public HiddenSettingsColumn(ISettingsColumn settingsColunm)
            : base(settingsColunm)
        {
        }
    }
}

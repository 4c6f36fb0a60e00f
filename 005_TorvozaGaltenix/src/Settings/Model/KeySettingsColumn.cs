/*
 * Marks a key column, which the persisters match in their WHERE clauses, and adds a not-blank
 * validation.
 */
namespace Torvoza.Galtenix.Settings.Model
{
    public class KeySettingsColumn : SettingsColumnDecorator
    {
        public KeySettingsColumn(ISettingsColumn column)
            : base(column)
        {
            this.ValidateFor(Validations.NotNull());
        }
    }
}

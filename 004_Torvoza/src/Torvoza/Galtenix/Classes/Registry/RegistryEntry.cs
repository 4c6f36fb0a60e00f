/*
 * Holds a registry value name paired with its value stored as text.
 */
namespace Torvoza.Galtenix.Classes.Registry
{
    public class RegistryEntry
    {
        private RegistryEntry()
        {
        }

        public string ValueName { get; private set; }
        public string Value { get; private set; }

        public static RegistryEntry Create(string regValueName, object regValue)
        {
            // The value is stored as its ToString text, so a null regValue throws here.
            return new RegistryEntry { ValueName = regValueName, Value = regValue.ToString() };
        }
    }
}

/*
 * Holds a registry value name and its value as text; Create, the only way to build one, stores
 * regValue.ToString().
 */
namespace Desktop.Common.Registry
{
    public class RegistryEntry
    {
        RegistryEntry()
        {
        }

        public string ValueName { get; private set; }

        public string Value { get; private set; }

        public static RegistryEntry Create(string regValueName, object regValue)
        {
            return new RegistryEntry()
            { ValueName = regValueName, Value = regValue.ToString() };
        }
    }
}

using System;

namespace Infrastructure.Framework.Attributes
{
    /// <summary>
    /// Marks a class that the container injects under a resolution key.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public sealed class InjectableAttribute : Attribute
    {
        public InjectableAttribute(string key)
        {
            Key = key;
        }

        public string Key { get; }
    }
}

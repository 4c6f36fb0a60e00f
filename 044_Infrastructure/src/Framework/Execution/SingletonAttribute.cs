using System;

namespace Infrastructure.Framework.Execution
{
    /// <summary>
    /// Marks a class of which the container keeps one instance.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public sealed class SingletonAttribute : Attribute
    {
    }
}

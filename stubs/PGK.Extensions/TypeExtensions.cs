// Stand-in for the PGK.Extensions library (general extension methods), which can't be had here.
// Only the members the code calls, with their plain behaviour.
using System;

namespace PGK.Extensions
{
    public static class TypeExtensions
    {
        /// <summary>A new instance of the type, made by its constructor that takes these arguments.</summary>
        public static object CreateInstance(this Type type, params object[] constructorParameters)
        {
            return Activator.CreateInstance(type, constructorParameters);
        }
    }
}

/*
 * Names the log category for a class. An explicit name is trimmed. A derived attribute built
 * through the protected constructor uses its own type name with any trailing "Attribute" removed.
 */
using System;

namespace Infrastructure
{
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = true)]
    public class LogCategoryAttribute : Attribute
    {
        #region  Class constructors

        public LogCategoryAttribute(string categoryName)
        {
            // A null categoryName throws a NullReferenceException here.
            CategoryName = categoryName.Trim();
        }

        protected LogCategoryAttribute()
        {
            string name = GetType().Name;
            // The suffix check ignores case. For example, a subclass named NetworkAttribute yields
            // "Network", while one named Network stays "Network".
            if (name.EndsWith(AttributeSuffix, StringComparison.OrdinalIgnoreCase))
                name = name.Substring(0, name.Length - AttributeSuffix.Length);

            CategoryName = name;
        }
        #endregion

        #region Class properties

        public string CategoryName { get; }
        #endregion

        #region Class variables

        private const string AttributeSuffix = "Attribute";
        #endregion
    }
}

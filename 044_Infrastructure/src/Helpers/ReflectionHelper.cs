using System;
using System.Linq;
using System.Reflection;

namespace Infrastructure.Helpers
{
    /// <summary>
    /// Reads values and calls methods by name, as the list columns do with their binding path,
    /// object path and method name.
    /// </summary>
    public static class ReflectionHelper
    {
        private const BindingFlags Instance = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.FlattenHierarchy;

        /// <summary>
        /// Follows a dotted property path ("Room.Level.Name") from obj; null as soon as a step is null.
        /// An empty path gives obj itself.
        /// </summary>
        public static object GetPropertyValueByPath(object obj, string path)
        {
            if (string.IsNullOrEmpty(path))
            {
                return obj;
            }

            object current = obj;
            foreach (var name in path.Split('.'))
            {
                if (current == null)
                {
                    return null;
                }

                var property = current.GetType().GetProperty(name, Instance);
                if (property != null)
                {
                    current = property.GetValue(current, null);
                    continue;
                }

                var field = current.GetType().GetField(name, Instance);
                if (field == null)
                {
                    throw new ArgumentException(string.Format("'{0}' has no property '{1}' (path '{2}').", current.GetType(), name, path), "path");
                }

                current = field.GetValue(current);
            }

            return current;
        }

        /// <summary>
        /// Calls the instance method methodName of obj that takes the given arguments and returns its
        /// result as T (null/default when obj is null).
        /// </summary>
        public static T InvokeMethod<T>(this object obj, string methodName, params object[] parameters)
        {
            if (obj == null)
            {
                return default(T);
            }

            parameters = parameters ?? new object[] { null };
            var method = obj.GetType().GetMethods(Instance)
                .Where(m => m.Name == methodName && !m.IsGenericMethodDefinition)
                .FirstOrDefault(m => Accepts(m.GetParameters(), parameters));
            if (method == null)
            {
                throw new MissingMethodException(obj.GetType().FullName, methodName);
            }

            return (T)method.Invoke(obj, parameters);
        }

        private static bool Accepts(ParameterInfo[] declared, object[] arguments)
        {
            if (declared.Length != arguments.Length)
            {
                return false;
            }

            for (int i = 0; i < declared.Length; i++)
            {
                var type = declared[i].ParameterType;
                if (arguments[i] == null ? type.IsValueType && Nullable.GetUnderlyingType(type) == null : !type.IsInstanceOfType(arguments[i]))
                {
                    return false;
                }
            }

            return true;
        }
    }
}

/*
 * Builds an ICommand by reflection over a target object. The constructor looks up the command
 * method and the optional can-execute member once, and throws a specific exception on a bad name.
 * Execute and CanExecute then call them through the shared Invoke helper. CanExecuteChanged is
 * raised only in the property form, when the target reports a change to that property or to all of
 * them.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Windows.Data;
using System.Windows.Input;

namespace Frontend.WPF.Framework.Interaction
{
    /// <summary>
    /// A command that calls a public method (with no or one parameter) of a target object.
    /// CanExecuteWhen names a bool method or property of the target that decides whether it can run;
    /// the parameter goes through ParameterConverter first when one is given.
    /// </summary>
    public class CommandForMethod : ICommand
    {
        private readonly object target;
        private readonly MethodInfo method;
        private readonly MethodInfo canExecuteMethod;
        private readonly PropertyInfo canExecuteProperty;
        private readonly IValueConverter parameterConverter;

        public CommandForMethod(object target, string methodName, string canExecuteWhen, IValueConverter parameterConverter)
        {
            this.target = target ?? throw new ArgumentNullException(nameof(target));
            this.parameterConverter = parameterConverter;
            var type = target.GetType();

            // A wrong method name throws here, when the command is built, rather than at the first
            // Execute.
            this.method = FindMethod(type, methodName) ?? throw new MissingMethodForCommandException(type, methodName);

            // With no can-execute name, neither can-execute member is set, so CanExecute returns
            // true.
            if (string.IsNullOrEmpty(canExecuteWhen))
                return;

            // A method of that name takes precedence over a property. FindMethod still throws if
            // every overload has two or more parameters.
            this.canExecuteMethod = FindMethod(type, canExecuteWhen);
            if (this.canExecuteMethod == null)
            {
                this.canExecuteProperty = type.GetProperty(canExecuteWhen, BindingFlags.Public | BindingFlags.Instance)
                                          ?? throw new MissingMethodOrPropertyForCanExecuteException(canExecuteWhen, type);
                if (this.canExecuteProperty.PropertyType != typeof(bool))
                    throw new ReturnValueShouldBeBooleanException(canExecuteWhen, type);

                // The lambda captures this command, so the target's event keeps it reachable. A
                // target that doesn't notify never raises CanExecuteChanged.
                if (target is INotifyPropertyChanged notifying)
                    notifying.PropertyChanged += (s, e) =>
                    {
                        // A null or empty name means all properties changed under
                        // INotifyPropertyChanged, so it also triggers a re-query.
                        if (string.IsNullOrEmpty(e.PropertyName) || e.PropertyName == canExecuteWhen)
                            CanExecuteChanged?.Invoke(this, EventArgs.Empty);
                    };
            }
            else if (this.canExecuteMethod.ReturnType != typeof(bool))
            {
                throw new ReturnValueShouldBeBooleanException(canExecuteWhen, type);
            }
        }

        public event EventHandler CanExecuteChanged;

        public bool CanExecute(object parameter)
        {
            // The property is read without the command parameter. A can-execute method gets the
            // same parameter and conversion as the command method.
            if (this.canExecuteProperty != null)
                return (bool)this.canExecuteProperty.GetValue(this.target, null);
            if (this.canExecuteMethod != null)
                return (bool)Invoke(this.canExecuteMethod, parameter);
            return true;
        }

        public void Execute(object parameter)
        {
            Invoke(this.method, parameter);
        }

        /// <summary>
        /// Finds the public instance method of that name; a method with more than one parameter
        /// is refused.
        /// </summary>
        private static MethodInfo FindMethod(Type type, string name)
        {
            // With Save() and Save(string) both public, the first one with at most one parameter
            // in reflection order is taken, and GetMethods promises no order.
            var candidates = type.GetMethods(BindingFlags.Public | BindingFlags.Instance).Where(m => m.Name == name).ToList();
            if (candidates.Count == 0)
                return null;

            var usable = candidates.FirstOrDefault(m => m.GetParameters().Length <= 1);
            // Reached only when the name exists but every overload takes two or more parameters.
            if (usable == null)
                throw new MoreThanOneParameterException(type, name);
            return usable;
        }

        private object Invoke(MethodInfo methodInfo, object parameter)
        {
            var parameters = methodInfo.GetParameters();
            if (parameters.Length == 0)
                return methodInfo.Invoke(this.target, null);

            // The converter gets the method's parameter type as its target type and no converter
            // parameter. Without a converter the raw parameter is passed and must already fit, or
            // MethodInfo.Invoke throws ArgumentException.
            var value = this.parameterConverter == null
                ? parameter
                : this.parameterConverter.Convert(parameter, parameters[0].ParameterType, null, CultureInfo.CurrentCulture);
            return methodInfo.Invoke(this.target, new[] { value });
        }
    }
}

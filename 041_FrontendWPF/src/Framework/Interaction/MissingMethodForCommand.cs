/*
 * Argument exceptions whose messages name a method or member together with the assembly-qualified
 * name of a type. They cover a missing command method, a missing can-execute member, a method with
 * more than one parameter, and a member not returning a boolean.
 */
using System;
using System.Reflection;

namespace Frontend.WPF.Framework.Interaction
{
    [Serializable]
    public class MissingMethodForCommandException : ArgumentException
    {
        /// <summary>
        /// Argument order differs between the classes: this one and MoreThanOneParameter take the
        /// type first, while the can-execute and return-value exceptions take the member name
        /// first.
        /// </summary>
        public MissingMethodForCommandException(Type type, String methodName)
            : base(String.Format("Missing method '{0}' on '{1}'", methodName, type.AssemblyQualifiedName))
        {
        }
    }

    [Serializable]
    public class MissingMethodOrPropertyForCanExecuteException : ArgumentException
    {
        public MissingMethodOrPropertyForCanExecuteException(String canExecuteWhen, Type type)
            : base(String.Format("Missing method or property called '{0}' on '{1}", canExecuteWhen, type.AssemblyQualifiedName))
        {
        }
    }

    [Serializable]
    public class MoreThanOneParameterException : ArgumentException
    {
        public MoreThanOneParameterException(Type type, String methodName)
            : base(String.Format("Method '{0}' on '{1}' can only have no arguments or one arguments", methodName, type.AssemblyQualifiedName))
        {
        }
    }

    [Serializable]
    public class ReturnValueShouldBeBooleanException : ArgumentException
    {
        public ReturnValueShouldBeBooleanException(String memberName, Type type)
            : base(String.Format("Method '{0}' on '{1}' must be return a boolean to be valid for canExecute checks", memberName, type.AssemblyQualifiedName))
        {
        }
    }
}

using System;
using System.Linq;
using System.Reflection;

namespace Infrastructure.Execution
{
    /// <summary>
    /// A delegate that holds its target weakly, so subscribing does not keep the subscriber alive.
    /// A static method's delegate is always alive.
    /// </summary>
    public class WeakDelegate
    {
        private readonly WeakReference target;
        private readonly MethodInfo method;

        public WeakDelegate(Delegate @delegate)
        {
            target = @delegate.Target == null ? null : new WeakReference(@delegate.Target);
            method = @delegate.Method;
        }

        public object Target => target?.Target;

        public bool IsAlive => target == null || target.IsAlive;

        /// <summary>
        /// Calls the method on its target; throws when the target was collected or the arguments don't
        /// fit the method's parameters.
        /// </summary>
        public object DynamicInvoke(params object[] arguments)
        {
            var instance = Target;
            if (target != null && instance == null)
            {
                throw new CannotInvokeMethodBecauseTargetIsNotAliveException(method);
            }

            var parameters = method.GetParameters();
            arguments = arguments ?? new object[0];
            if (parameters.Length != arguments.Length
                || parameters.Zip(arguments, (p, a) => a == null ? !p.ParameterType.IsValueType || Nullable.GetUnderlyingType(p.ParameterType) != null : p.ParameterType.IsInstanceOfType(a)).Any(fits => !fits))
            {
                throw new InvalidSignatureException(method);
            }

            try
            {
                return method.Invoke(instance, arguments);
            }
            catch (TargetInvocationException e) when (e.InnerException != null)
            {
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                throw;
            }
        }
    }
}

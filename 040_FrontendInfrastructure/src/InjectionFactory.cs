/*
 * Builds instances of T on demand from the Ninject kernel that created the factory.
 */
namespace Frontend.Infrastructure {
    using global::Infrastructure;
    using Ninject;
    using Ninject.Activation;
    using Ninject.Parameters;
    using System.Linq;

    public class InjectionFactory<T> : IInjectionFactory<T> where T : class {
        readonly IKernel kernel;
        readonly IParameter[] contextParameters;

        public InjectionFactory(IContext context) {
            kernel = context.Kernel;
            // Only the parameters marked ShouldInherit are kept from the creating context, so the
            // parameterless Create passes them on.
            contextParameters = context.Parameters.Where(p => p.ShouldInherit).ToArray();
        }

        public T Create() {
            return kernel.Get<T>(contextParameters);
        }

        /// <summary>
        /// The given parameters replace the inherited ones and are not merged with them.
        /// </summary>
        public T Create(params IParameter[] parameters) {
            return kernel.Get<T>(parameters);
        }
    }
}

/*
 * Adds a binding condition to Ninject so that a binding applies only when some request up the
 * resolution chain injects into a member of a given type.
 */
namespace Frontend.Infrastructure {
    using Ninject.Activation;
    using Ninject.Syntax;

    public static class NinjectExtensions {

        public static IBindingInNamedWithOrOnSyntax<T> WhenHasAncestorOfType<T, TOfType>(this IBindingWhenSyntax<T> ninject) {
            return ninject.When(request => HasAncestorOfType<TOfType>(request));
        }

        static bool HasAncestorOfType<TAncestor>(IRequest request) {
            while (request != null) {
                // Target is null for a root request, so the null-conditional skips that level. The
                // match is on the member's ReflectedType and must be exact, not a subclass.
                if (request.Target?.Member.ReflectedType == typeof(TAncestor)) {
                    return true;
                }

                request = request.ParentRequest;
            }

            return false;
        }
    }
}

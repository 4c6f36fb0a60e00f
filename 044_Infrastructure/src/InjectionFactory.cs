namespace Infrastructure;

using System.Linq;
using Ninject;

public class InjectionFactory < T > : IInjectionFactory < T >
{
  private readonly IKernel kernel;
  private readonly Ninject.Parameters.IParameter[] contextParameters;

  /// <summary>
  /// Captures only the inheritable parameters of the request that built this factory, so objects it
  /// creates later see the same contextual arguments.
  /// </summary>
  public InjectionFactory(Ninject.Activation.IContext context)
  {
    kernel = context.Kernel;
    contextParameters = context.Parameters.Where(p => p.ShouldInherit).ToArray();
  }

  public T Create()
  {
    // Resolves a new instance on every call; the lifetime is whatever the binding for T declares.
    return kernel.Get<T>(contextParameters);
  }
}

public static class NinjectExtensions
{
  /// <summary>
  ///   Tell ninject to use this binding when your class is being injected into an ancestor
  ///   of type <typeparamref name="TOfType"/>. This essentially means that you object A was injected into a
  ///   constructor of an object B, which object B is being constructed in a T constructor, then you
  ///   class will be injected with this binding.
  ///   NOTE: normally ninject requires that your binding has a conditional, but this isn't the case
  ///   when you use this binder.
  /// </summary>
  public static Ninject.Syntax.IBindingInNamedWithOrOnSyntax < T > WhenHasAncestorOfType < T, TOfType > (this Ninject.Syntax.IBindingWhenSyntax < T > ninject)
  {
    return ninject.When(request => HasAncestorOfType < TOfType > (request));
  }

  private static bool HasAncestorOfType < TAncestor > (Ninject.Activation.IRequest request)
  {
    while (true)
    {
      // Reaching the root request without a match means no ancestor of that type.
      if (request == null) return false;

      // Target is null for a root request made through kernel.Get, so the check must be
      // null-conditional rather than dereference it.
      if (request.Target?.Member.ReflectedType == typeof(TAncestor)) return true;

      // Walks up one level per loop, so any depth of nesting matches, not just the direct parent.
      request = request.ParentRequest;
    }
  }
}

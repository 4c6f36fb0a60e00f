using System;

namespace Infrastructure.Framework.Execution
{
    /// <summary>
    /// The application's container: binds and resolves (Configure creates it through the one
    /// ICanCreateContainer of the program, Infrastructure.DI.Container hands it out).
    /// </summary>
    public interface IContainer : IContainerBinding, IContainerGet
    {
    }

    /// <summary>
    /// Resolve is the name some callers use for Get.
    /// </summary>
    public static class ContainerResolveExtensions
    {
        public static object Resolve(this IContainerGet container, Type type) => container.Get(type);

        public static T Resolve<T>(this IContainerGet container) => container.Get<T>();
    }
}

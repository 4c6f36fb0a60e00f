namespace Infrastructure.ORM
{
    using System;
    using System.ComponentModel;

    using Infrastructure.Data;

    /// <summary>
    /// Provides an infrastructure to build <see cref="DbParametricItem"/>s based on an <see cref="ISqlExecuter"/>.
    /// </summary>
    public abstract class DbItemBuilder
    {
        protected DbItemBuilder(ISqlExecuter executer)
        {
            this.Executer = executer;
        }

        /// <summary>
        /// Gets or Sets a custom attribute handler factory.
        /// If not set using the default handler factory. The custom handler factory is useful in mocking scenario where the custom attribute handlers typicaly need to be mocked.  
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static Func<IDbItemBuilderCustomAttributeHandlerFactory> CustomAttributeHandlerFactory { get; set; }

        /// <summary>
        /// Gets the handler factory to be used by the <see cref="DbItemBuilder"/> to build and write <see cref="DbItem"/>s from and to the database.
        /// </summary>
        public static IDbItemBuilderCustomAttributeHandlerFactory ContainerFactory => CustomAttributeHandlerFactory != null ? CustomAttributeHandlerFactory() : DefaultContainerFactory;

         
        /// <summary>
        /// Set once by the constructor; derived builders run their SQL through it.
        /// </summary>
        protected ISqlExecuter Executer { get; private set; }

        /// <summary>
        /// A new instance on each call, so no state is shared between builds.
        /// </summary>
        private static IDbItemBuilderCustomAttributeHandlerFactory DefaultContainerFactory => new DbItemBuilderCustomAttributeHandlerFactory();
    }
}

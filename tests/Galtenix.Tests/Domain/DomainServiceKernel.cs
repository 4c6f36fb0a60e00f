using System;
using System.IO;
using System.Linq;
using Domain;
using Desktop.Common.Configuration;
using Domain.Services;
using Galtenix.Tests.Infrastructure;
using Infrastructure.Data;
using Infrastructure.ORM;
using Infrastructure.ORM.Persistence;
using Infrastructure.ORM.Property.Mapper;
using Infrastructure.Preferences;
using Ninject;

namespace Galtenix.Tests.Domain
{
    /// <summary>
    /// A PostgreSQL schema holding 044's and 012's schema files, and a kernel that joins the domain
    /// services as the program does: the ORM bindings of 004's OrmNinjectModule (builders through
    /// Domain.Services.DbItemBuilderFactory, mappers through DbItemMapperFactory, DbItemPersisterBase)
    /// and the domain services by the container's default convention (044 DefaultConventions).
    /// </summary>
    public sealed class DomainServiceKernel : IDisposable
    {
        private readonly TestDatabase db = new TestDatabase();

        static DomainServiceKernel()
        {
            TestMappers.Register();
        }

        public DomainServiceKernel()
        {
            db.Run(System.IO.File.ReadAllText(SchemaFile()));
            Kernel = new StandardKernel();
            Kernel.Bind<ISqlExecuter>().ToConstant(db.Executer);
            Kernel.Bind<IProject>().ToConstant(new TestProject());
            Kernel.Bind<IDbItemMapperFactory>().ToConstant(DbItemMapperFactory.Instance);
            Kernel.Bind<IDbPreferenceService>().ToConstant(new NoStoredPreferences());
            Kernel.Bind<IItemPropertyMapperFactory>().ToConstant(ItemPropertyMapperFactory.CreateNew());
            Kernel.Bind(typeof(IDbItemBuilder<>)).ToMethod(c => c.Kernel.Get<IDbItemBuilderFactory>().Get(c.GenericArguments[0]));
            Kernel.Bind(typeof(IDbItemMapper<>)).ToMethod(c => c.Kernel.Get<IDbItemMapperFactory>().Get(c.GenericArguments[0]));
            Kernel.Bind(typeof(IDbItemPersister<>)).To(typeof(DbItemPersisterBase<>));
            // The domain services as the client and the plug-ins load them.
            Kernel.Load(new DomainServicesNinjectModule());
            OneAssemblyTypeDiscovery.BindByConvention(Kernel, typeof(IClassificationService).Assembly);
        }

        public StandardKernel Kernel { get; }

        public T Get<T>() => Kernel.Get<T>();

        /// <summary>Stores the item through its persister, as the program saves it, and hands it back.</summary>
        public T Save<T>(T item) where T : DbParametricItem
        {
            Xunit.Assert.True(Get<IDbItemPersister<T>>().Save(item));
            return item;
        }

        public void Run(string sql) => db.Run(sql);

        public object Scalar(string sql) => db.Scalar(sql);

        public void Dispose() => db.Dispose();

        internal static string SchemaFile()
        {
            for (var dir = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory); dir != null; dir = dir.Parent)
            {
                var file = Path.Combine(dir.FullName, "012_Domain", "db", "domain-schema.sql");
                if (System.IO.File.Exists(file))
                    return file;
            }
            throw new FileNotFoundException("012_Domain/db/domain-schema.sql not found above " + AppDomain.CurrentDomain.BaseDirectory);
        }

        // The program's preference service is 004's AppData; here no preference is stored.
        private sealed class NoStoredPreferences : IDbPreferenceService
        {
            public object GetDatabasePreference(string key, object defaultValue) => defaultValue;
        }

        private sealed class TestProject : IProject
        {
            public string Id => "1";
            public string Name => "Test project";
            public string DatabaseName => "postgres";
            public string ServerName => "127.0.0.1";
            public string Constructor => "Test";
        }
    }
}

using System;
using System.Collections.Generic;
using Desktop.Common;
using Desktop.Common.Perspective;
using Domain;
using Galtenix.Tests.Domain;
using Infrastructure.ORM;
using Xunit;

namespace Galtenix.Tests.DesktopCommon
{
    /// <summary>
    /// The project's item cache (ProjectBase builds it at log-in) against GALTENIX_TEST_PG.
    /// </summary>
    public class ItemsCacheTests
    {
        [Fact]
        public void LoadedItemsStayCachedUntilAPerspectiveReportsAChangeOfTheirType()
        {
            using (var services = new DomainServiceKernel())
            {
                services.Run("INSERT INTO classification_type (name) VALUES ('Status')");
                var perspective = MediatorList.Instance.GetOrAdd(ModuleType.Rooms);
                var cache = new ItemsCache(DbItemMapperFactory.Instance, services.Get<IDbItemBuilderFactory>());
                var cleared = new List<Type>();
                Action<Type> onCleared = type => cleared.Add(type);
                cache.ItemCacheCleared += onCleared;

                Assert.Single(cache.Items<ClassificationType>());
                services.Run("INSERT INTO classification_type (name) VALUES ('Phase')");
                Assert.Single(cache.Items<ClassificationType>());

                // A change of another type leaves the list alone; one of this type drops it.
                perspective.For<Firm>().Add.FireAfter(new List<Firm>());
                Assert.Empty(cleared);
                perspective.For<ClassificationType>().Add.FireAfter(new List<ClassificationType>());
                Assert.Equal(new[] { typeof(ClassificationType) }, cleared);
                Assert.Equal(2, cache.Items<ClassificationType>().Count);

                // Clearing a type that is not cached reports false and fires nothing.
                cleared.Clear();
                Assert.True(cache.ClearCache<ClassificationType>());
                Assert.False(cache.ClearCache<ClassificationType>());
                Assert.Equal(new[] { typeof(ClassificationType) }, cleared);
                GC.KeepAlive(onCleared);
            }
        }
    }
}

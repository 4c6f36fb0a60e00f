/*
 * Serves lists of database items per type, either from a per-type lazy cache kept by the subclass
 * or by querying afresh. Items asks the subclass whether a type may be cached. If it may, Items
 * reads the lazy value built by GetOrAddLazy; if not, it calls DoGetItems on every call. Preload
 * forces that lazy value without returning it. The subclass supplies clearing, the cache test and
 * the lazy store, while DoGetItems decides which related records get loaded with each type.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Infrastructure;
using Infrastructure.Extensions;
using Infrastructure.ORM;
using Infrastructure.ORM.Read;
using Infrastructure.Notification;
using Domain.Services;

namespace Domain
{
    public abstract class ItemCacheBase : IItemCache
    {
        private readonly IDbItemMapperFactory mapperFactory;
        private readonly IDbItemBuilderFactory mapperBuilderFactory;

        public abstract bool ClearCache<TDbItem>() where TDbItem : DbParametricItem, new();

        public abstract void Clear();

        protected abstract bool CanCacheType(Type cache);

        protected abstract SafeLazy<IEnumerable> GetOrAddLazy<T>() where T:DbParametricItem, new();

        protected ItemCacheBase(IDbItemMapperFactory mapperFactory, IDbItemBuilderFactory mapperBuilderFactory)
        {
            this.mapperFactory = mapperFactory;
            this.mapperBuilderFactory = mapperBuilderFactory;
            // Created here so the property is not null after construction; the public setter can
            // still replace it.
            ItemCacheCleared = new WeakEvent<Type>();
        }

        public WeakEvent<Type> ItemCacheCleared { get; set; }

        public IReadOnlyCollection<T> Items<T>() where T:DbParametricItem, new()
        {
            if (this.CanCacheType(typeof(T)))
                return new ReadOnlyList<T>((ICollection<T>)GetOrAddLazy<T>().Value);

            return ReadOnlyList.AsReadOnly(DoGetItems<T>());
        }

        public void Preload<TDbItem>() where TDbItem : DbParametricItem, new()
        {
            // Only forces the lazy load; unlike Items it does not check CanCacheType first.
            var dummy = (ICollection<TDbItem>)GetOrAddLazy<TDbItem>().Value;
        }

        protected virtual IEnumerable<TDbItem> DoGetItems<TDbItem>() where TDbItem : DbParametricItem, new()
        {
            ICollection<TDbItem> items; 
            Type wanted = typeof(TDbItem);
            // Three types get their related records loaded in the same query; any other type is
            // loaded without includes.
            if (wanted == typeof(ArticleLevel))
            {
                var mapper = (ArticleLevelMapper) mapperFactory.Get<ArticleLevel>();
                items = (ICollection<TDbItem>) mapperBuilderFactory.Get<ArticleLevel>()
                    .WithRuntimeAttribute(mapper.GetSubCategoriesAttributeDefinition())
                    .Including(x => x.ViewFilterType)
                    .Get()
                    .AsList();
            }
            else if (wanted == typeof(ClassificationEntry))
            {
                items = (ICollection<TDbItem>) mapperBuilderFactory.Get<ClassificationEntry>()
                    .Including(x => x.ClassificationType)
                    .Get()
                    .AsList();
            }
            else if (wanted == typeof(RoomGroup))
            {
                items = (ICollection<TDbItem>) mapperBuilderFactory.Get<RoomGroup>()
                    .Including(x => x.GroupType)
                    .Get()
                    .AsList();
            }
            else
            {
                items = mapperBuilderFactory.Get<TDbItem>().Get().AsList();
            }
            return items;
        }
    }
}

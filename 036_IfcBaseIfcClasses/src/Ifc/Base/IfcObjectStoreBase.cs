/*
 * Provides an identity map in which each instance id leads to at most one object. The object is
 * created lazily from a row's type name or a generic type, and optionally fully loaded through the
 * command from GetCommand. Lookups first go through the instances map, which creates the object
 * and fills it when a row is given. A request with load set then goes through the second map,
 * which runs one full load per id. Query methods select rows with the command and turn each row
 * into a cached object, while storage writes and object creation are left to derived classes.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data;
using System.Threading;
using Ifc.Base.IfcClasses;

namespace Ifc.Base
{
    public abstract class IfcObjectStoreBase : IIfcObjectStore
    {
        /// <summary>
        /// Maps an id to a Lazy that creates the object once. Its Value is null when a type cannot
        /// be created in RelaxedMode.
        /// </summary>
        private readonly ConcurrentDictionary<long, Lazy<IInstance>> instances
            = new ConcurrentDictionary<long, Lazy<IInstance>>();

        /// <summary>
        /// Holds a per-id Lazy that runs LoadObject at most once on the same object already held in
        /// instances; it never creates a new object.
        /// </summary>
        private readonly ConcurrentDictionary<long, Lazy<IInstance>> instancesFullyLoaded 
            = new ConcurrentDictionary<long, Lazy<IInstance>>();

        protected IfcObjectStoreBase()
        {
            // The unit manager builds its map lazily, so GetCommand is not called while the
            // derived constructor has not yet run.
            DefaultUnits = new DefaultUnitsManager(this);
        }

        public abstract List<IExProperty> GetAllProperties(IfcRoot ifcRoot);

        public int Count => instances.Count;

        public bool RelaxedMode { get; set; }

        public bool IsCached(IInstance instance)
        {
            if (!instances.TryGetValue(instance.InstanceId, out var result))
                return false;

            // Reading Value creates the cached object if it does not exist yet; the result is true
            // only for the very same reference.
            return result.Value == instance;
        }

        public void ClearCache()
        {
            this.instances.Clear();
            this.instancesFullyLoaded.Clear();
            // A new unit manager is needed because the old one holds units from the cleared cache.
            // Objects handed out earlier stay usable, but later Get calls return new objects.
            this.DefaultUnits = new DefaultUnitsManager(this);
        }

        public abstract void SetAttribute<T>(Instance instance, string key, T value);

        public virtual void Close()
        {
            ClearCache();
        }

        public IList<TInstanceType> GetAll<TInstanceType>(
            string attributes = "",
            string condition = "",
            int limit = 0
        )
            where TInstanceType : IInstance, new()
        {
            var cmd = this.GetCommand();
            
            // Subtypes are excluded here, and each row becomes a TInstanceType directly without
            // its Type column being read.
            var instanceData = cmd.SelectInstances(typeof(TInstanceType).Name, attributes, condition, false, limit);
            
            var result = new List<TInstanceType>();
            
            foreach (DataRow row in instanceData.Rows)
            {
                var instance = Get<TInstanceType>(row.Field<long>("InstanceId"), false, row);
                result.Add(instance);
            }
            
            return result;
        }

        public IList<TInstanceType> GetAllWithSubtypes<TInstanceType>(
            string type = null,
            string attributes = null,
            string condition = null,
            int limit = 0
        )
            where TInstanceType : IInstance
        {
            var cmd = this.GetCommand();
            
            type = type ?? typeof(TInstanceType).Name;
            
            var instanceData = cmd.SelectInstances(type, attributes ?? string.Empty, condition, true, limit);
            
            var result = new List<TInstanceType>();
            
            foreach (DataRow row in instanceData.Rows)
            {
                var instanceId = row.Field<long>("InstanceId");
                var instanceType = row.Field<string>("Type");
                
                // Rows with id 0 or no Type are skipped, because NewObject cannot choose a class
                // without a type name.
                if (instanceId == 0 || string.IsNullOrEmpty(instanceType))
                    continue;

                // The concrete class comes from the row's Type column; the cast throws if that
                // class is not a TInstanceType.
                var instance = (TInstanceType)this.Get(instanceId, instanceType, false, row);
                
                result.Add(instance);
            }
            
            return result;
        }

        public TInstanceType Get<TInstanceType>(Unknown instance) 
            where TInstanceType : IInstance
        {
            return (TInstanceType) Get(instance.InstanceId);
        }

        public TInstanceType Get<TInstanceType>(IInstance instance)
            where TInstanceType : IInstance, new()
        {
            // No row is passed, so the object gets its data from the full load that load true
            // triggers.
            return Get<TInstanceType>(instance.InstanceId, true, null);
        }

        public TInstanceType Get<TInstanceType>(TInstanceType instance)
            where TInstanceType : IInstance, new()
        {
            // The cast selects the IInstance overload; without it, this call would bind back to
            // itself.
            return Get<TInstanceType>((IInstance)instance);
        }

        public TInstanceType Get<TInstanceType>(long instanceId, bool load = false, DataRow row = null)
            where TInstanceType : IInstance, new()
        {
            // GetOrAdd with a value builds a new Lazy on every call, but only the stored Lazy is
            // evaluated, so the object is created at most once per id.
            var instance = instances.GetOrAdd(instanceId, GetLazyIEdmInstance<TInstanceType>(instanceId, row))
                .Value;
            
            if (load && instance != null && !instance.IsLoaded)
            {
                // This is skipped when the object is already loaded, for example when it was
                // created from a row; otherwise LoadObject reads it by id.
                instance = instancesFullyLoaded.GetOrAdd(instanceId, LoadLazyIEdmInstance(instance))
                    .Value;
            }
            
            switch (instance)
            {
                case Instance obj:
                    // Load ignores a null row and an already loaded object, so this call only
                    // fills objects that were first created without data.
                    obj.Load(row);
                    break;
            }

            // A cached object of another class yields default instead of an exception, for example
            // null for an interface type argument.
            return instance is TInstanceType inst
                ? inst
                : default(TInstanceType);
        }

        public IInstance Get(long instanceId, string type, bool load, DataRow row)
        {
            // The factory overload skips building a Lazy when the id is already present.
            // ConcurrentDictionary may still call the factory more than once under contention, but
            // only one Lazy is stored.
            var instance = instances.GetOrAdd(instanceId, key => GetLazyIEdmInstance(key, type, row))
                .Value;
            
            if (load && instance != null && !instance.IsLoaded)
            {
                instance = instancesFullyLoaded.GetOrAdd(instanceId, LoadLazyIEdmInstance(instance))
                    .Value;
            }

            instance?.Load(row);

            return instance;
        }

        public IInstance Get(long instanceId)
        {
            var cmd = GetCommand();
            
            var lazyInstance = instances.GetOrAdd(instanceId, key =>
            {
                // The row is read only when the id is not cached, and its Type column selects the
                // class to create.
                var row = cmd.GetInstance(key);

                return GetLazyIEdmInstance(key, row.Field<string>("Type"), row);
            });

            return lazyInstance.Value;
        }

        private void LoadObject(IInstance instance)
        {
            var cmd = GetCommand();
            
            switch (instance)
            {
                case IAggregate aggregateInstance:
                {
                    var attributes = cmd.GetAggregate(aggregateInstance.InstanceId);
                    aggregateInstance.Load(attributes);
                    break;
                }
                default:
                {
                    var row = cmd.GetInstance(instance.InstanceId);
                    instance.Load(row);
                    break;
                }
            }
        }

        private TInstanceType NewObject<TInstanceType>(long instanceId) 
            where TInstanceType : IInstance, new()
        {
            var instance = new TInstanceType();
            instance.InstanceId = instanceId;
            instance.ObjectStore = this;
            return instance;
        }

        private IInstance NewObject(long instanceId, string type)
        {
            if (string.IsNullOrEmpty(type))
                throw new ArgumentNullException(nameof(type));

            // The class name is looked up case-insensitively in the assembly that contains
            // IfcRoot; CreateInstance returns null when no such class exists.
            var instanceName = "Ifc.Base.IfcClasses." + type;
            var instance = (IInstance) typeof(IfcRoot).Assembly.CreateInstance(instanceName, true);

            if (instance == null)
            {
                if (RelaxedMode)
                {
                    System.Diagnostics.Trace.Write("Could not create object of type " + instanceName);
                    // The Lazy caches this null, so later requests for the same id return null
                    // without retrying.
                    return null;
                }
                throw new ArgumentException("Could not create object of type " + instanceName);
            }

            instance.InstanceId = instanceId;

            instance.ObjectStore = this;

            return instance;
        }

        private Lazy<IInstance> GetLazyIEdmInstance<TInstanceType>(long key, DataRow row)
            where TInstanceType : IInstance, new()
        {
            // ExecutionAndPublication allows only one creation per Lazy, even when several threads
            // read Value at once.
            return new Lazy<IInstance>(() =>
            {
                var instance = NewObject<TInstanceType>(key);
                if (row != null)
                {
                    instance.Load(row);
                }
                return instance;
            }, LazyThreadSafetyMode.ExecutionAndPublication);
        }

        private Lazy<IInstance> LoadLazyIEdmInstance(IInstance instance)
        {
            return new Lazy<IInstance>(() =>
            {
                if (instance != null && !instance.IsLoaded)
                {
                    LoadObject(instance);
                }
                return instance;
            }, LazyThreadSafetyMode.ExecutionAndPublication);
        }

        private Lazy<IInstance> GetLazyIEdmInstance(long key, string type, DataRow row)
        {
            return new Lazy<IInstance>(() =>
            {
                var instance = NewObject(key, type);
                if (row != null)
                {
                    instance?.Load(row);
                }
                return instance;
            }, LazyThreadSafetyMode.ExecutionAndPublication);
        }

        public abstract long SetInstanceAttribute<T>(Instance instance, string key, T value)
            where T : Instance;

        public abstract long SetAggregateAttribute<T>(Instance instance, string key, Aggregate<T> value);

        public long SetAggregateAttribute<T>(Instance instance, string key, IEnumerable<T> value)
        {
            // A null stays null, and an existing Aggregate is passed unchanged with its store and
            // id. Any other sequence is copied into a new Aggregate, which reports IsLoaded.
            return SetAggregateAttribute(instance, key, value == null ? null : value as Aggregate<T> ?? new Aggregate<T>(value));
        }

        public abstract void RemoveAggregateMember(IAggregate aggregateInstance, object member);

        public abstract void AppendAggregateMember(IAggregate aggregateInstance, object member);

        public abstract T New<T>();

        public abstract T New<T>(Action<T> init);

        public IDefaultUnitsManager DefaultUnits { get; private set; }

        public abstract ICommand GetCommand();
    }
}

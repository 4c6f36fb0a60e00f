/*
 * Keeps one identity map of model objects per query, so each instance id maps to a single object
 * within a store. GetInstance hands out a shared store and replaces it, with an empty cache, when
 * the query object or its model instance id changes. On a cache miss, objects are created from a
 * CLR type parameter or, by reflection, from the server's type name, then registered before
 * loading. Loading goes through EdmCommand: selections fill objects from their own rows, and
 * LoadObject fetches an aggregate table or a single row for anything else.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Reflection;

namespace Torvoza.Edm
{
    public class IfcObjectStore : IIfcObjectStore
    {
        /// <summary>
        /// The shared store that GetInstance returns and replaces.
        /// </summary>
        private static IfcObjectStore objectStore;

        /// <summary>
        /// Identity map from instance id to the one object created for it. Only NewObject adds
        /// entries, and only ClearCache removes them.
        /// </summary>
        private readonly Dictionary<int, IEdmInstance> instances;

        private IfcObjectStore()
        {
            instances = new Dictionary<int, IEdmInstance>();
        }

        public soltaDex.edmiCOM.RemoteQuery Query { get; private set; }
        public int Count { get { return instances.Count; } }

        public static IfcObjectStore GetInstance(soltaDex.edmiCOM.RemoteQuery query)
        {
            // A new store starts with an empty map, so objects held by the old one are no longer
            // returned. For example, switching to a query on another model gives fresh objects for
            // the same ids.
            if (objectStore == null || objectStore.Query != query || objectStore.Query.ModelInstanceId != query.ModelInstanceId)
            {
                objectStore = new IfcObjectStore()
                {
                    Query = query
                };
            }

            return objectStore;
        }

        public bool IsCached(IEdmInstance instance)
        {
            // True only if this exact object is the one stored under its id. A different object
            // with the same id, such as one made before ClearCache, returns false.
            return instances.ContainsKey(instance.InstanceId) && instances[instance.InstanceId] == instance;
        }

        public void ClearCache()
        {
            instances.Clear();
        }

        /// <summary>
        /// Selects every instance of the class named like TInstanceType, without subtypes, and
        /// fills each object from its row.
        /// </summary>
        public IList<TInstanceType> GetAll<TInstanceType>()
            where TInstanceType : IEdmInstance, new()
        {
            EdmCommand command = EdmCommand.CreateCommand(Query);
            DataTable table = command.SelectInstances(typeof(TInstanceType).Name, string.Empty, false);
            return GetAll<TInstanceType>(table);
        }

        private IList<TInstanceType> GetAll<TInstanceType>(DataTable table)
            where TInstanceType : IEdmInstance, new()
        {
            var result = new List<TInstanceType>();
            // Cached objects are reused, and Load is still called on them with the new row.
            foreach (DataRow row in table.Rows)
            {
                // If the id is already cached as another class, the cast inside Get throws
                // InvalidCastException.
                var instance = Get<TInstanceType>(row.Field<Int32>("InstanceId"), false);
                instance.Load(row);
                result.Add(instance);
            }
            return result;
        }

        /// <summary>
        /// Selects by a class name given as text. Each object's class comes from the row's Type
        /// column and is then cast to TInstanceType.
        /// </summary>
        public IList<TInstanceType> GetAll<TInstanceType>(string type, string condition = null)
            where TInstanceType : IEdmInstance
        {
            EdmCommand command = EdmCommand.CreateCommand(Query);
            DataTable table = command.SelectInstances(type, condition, false);
            var result = new List<TInstanceType>();
            foreach (DataRow row in table.Rows)
            {
                var instance = (TInstanceType)Get(row.Field<Int32>("InstanceId"), row.Field<string>("Type"), false);
                instance.Load(row);
                result.Add(instance);
            }
            return result;
        }

        /// <summary>The contract's form: only the given attributes are selected, no subtypes.</summary>
        IList<TInstanceType> IIfcObjectStore.GetAll<TInstanceType>(string attributes, string condition)
        {
            // As GetAll<TInstanceType>(): the CLR class name is the model class, each row fills that class.
            DataTable table = EdmCommand.CreateCommand(Query).SelectInstances(typeof(TInstanceType).Name, attributes ?? string.Empty, condition, false);
            return GetAll<TInstanceType>(table);
        }

        /// <summary>The contract's form, with an attribute list; without a type the CLR class name is used.</summary>
        IList<TInstanceType> IIfcObjectStore.GetAllWithSubtypes<TInstanceType>(string type, string attributes, string condition)
        {
            DataTable table = EdmCommand.CreateCommand(Query).SelectInstances(type ?? typeof(TInstanceType).Name, attributes ?? string.Empty, condition, true);
            return GetAllOfRowTypes<TInstanceType>(table);
        }

        /// <summary>
        /// With no type, the CLR class name is used. Subtypes are included, so rows may be of
        /// several classes, each built from its own Type.
        /// </summary>
        public IList<TInstanceType> GetAllWithSubtypes<TInstanceType>(string type = null, string condition = null)
            where TInstanceType : IEdmInstance
        {
            EdmCommand command = EdmCommand.CreateCommand(Query);
            if (type == null)
            {
                type = typeof(TInstanceType).Name;
            }
            DataTable table = command.SelectInstances(type, condition, true);
            return GetAllOfRowTypes<TInstanceType>(table);
        }

        private IList<TInstanceType> GetAllOfRowTypes<TInstanceType>(DataTable table)
            where TInstanceType : IEdmInstance
        {
            var result = new List<TInstanceType>();
            foreach (DataRow row in table.Rows)
            {
                var instance = (TInstanceType)Get(row.Field<Int32>("InstanceId"), row.Field<string>("Type"), false);
                instance.Load(row);
                result.Add(instance);
            }
            return result;
        }

        /// <summary>
        /// A cache miss builds a new TInstanceType without any server call. The server is asked
        /// only when load is true and the object is not loaded yet.
        /// </summary>
        public TInstanceType Get<TInstanceType>(int instanceID, bool load = false)
            where TInstanceType : IEdmInstance, new()
        {
            IEdmInstance obj;
            if (instances.ContainsKey(instanceID))
            {
                obj = instances[instanceID];
            }
            else
            {
                obj = NewObject<TInstanceType>(instanceID);
            }
            if (load && !obj.IsLoaded)
            {
                LoadObject(obj);
            }

            return (TInstanceType)obj;
        }

        public TInstanceType Get<TInstanceType>(IEdmInstance instance)
            where TInstanceType : IEdmInstance, new()
        {
            // Always loads, unlike the id overload, whose load defaults to false.
            return Get<TInstanceType>(instance.InstanceId, true);
        }

        /// <summary>Loaded object for a reference a getter keeps; the type is taken from the reference.</summary>
        public TInstanceType Get<TInstanceType>(TInstanceType instance)
            where TInstanceType : IEdmInstance, new()
        {
            // The cast picks the IEdmInstance overload; without it this call would resolve to
            // itself and recurse.
            return Get<TInstanceType>((IEdmInstance)instance);
        }

        public TInstanceType Get<TInstanceType>(EdmUnknown instance)
            where TInstanceType : IEdmInstance
        {
            // Resolves a placeholder through the id-only lookup, which asks the server for the
            // real class on a miss.
            return (TInstanceType)Get(instance.InstanceId);
        }

        /// <summary>
        /// On a cache miss this always queries the server, because the class is only known from the
        /// row's Type; a cached object that is not loaded yet is fetched too.
        /// </summary>
        internal IEdmInstance Get(int instanceID)
        {
            IEdmInstance obj;
            if (instances.ContainsKey(instanceID))
            {
                obj = instances[instanceID];
            }
            else
            {
                EdmCommand command = EdmCommand.CreateCommand(Query);
                DataRow row = command.GetInstance(instanceID);

                obj = NewObject(instanceID, row.Field<string>("Type"));
                obj.Load(row);
            }
            if (!obj.IsLoaded)
            {
                LoadObject(obj);
            }
            return obj;
        }

        /// <summary>
        /// Creates by type name on a miss and loads only on request. An id already cached returns
        /// the cached object, whatever type is passed.
        /// </summary>
        public IEdmInstance Get(int instanceId, string type, bool load)
        {
            IEdmInstance obj;
            if (instances.ContainsKey(instanceId))
            {
                obj = instances[instanceId];
            }
            else
            {
                obj = NewObject(instanceId, type);
            }
            if (load && !obj.IsLoaded)
            {
                LoadObject(obj);
            }

            return obj;
        }

        private TInstanceType NewObject<TInstanceType>(int instanceId)
            where TInstanceType : IEdmInstance, new()
        {
            TInstanceType instance = new TInstanceType();
            instance.InstanceId = instanceId;
            instance.ObjectStore = this;
            // Dictionary.Add throws on a duplicate id; callers reach here only after a failed
            // ContainsKey check.
            instances.Add(instanceId, instance);
            return instance;
        }

        private IEdmInstance NewObject(int instanceId, string type)
        {
            IEdmInstance instance;

            // Classes are looked up in Torvoza.Edm.IfcClasses, ignoring case, because Type
            // arrives upper-cased.
            string typeFull = "Torvoza.Edm.IfcClasses." + type;
            // Searches only the executing assembly and needs a public parameterless constructor.
            // An unknown name returns null, which throws ArgumentException below.
            instance = (IEdmInstance)Assembly.GetExecutingAssembly().CreateInstance(typeFull,  true);
            if (instance == null)
            {
                throw new ArgumentException("Could not create object of type " + typeFull);
            }
            instance.InstanceId = instanceId;
            instance.ObjectStore = this;
            instances.Add(instanceId, instance);
            return instance;
        }

        private void LoadObject(IEdmInstance instance)
        {
            EdmCommand command = EdmCommand.CreateCommand(Query);
            // Aggregates load from the aggregate query's whole table; other objects load from
            // their single row.
            if (instance is IEdmAggregate)
            {
                ((IEdmAggregate)instance).Load(command.GetAggregate(instance.InstanceId));
            }
            else
            {
                instance.Load(command.GetInstance(instance.InstanceId));
            }
        }
    }
}

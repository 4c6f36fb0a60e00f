using System.Collections.Generic;
using System.Data;
using Ifc.Base.IfcClasses;

namespace Ifc.Base
{
    /// <summary>
    /// Interface for .NET Classes that implement an IIfcObjectStore
    /// </summary>
    public interface IIfcObjectStore : IIfcWriter
    {
        /// <summary>Defines total cached count of initialised c# objects, null if not relevant</summary>
        int Count { get; }

        /// <summary>Default (fallback) units should there not be any defined in the IfcProject - useful when tests are ran on partial IFCs.</summary>
        IDefaultUnitsManager DefaultUnits { get; }

        /// <summary>Clears all the objects cached in the IIfcObjectStore</summary>
        void ClearCache();

        /// <summary>Gets a particular IInstance from the store by its ifc id.</summary>
        /// <param name="load">If true, IInstance will be initialised immediately.</param>
        TInstanceType Get<TInstanceType>(long instanceId, bool load = false, DataRow row = null) where TInstanceType : IInstance, new();

        /// <summary>Gets a particular IInstance from the store by its ifc id. IInstance will not be initialised by this method. That function will return an uninitialised IInstance. If that IInstance is later Load()ed it will get its values.</summary>
        IInstance Get(long instanceId, string type, bool load, DataRow row);

        /// <summary>Gets a particular IInstance from the store by its ifc id. IInstance will be directly initialised by this method</summary>
        IInstance Get(long instanceId);

        /// <summary>Gets an IInstance out of a Unknown instance</summary>
        TInstanceType Get<TInstanceType>(Unknown instance) where TInstanceType : IInstance;

        /// <summary>Gets an IInstance out of an IInstance or creates a new one</summary>
        TInstanceType Get<TInstanceType>(IInstance instance) where TInstanceType : IInstance, new();

        /// <summary>Gets the stored, loaded object for a reference that a getter keeps; the type is taken from the reference.</summary>
        TInstanceType Get<TInstanceType>(TInstanceType instance) where TInstanceType : IInstance, new();


        /// <param name="attributes">An optional raw attributes string</param>
        /// <param name="condition">An optional raw condition string</param>
        /// <param name="limit">Optional limit on the amount of rows returned or a value less than or equal to 0 to imply no limit. Defaults to no limit.</param>
        /// <summary>Global method used to get all IInstance of a particular type</summary>
        /// <remarks>I.e. GetAll&lt;IfcPointOnCurve&gt;()</remarks>
        IList<TInstanceType> GetAll<TInstanceType>(string attributes = "", string condition = "", int limit = 0) where TInstanceType : IInstance, new();

        /// <param name="type">Will constrain the type selection to inherited/derived types from type</param>
        /// <param name="attributes">An optional raw attributes string</param>
        /// <param name="condition">An optional raw condition string</param>
        /// <param name="limit">Optional limit on the amount of rows returned or a value less than or equal to 0 to imply no limit. Defaults to no limit.</param>
        /// <summary>Global method used to get all IInstance of a particular type with subtypes</summary>
        /// <remarks>I.e. GetAll&lt;IfcProduct&gt;()</remarks>
        IList<TInstanceType> GetAllWithSubtypes<TInstanceType>(string type = null, string attributes = null, string condition = null, int limit = 0) where TInstanceType : IInstance;

        /// <summary>Is this particular instance cached in this object store</summary>
        bool IsCached(IInstance instance);

        /// <summary>Gets a list of properties from all the associated relating property sets and applies overrides</summary>
        List<IExProperty> GetAllProperties(IfcRoot ifcRoot);

        /// <summary>
        /// Plain values go through here. Linked instances and aggregates use SetInstanceAttribute
        /// and SetAggregateAttribute instead, as the generated setters do.
        /// </summary>
        void SetAttribute<T>(Instance instance, string key, T value);

        /// <summary>Sets the attribute for the specified instance. MUST be saved with SaveChanges</summary>
        /// <returns>The id of the new instance</returns>
        long SetInstanceAttribute<T>(Instance instance, string key, T value) where T : Instance;

        /// <summary>Sets the aggregate instance for the specified instance. MUST be saved with SaveChanges</summary>
        /// <returns>The id of the new instance</returns>
        long SetAggregateAttribute<T>(Instance instance, string key, Aggregate<T> value);

        /// <summary>Sets the aggregate from any sequence of members; an Aggregate is used as it is.</summary>
        long SetAggregateAttribute<T>(Instance instance, string key, IEnumerable<T> value);

        /// <summary>Adds the value to the specified aggregate instance in real time.</summary>
        void AppendAggregateMember(IAggregate aggregateInstance, object member);

        /// <summary>Removes the value from the specified aggregate instance in real time.</summary>
        void RemoveAggregateMember(IAggregate aggregateInstance, object member);

        /// <summary>
        /// Gives raw DataTable and DataRow access. GetInstance and GetAggregate take long ids,
        /// while the generated loaders narrow stored ids to int before lookup.
        /// </summary>
        ICommand GetCommand();

        /// <summary>
        /// Instances already handed out still resolve their links through this store on each read,
        /// so finish reading them before closing.
        /// </summary>
        void Close();
    }
}

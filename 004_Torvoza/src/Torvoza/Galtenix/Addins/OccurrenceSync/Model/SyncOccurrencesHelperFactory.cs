namespace Torvoza.Galtenix.Addins.OccurrenceSync.Model
{
    using Torvoza.Galtenix.Classes;
    using Integration.Concepts;
    using Integration.Concepts.Model;
    using Infrastructure.ORM.Attribute;
    using System.Collections.Generic;
    using IExternalItem = Integration.Concepts.Model.IExternalItem;

    /// <summary>
    /// Represents a factory for <see cref="SyncOccurrencesHelper{TExternalInstance}"/> instances
    /// </summary>
    /// <typeparam name="TExternalInstance">Third part application's element</typeparam>
    public class SyncOccurrencesHelperFactory<TExternalInstance> : ISyncOccurrencesHelperFactory<TExternalInstance>
        where TExternalInstance : class, IExternalItem
    {
        /// <summary>
        /// The factory holds shared builders and the link manager. Each helper it creates receives
        /// these same instances and differs only in its attribute set.
        /// </summary>
        private readonly ICanWriteKeyData linkManager;
        private readonly StandardRoomArticleOccurrenceBuilder stdRoomOccurrenceBuilder;
        private readonly RoomArticleOccurrenceBuilder roomOccurrenceBuilder;

        /// <summary>
        /// Initializes a new instance of the <see cref="SyncOccurrencesHelperFactory{TExternalInstance}" /> class.
        /// </summary>
        /// <param name="roomOccurrenceBuilder">Builder for room occurrences</param>
        /// <param name="stdRoomOccurrenceBuilder">Builder for standard room occurrences</param>
        /// <param name="linkManager">Manager for the external application links</param>
        public SyncOccurrencesHelperFactory(RoomArticleOccurrenceBuilder roomOccurrenceBuilder, StandardRoomArticleOccurrenceBuilder stdRoomOccurrenceBuilder, ICanWriteKeyData linkManager)
        {
            this.roomOccurrenceBuilder = roomOccurrenceBuilder;
            this.stdRoomOccurrenceBuilder = stdRoomOccurrenceBuilder;
            this.linkManager = linkManager;
        }

        /// <summary>
        /// Create a new instance of <see cref="SyncOccurrencesHelper{TExternalInstance}"/> with a defined set
        /// of attributes to load
        /// </summary>
        /// <param name="attributesToLoad">Attributes that are supposed to be loaded within occurrences</param>
        /// <returns>A new instance of the helper</returns>
        public SyncOccurrencesHelper<TExternalInstance> CreateSyncHelper(IEnumerable<DbAttributeDefinition> attributesToLoad)
        {
            // attributesToLoad is passed through without any check or copy, so a lazy sequence is
            // evaluated by the helper, not here.
            return new SyncOccurrencesHelper<TExternalInstance>(this.roomOccurrenceBuilder, this.stdRoomOccurrenceBuilder, attributesToLoad, this.linkManager);
        }
    }
}

/*
 * Base class shared by occurrence kinds. Subclasses supply status, swappability, sub-occurrence
 * and read-only rules. The class itself stores the quantity, comment, owner, priority, the parent
 * occurrence and the article reference, plus a permission level that falls back to the article's
 * level while the item is still new.
 */
using Infrastructure;
using Infrastructure.ORM;

namespace Domain
{
    public abstract class AbstractOccurrence : DbParametricItem, IPermissionCheck
    {
        public abstract string Status { get; }

        public abstract bool IsSwappable { get; }

        public abstract bool IsSubOccurrence { get; }

        public abstract bool IsReadOnly(IUserPermission user);

        private PermissionLevel userPermission;

        public int? QuantityId { get; set; }

        public int? CategoryId { get; set; }

        public Article Article { get; set; }

        public int ArticleId { get; set; }

        public PermissionLevel UserPermission
        {
            get
            {
                // A new item whose own level is still Unspecified borrows its article's level, or
                // gets Error when no article is set. For example, a new item with
                // Article.UserPermission = X reports X. After a setter stores any other value,
                // that stored value wins. An item that is not new returns the stored value even
                // when it is Unspecified.
                if (userPermission == PermissionLevel.Unspecified && IsNew)
                {
                    return Article?.UserPermission ?? PermissionLevel.Error;
                }

                return userPermission;
            }

            set
            {
                userPermission = value;
            }
        }

        public EquipmentListType EquipmentListType
        {
            get;
            protected set;
        }

        public EquipmentListCategory EquipmentListCategory
        {
            get;
            protected set;
        }

        /// <summary>
        /// Anzahl
        /// </summary>
        public int Quantity { get; set; }

        public string Comment { get; set; }

        public OccurrenceOwner Owner { get; set; }

        public OccurrencePriority Priority { get; set; }

        public Occurrence ParentOccurrence { get; set; }
    }
}

/*
 * Holds one node of a classification tree: code, name, description, optional due date, counts,
 * parent, children, and display strings built from these. Setting a non-null Parent copies the
 * parent's ClassificationType, so a child takes its type from its parent. Only administrators may
 * edit an entry.
 */
using System.Diagnostics;
using System;
using System.Collections.Generic;
using Infrastructure;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;

namespace Domain
{
    [DebuggerDisplay("ClassificationEntry: {CodeAndName}")]
    public class ClassificationEntry : DbParametricItem, IPermissionCheck
    {
        private ClassificationEntry parent;

        public int Id { get; set; }

        public string Name { get; set; }

        public string Code { get; set; }

        public string Description { get; set; }

        public DateTime? DueDate { get; set; }

        public int SystemsCount { get; set; }

        public int ArticlesCount { get; set; }

        public string Source{ get; set; }

        public string CodeAndName
        {
            get
            {
                // A null code yields an empty string even when Name is set; otherwise code "A1"
                // and name "Walls" give "A1 - Walls".
                if (Code == null)
                    return string.Empty;
                return Code + " - " + Name;
            }
        }

        public string DisplayValue
        {
            get
            {
                if (DueDate == null) return CodeAndName;
                // The due date is appended in parentheses in the current culture's short date
                // format.
                return string.Format("{0} ({1:d})", CodeAndName, DueDate);
            }
        }

        public ClassificationType ClassificationType
        {
            get;
            set;
        }

        public ClassificationEntry Parent
        {
            get { return parent; }
            set
            {
                parent = value;
                // The type is copied only for a non-null parent, so clearing Parent keeps the
                // previous type.
                if (value != null)
                    ClassificationType = parent.ClassificationType;
            }
        }

        public IList<ClassificationEntry> Subclassifications { get; set; }

        public int SubclassificationCount { get; set; }

        public int? ParentId { get; set; }

        /// <summary>
        /// The entry's identity is its Id.
        /// </summary>
        protected override object ObjectId => Id;

        public bool IsReadOnly(IUserPermission permission)
        {
            return !permission.IsAdmin;
        }
    }
}

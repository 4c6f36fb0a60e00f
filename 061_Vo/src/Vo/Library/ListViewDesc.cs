/*
 * Describes a list item by name, index and occurrence index, and lets IncludeItem decide for each
 * item type number whether the item is accepted. ListItemDesc accepts no type and AllListItemDesc
 * accepts every type; subclasses override IncludeItem to choose.
 */
namespace Vo.Library
{
    using global::System;
    using global::System.Runtime.InteropServices;
    using Vulcan;
    using Vulcan.Internal;
    using Vulcan.VO;

    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    public class AllListItemDesc : ListItemDesc
    {
        [ClipperCallingConvention(new string[] { "cName" })]
        public AllListItemDesc(params __Usual[] uArgs) : base(uArgs)
        {
        }

        // Methods
        public override bool IncludeItem(int nType)
        {
            // Accepts every type number, IDType.AUDGMethod (0) included.
            return true;
        }
    }

    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    public class ListItemDesc
    {
        // Fields
        protected string cName;
        /// <summary>
        /// Index and OccurrenceIndex only store what callers set, with no checks.
        /// </summary>
        protected int nIndex;
        protected uint nOccurrenceIndex;

        /// <summary>
        /// Item type numbers a window hands to IncludeItem (014 ArticleWindow.CheckListItemDesc). AUDGMethod is 0, the number
        /// NextPrevSplitWindow passes: it narrows nothing (003 ArticleListItemDesc narrows only for 1 and 2), as the newer
        /// ArticleManagerOpenArticle accepts every item.
        /// </summary>
        public static class IDType
        {
            public const int AUDGMethod = 0;
        }

        // Methods
        [ClipperCallingConvention(new string[] { "cName" })]
        public ListItemDesc(params __Usual[] uArgs)
        {
            // The name comes from the first argument, or NIL when no argument is given.
            __Usual cName = ((uArgs == null || 0 >= uArgs.Length) ? __Usual._NIL : uArgs[0]);
            this.cName = "";
            this.cName = (string)cName;
        }

        public virtual bool IncludeItem(int nType)
        {
            // The base accepts nothing.
            return false;
        }

        // Properties
        public virtual string Name
        {
            get
            {
                return this.cName;
            }
        }

        public virtual int Index
        {
            get
            {
                return this.nIndex;
            }

            set
            {
                this.nIndex = value;
            }
        }

        public virtual uint OccurrenceIndex
        {
            get
            {
                return this.nOccurrenceIndex;
            }

            set
            {
                this.nOccurrenceIndex = value;
            }
        }
    }
}

/*
 * Models an abstract record of one database item occurring inside another under an equipment list
 * type, tied to a project. The constructor fixes the item, its container and the list type, and
 * clears the new, deleted and changed flags that Status later reads in order of precedence. The
 * deleted flag and the list category change only through guarded setters. The status and
 * sub-status numbers are plain values that come back again as icon indexes. Save does nothing here
 * and returns false.
 */
namespace Torvoza.Galtenix.Classes
{
using System.Runtime.InteropServices;

    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    public abstract class Occurrence : DBItem
    {
        /// <summary>
        /// Set by the constructor and read back through Item.
        /// </summary>
        protected DBItem oItem;
        protected DBItem oOccursIn;
        protected Domain.EquipmentListType oListType;
        protected int nEquipmentListCategoryId;
        protected int nSubCategoryId;

        /// <summary>
        /// Shared by StatusIndex and StatusIconIndex, so setting the index also changes the icon
        /// number returned.
        /// </summary>
        protected int nStatus;
        /// <summary>
        /// Written through SubStatusIndex and read only as OverlayIconIndex.
        /// </summary>
        protected int nSubStatus;

        public Occurrence(DBItem oItem, DBItem oOccursIn, Domain.EquipmentListType oListType, Project oProject)
            : base(0, oProject)
        {
            this.oItem = oItem;
            this.oOccursIn = oOccursIn;
            this.oListType = oListType;

            // The flags are reset after the base constructor runs, so a fresh occurrence shows an
            // empty Status until something marks it.
            lNew = false;
            lDeleted = false;
            lHasChanged = false;
        }

        public virtual int SubCategoryId
        {
            get
            {
                return nSubCategoryId;
            }
            set
            {
                nSubCategoryId = value;
            }
        }

        public virtual bool DELETED
        {
            set
            {
                // The request is ignored when the record is not Editable or the value is
                // unchanged.
                if (lDeleted != value && Editable)
                {
                    lDeleted = value;
                }
            }
        }

        public override int ID
        {
            get
            {
                return base.ID;
            }
            set
            {
                // Writes the field directly instead of going through the base setter.
                nID = value;
            }
        }

        public virtual Domain.EquipmentListType ListType
        {
            get
            {
                return oListType;
            }
        }

        public virtual string EquipmentListName
        {
            get
            {
                if (oListType != null)
                {
                    return oListType.Name;
                }
                else
                {
                    return "";
                }
            }
        }

        public virtual int EquipmentListCategoryId
        {
            set
            {
                // HasChanged is raised only on a real change, so assigning the same id twice
                // leaves the record unchanged.
                if (nEquipmentListCategoryId != value)
                {
                    nEquipmentListCategoryId = value;
                    HasChanged = true;
                }
            }
        }

        public virtual DBItem Item { get { return oItem; } }
        public virtual DBItem OccursIn { get { return oOccursIn; } }

        public virtual int OverlayIconIndex { get { return nSubStatus; } }

        public override bool Save()
        {
            // Returns false without writing anything.
            return false;
        }

        public virtual string Status
        {
            get
            {
                // New outranks changed, and changed outranks deleted: a record that is both
                // changed and deleted shows the changed text.
                if (IsNew)
                {
                    return Languages.Language.GetLang("LANG_NEW");
                }
                else if (HasChanged)
                {
                    return Languages.Language.GetLang("LANG_CHANGED");
                }
                else if (IsDeleted)
                {
                    return Languages.Language.GetLang("LANG_DELETED");
                }
                else
                {
                    return "";
                }
            }
            // (VO: the ASSIGN is declared by the subclasses that keep a status text of their own; a plain
            // occurrence keeps none, its status follows from IsNew/HasChanged/IsDeleted.)
            set { }
        }

        public virtual int StatusIconIndex { get { return nStatus; } }

        public virtual int StatusIndex
        {
            get
            {
                return nStatus;
            }
            set
            {
                nStatus = value;
            }
        }

        public virtual int SubStatusIndex
        {
            set
            {
                nSubStatus = value;
            }
        }
    }

}

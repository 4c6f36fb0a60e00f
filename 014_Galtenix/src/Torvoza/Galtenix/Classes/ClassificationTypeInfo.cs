/*
 * Holds a classification type id, fixed at construction, with a string-to-int dictionary that
 * starts empty; callers fill and read it through Entries, which hands out the live dictionary
 * itself.
 */
using System.Collections.Generic;
using Vulcan.VO;
using Vulcan;

namespace Torvoza.Galtenix.Classes
{
    public class ClassificationTypeInfo
    {
        private int nTypeID;
        private Dictionary<string, int> oEntries;

        public ClassificationTypeInfo(int nTypeId)
        {
            nTypeID = nTypeId;
            oEntries = new Dictionary<string, int>();
        }

        public virtual int TypeId
        {
            get { return nTypeID; }
        }

        public virtual Dictionary<string, int> Entries
        {
            get { return oEntries; }
        }
    }
}

/*
 * Implements StreamingInterface with a stored Root and fixed results: Init and Delete return
 * false, Update returns -1 and GetRevisions returns an empty array, whatever arguments are passed.
 */
using Evrevel.Enterprise.Manager.Common;

namespace Evrevel.Enterprise.Manager
{
    public class StreamingControllercs : StreamingInterface
    {
        private string root;

        public string Root
        {
            get {
               return root;
            }
            set {
               root = value;
            }
       }

       public bool Init(string modelId)
       {
            return false;
       }

        public int Update(string modelId, Source source, string[] includeGuids, string[] excludeGuids)
        {
            return -1;
        }

        public bool Delete(string modelId)
        {
            return false;
        }

        public int[] GetRevisions()
        {
            int[] l = new int[0];
            return l;
        }
    }
}

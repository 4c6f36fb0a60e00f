using VulcanRTFuncs;
using Vulcan;
using Library;

namespace Torvoza.Galtenix.Classes
{
    public class LogRecordArticle : LogRecordNew
    {
        protected string source = "";
        public LogRecordArticle(int nID, Project oProject, string cTableName, string cLogName)
            : base(nID, oProject, cTableName, cLogName)
        {
        }

        protected bool lIsFieldData;
        public virtual bool IsFieldData
        {
            get
            {
                return lIsFieldData;
            }
            set
            {
                lIsFieldData = value;
            }
        }

        /// <summary>
        /// Loads the log record together with the article it refers to
        /// </summary>
        /// <param name="oQuery">Data row</param>
        /// <returns>True or false</returns>
        public override bool Load(Vo.Library.SQLQuery oQuery)
        {
            // The base load result is ignored, and the method always returns true.
            base.Load(oQuery);
            // The article is built from the same row, so the query must contain article_id and
            // that article's columns.
            oArticle = new Article(oQuery.FieldGetByName("article_id").FromDBToInt(), oProject, oQuery, true);
            
            // The source is kept so that Save can pass it back to the base save.
            source = oQuery.FieldGetByName("source").FromDBToString();

            return true;
        }

        protected Article oArticle;
        public virtual Article Article
        {
            get
            {
                return oArticle;
            }
        }
        #region Save
        /// <summary>
        /// Saves the object in the proj database
        /// </summary>
        /// <returns>Returns a logic value that reflects if the job succeded or not</returns>
        public override bool Save()
        {
            // Saves with the source read in Load, or an empty string when Load never ran, and the
            // "version" argument.
            return base.Save(source, "version");
        }

        #endregion
    }
}

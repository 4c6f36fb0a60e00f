/*
 * Maps a model name to its cloud URN for the current project, kept in the cloud_model table
 * through SQL built by string formatting. PersistUrn writes a row only when IsModelUploaded finds
 * none, so an existing URN is never replaced. ReadUrn returns an empty string when no row exists.
 */
using System;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Library;
using Infrastructure.Extensions;

namespace Torvoza.Galtenix.Revit.Cloud
{
    public class DataPersister
    {
        #region Static methods
        public static void PersistUrn(string urn, string modelName)
        {
            if (IsModelUploaded(modelName)) return;
            CSQLQuery.ExecuteNoneQuery(@"INSERT INTO 
                            cloud_model (cloud_urn, revit_model_id, project_id) 
                            VALUES ('{0}', '{1}', '{2}');".FormatWith(EscapeLiteral(urn), EscapeLiteral(modelName), ProjectBase.CurrentInstance.Number));
        }

        public static string ReadUrn(string modelName)
        {
            if (!IsModelUploaded(modelName)) return string.Empty;
            return (string) CSQLQuery.ExecuteScalar(@"SELECT cloud_urn 
                FROM cloud_model WHERE project_id = '{0}' AND 
                revit_model_id = '{1}';".FormatWith(ProjectBase.CurrentInstance.Number, EscapeLiteral(modelName)));
        }

        public static bool IsModelUploaded(string modelName)
        {
            // The count is cast straight to long, so the driver must return a 64-bit integer; any
            // positive count, duplicates included, means uploaded.
            var count = (long) CSQLQuery.ExecuteScalar(@"SELECT count(*) 
                FROM cloud_model WHERE project_id = '{0}' AND 
                revit_model_id = '{1}';".FormatWith(ProjectBase.CurrentInstance.Number, EscapeLiteral(modelName)));
            return count > 0;
        }
        #endregion

        #region Private methods
        private static string EscapeLiteral(string value)
        {
            // Doubles each single quote so the value stays one SQL string literal, e.g. it's
            // becomes it''s; null stays null.
            return value == null ? null : value.Replace("'", "''");
        }
        #endregion
    }
}

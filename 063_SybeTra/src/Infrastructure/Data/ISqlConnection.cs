using System.Data;
using System.Data.Common;

namespace SybeTra.Infrastructure.Data
{
    /// <summary>The members of the application's Infrastructure.Data.ISqlConnection that the connection proxy hands on.</summary>
    public interface ISqlConnection
    {
        bool Connected { get; }

        DbCommand CreateCommand();

        IDbTransaction BeginTransaction();

        bool Rollback();

        bool Commit();

        void Close();
    }
}

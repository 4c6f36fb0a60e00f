/*
 * Database connection: reports server info and connected state, exposes a settable WeakEvent for
 * connection changes, and creates commands, transactions, commits and rollbacks.
 */
using System.Data;
using System.Data.Common;
using Infrastructure.Notification;

namespace Infrastructure.Data
{
    public interface ISqlConnection
    {
        ISqlServerInfo ServerInfo { get; }

        bool Connected { get; }

        WeakEvent ConnectionChanged { get; set; }

        DbCommand CreateCommand();

        IDbTransaction BeginTransaction();

        bool Rollback();

        bool Commit();

        void Close();
    }
}

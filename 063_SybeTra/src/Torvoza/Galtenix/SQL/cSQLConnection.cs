/*
 * Exposes an SQL connection by forwarding each instance property and method, unchanged, to the
 * dynamic object held in Origin, so member binding happens only at run time. The static Current
 * property is read and written through Reflection helpers rather than through a field declared
 * here.
 */
using System;
using System.Data;
using System.Data.Common;
using System.Security;
using SybeTra.Infrastructure.Data;

namespace SybeTra.Torvoza.Galtenix.SQL
{
    public class cSQLConnection: ICSharpClassProxy, ISqlConnection
    {
        #region Constructors
        public cSQLConnection(dynamic origin)
        {
            Origin = origin;
        }
        public cSQLConnection()
        {
            // Passes this proxy and an empty argument array to Reflection.CallConstructor, and the
            // returned object becomes Origin.
            Origin = Reflection.CallConstructor<cSQLConnection>(this, new object[0]);
        }
        #endregion
        public dynamic Origin { get; }
        #region Properties
        public static cSQLConnection Current
        {
            get
            {
                object current = Reflection.GetStaticFieldOrProperty(typeof(cSQLConnection), nameof(Current));
                // A null lookup yields null rather than a proxy wrapping null.
                if (current == null)
                    return null;
                // Each read builds a new wrapper, so two reads of Current give distinct proxy
                // instances.
                return new cSQLConnection(current);
            }
            // Stores value.Origin rather than the proxy itself, which is why the getter rewraps
            // it.
            set => Reflection.SetStaticFieldOrProperty(typeof(cSQLConnection), nameof(Current), value.Origin);
        }
        public Exception Error => (Origin.Error);
        public bool Connected => (Origin.Connected);
        public bool ThrowErrorsInsteadOfHandle
        {
            get => (Origin.ThrowErrorsInsteadOfHandle);
            set => Origin.ThrowErrorsInsteadOfHandle = value;
        }
        #endregion
        #region Methods
        public bool ConnectAllParams(string dataSource, string username, SecureString pwd, string host, string database) => Origin.ConnectAllParams(dataSource, username, pwd, host, database);
        /// <summary>
        /// Same as the overload above, but it also passes a port number through.
        /// </summary>
        public bool ConnectAllParams(string dataSource, string username, SecureString securePassword, string host, int port, string database) => Origin.ConnectAllParams(dataSource, username, securePassword, host, port, database);
        public DbCommand CreateCommand() => Origin.CreateCommand();
        public IDbTransaction BeginTransaction() => Origin.BeginTransaction();
        public bool Commit() => Origin.Commit();
        public bool EndTransaction() => Origin.EndTransaction();
        public void Close() => Origin.Close();
        public bool Rollback() => Origin.Rollback();
        #endregion

    }
}

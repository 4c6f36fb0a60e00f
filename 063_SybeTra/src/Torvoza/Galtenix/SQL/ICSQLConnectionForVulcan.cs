/*
 * Extends ISqlConnection with the last Exception, a throw-instead-of-handle flag, EndTransaction,
 * and two connect overloads that take the password as SecureString, one of them with an explicit
 * port.
 */
using System;
using System.Security;
using SybeTra.Infrastructure.Data;

namespace SybeTra.Torvoza.Galtenix.SQL
{
    public interface ICSQLConnectionForVulcan : ISqlConnection
    {
        Exception Error { get; }
        bool ThrowErrorsInsteadOfHandle { get; set; }
        bool ConnectAllParams(string dataSource, string username, SecureString pwd, string host, string database);
        bool ConnectAllParams(string dataSource, string username, SecureString securePassword, string host, int port, string database);

        bool EndTransaction();
    }
}

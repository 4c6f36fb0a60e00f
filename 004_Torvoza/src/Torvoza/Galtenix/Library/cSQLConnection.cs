/*
 * Wraps a single Npgsql connection to PostgreSQL together with at most one current transaction.
 * ConnectAllParams builds the connection string and opens it, and on success remembers the user
 * name and password. Connection failures are stored in Error and signalled by a false return
 * rather than thrown. BeginTransaction, Commit and Rollback work on the stored transaction, which
 * Close clears, and ReConnect reopens the existing connection object with its saved connection
 * string. The server encoding is fetched once and then cached.
 */
using System;
using Npgsql;
using System.Data;
using System.Net.Security;
using System.Text;
using Torvoza.Galtenix.Language;

namespace Torvoza.Galtenix.Library
{
    public class cSQLConnection
    {
        /// <summary>
        /// Null means no level was set, so the getter falls back to ReadCommitted.
        /// </summary>
        IsolationLevel? isolationLevel = null;

        /// <summary>
        /// password and userID are assigned only after a successful open in ConnectAllParams, so
        /// both stay null until then.
        /// </summary>
        string password;
        string serverEncoding;
        string userID;
        NpgsqlConnection npgsqlConnection;
        NpgsqlTransaction transaction;

        public bool Connected
        {
            get
            {
                // With no connection object yet this reports false.
                if (npgsqlConnection == null)
                    return false;
                else
                    return npgsqlConnection.State == ConnectionState.Open;
            }
        }

        public NpgsqlConnection Connection
        {
            get { return npgsqlConnection; }
        }

        public string DataSource
        {
            get { return string.Empty; }
        }

        public IsolationLevel TransactionIsolationLevel
        {
            // The getter is private, and BeginTransaction is its only reader here.
            private get
            {
                if (isolationLevel == null)
                {
                    return IsolationLevel.ReadCommitted;
                }
                else
                {
                    return (IsolationLevel)isolationLevel;
                }
            }
            set
            {
                isolationLevel = value;
            }
        }

        /// <summary>
        /// ConnectAllParams and ReConnect set this on failure, and nothing here resets it to null.
        /// After a later success it can therefore still hold an old error.
        /// </summary>
        public Exception Error
        {
            get;
            private set;
        }

        public bool ThrowErrorsInsteadOfHandle
        {
            get;
            set;
        }

        public string Password
        {
            get { return password; }
        }

        public string ServerEncoding
        {
            get
            {
                // Runs SHOW server_encoding on first use and caches the result. This needs an open
                // connection, and an empty or null result makes the query run again next time.
                if (string.IsNullOrEmpty(serverEncoding))
                {
                    var sql = new NpgsqlCommand("SHOW server_encoding", npgsqlConnection);
                    serverEncoding = (string)sql.ExecuteScalar();
                }
                return serverEncoding;
            }
        }

        public string UserEmail
        {
            get;
            set;
            
        }

        public string UserFullName
        {
            get;
            set;
            
        }

        public string UserID
        {
            get { return userID; }
        }

        public string Version
        {
            get { return npgsqlConnection.PostgreSqlVersion.ToString(); }
        }

        public bool BeginTransaction()
        {
            if (!this.Connected)
            {
                return false;
            }
            try
            {
                // Overwrites any stored transaction; a failure to begin returns false without
                // setting Error.
                transaction = npgsqlConnection.BeginTransaction(TransactionIsolationLevel);
            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }

        public void Close()
        {
            // The transaction reference is dropped first. Close needs a connection object, so
            // ConnectAllParams must have run before it.
            transaction = null;
            npgsqlConnection.Close();
        }

        public bool Commit()
        {
            // A committed or rolled-back transaction reports a null Connection, so a second Commit
            // or Rollback returns false instead of calling into it.
            if (transaction != null && transaction.Connection != null)
            {
                transaction.Commit();
                return true;
            }
            return false;
        }

        public bool ConnectAllParams(string dataSource, string username, string pwd, string host, string database)
        {
            // Uses 5432, the standard PostgreSQL port.
            return ConnectAllParams(dataSource, username, pwd, host, 5432, database);
        }

        public bool ConnectAllParams(string dataSource, string username, string pwd, string host, int port, string database)
        {
            // Pooling is off, commands may run for up to 600 seconds, and SSL is used when the
            // server offers it.
            var connString = new NpgsqlConnectionStringBuilder()
            {
                Host = host,
                Port = port,
                Username = username,
                Password = pwd,
                Database = database,
                Pooling = false,
                CommandTimeout = 600,
                SslMode = SslMode.Prefer
            };
            try
            {
                npgsqlConnection = new NpgsqlConnection()
                {
                    
                    ConnectionString = connString.ConnectionString
                };
            }
            catch (ArgumentException ex)
            {
                // An ArgumentException while assigning the connection string is reported as an
                // illegal password character.
                Error = new ArgumentException(Language.Language.GetLang("LANG_THE_PASSWORD_CONTAINS_ILLEGAL_CHARACTER"), ex);
                return false;
            }

            // The server certificate is accepted only when validation found no policy errors.
            this.npgsqlConnection.UserCertificateValidationCallback += (sender, cert, certChain, policyErrors) => policyErrors == SslPolicyErrors.None;

            try
            {
                npgsqlConnection.Open();
            }
            catch (NpgsqlException ex)
            {
                // Round-tripping through ASCII turns each non-ASCII character into '?'. "pässword"
                // becomes "p?ssword", differs from the input, and is reported as an illegal
                // character; a comma gets the same message.
                string asciiString = Encoding.ASCII.GetString(Encoding.ASCII.GetBytes(pwd));
                if (pwd != asciiString)
                {
                    Error = new ArgumentException(Language.Language.GetLang("LANG_THE_PASSWORD_CONTAINS_ILLEGAL_CHARACTER"), ex);
                }
                else if (pwd.Contains(","))
                {
                    Error = new ArgumentException(Language.Language.GetLang("LANG_THE_PASSWORD_CONTAINS_ILLEGAL_CHARACTER"), ex);
                }
                else
                {
                    Error = ex;
                }
                return false;
            }
            catch (Exception ex)
            {
                Error = ex;
                return false;
            }

            // Credentials are kept only after Open has succeeded, and the return value rechecks
            // the connection state.
            userID = username;
            password = pwd;
            return (npgsqlConnection.State == ConnectionState.Open);
        }

        public bool EndTransaction()
        {
            return true;
        }

        public bool ReConnect()
        {
            // Needs a connection object with a connection string from an earlier ConnectAllParams;
            // any exception from Open is stored in Error.
            if (npgsqlConnection == null || string.IsNullOrEmpty(npgsqlConnection.ConnectionString))
                return false;
            try
            {
                npgsqlConnection.Open();
            }
            catch (Exception ex)
            {
                Error = ex;
                return false;
            }
            return true;
        }

        public bool Rollback()
        {
            if (transaction != null && transaction.Connection != null)
            {
                transaction.Rollback();
                return true;
            }
            return false;
        }
    }
}

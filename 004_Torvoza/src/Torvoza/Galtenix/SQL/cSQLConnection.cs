/*
 * Wraps one unpooled Npgsql connection to a PostgreSQL server behind ISqlConnection and
 * ISqlServerInfo. ConnectAllParams builds the connection string, opens the connection and records
 * the server version and user id. Open failures go into Error and the method returns false.
 * ReConnect reopens the same connection object. BeginTransaction stores the transaction that
 * Commit and Rollback then act on, and Close discards it. The server version and encoding are read
 * lazily and cached, with fallback values if the server cannot be asked.
 */
using System;
using System.Data;
using System.Net.Security;
using System.Security;
using Infrastructure;
using Infrastructure.Data;
using Infrastructure.Helpers;
using Infrastructure.Notification;
using Languages;
using Npgsql;
using NpgsqlTypes;

namespace Torvoza.Galtenix.SQL {
	using Language = Languages.Language;

	public class cSQLConnection : ISqlConnection, ISqlServerInfo {
		public static cSQLConnection Current;

		private string serverEncoding;
		private string userId;
		private NpgsqlConnection npgsqlConnection;
		private Version postgreSqlVersion;
		private NpgsqlTransaction transaction;
		private IsolationLevel? isolationLevel;

		/// <summary>
		/// A failed read caches 0.0, so it is not retried until a connect or reconnect overwrites
		/// it.
		/// </summary>
		Version ISqlServerInfo.ServerVersion {
			get {
				if (this.postgreSqlVersion == null) {
					this.postgreSqlVersion = this.GetPostgreSqlVersion();
				}
				return this.postgreSqlVersion;
			}
		}

		public ISqlServerInfo ServerInfo => this;

		public bool Connected => this.npgsqlConnection == null ? false : this.npgsqlConnection.State == ConnectionState.Open;

		public IsolationLevel TransactionIsolationLevel {
			// Read only inside the class, by BeginTransaction; it is ReadCommitted until a value
			// is set.
			private get => this.isolationLevel ?? IsolationLevel.ReadCommitted;
			set => this.isolationLevel = value;
		}

		public Exception Error { get; private set; }

		public bool ThrowErrorsInsteadOfHandle { get; set; }

		public string ServerEncoding {
			get {
				// A null or empty value queries the server. If the query throws, "UTF8" is cached
				// instead.
				if (string.IsNullOrEmpty(this.serverEncoding)) {
					try {
						var command = new NpgsqlCommand("SHOW server_encoding", this.npgsqlConnection);
						this.serverEncoding = (string) command.ExecuteScalar();
					} catch (Exception) {
						this.serverEncoding = "UTF8";
					}
				}
				return this.serverEncoding;
			}
		}

		public string Host => this.npgsqlConnection.Host;

		public string Database => this.npgsqlConnection.Database;

		public string UserEmail {
			get;
			set;
		}

		public string UserFullName {
			get;
			set;
		}

		public string UserID => this.userId;

		public WeakEvent ConnectionChanged {
			get;
			set;
		} = new WeakEvent();

		public System.Data.Common.DbCommand CreateCommand() => this.npgsqlConnection.CreateCommand();

		/// <summary>
		/// Returns null when not connected or when starting a transaction fails; on success it
		/// replaces any stored transaction.
		/// </summary>
		public IDbTransaction BeginTransaction() {
			if (!this.Connected) {
				return null;
			}
			try {
				this.transaction = this.npgsqlConnection.BeginTransaction(this.TransactionIsolationLevel);
			} catch (Exception) {
				return null;
			}

			return this.transaction;
		}

		public void Close() {
			this.transaction = null;
			this.npgsqlConnection.Close();
		}

		public bool Commit() {
			// A completed Npgsql transaction reports a null Connection, so a second Commit returns
			// false instead of throwing.
			if (this.transaction != null && this.transaction.Connection != null) {
				this.transaction.Commit();
				return true;
			}
			return false;
		}

		/// <summary>
		/// Uses 5432, PostgreSQL's standard port.
		/// </summary>
		public bool ConnectAllParams(string dataSource, string username, SecureString pwd, string host, string database) => this.ConnectAllParams(dataSource, username, pwd, host, 5432, database);

		public bool ConnectAllParams(string dataSource, string username, SecureString securePassword, string host, int port, string database) {
			var connStr = new NpgsqlConnectionStringBuilder();
			connStr.Host = host;
			connStr.Port = port;
			connStr.Username = username;
			connStr.Password = PasswordHelper.ConvertToUnsecureString(securePassword);

			connStr.Database = database;
			// With pooling off, Close really ends the server session.
			connStr.Pooling = false;

			// TLS is used when the server offers it; the callback set below then accepts a
			// certificate only when it has no policy errors.
			connStr.SslMode = SslMode.Prefer;

			// 1 minute gives 60 seconds in debug builds; 10 minutes gives 600 seconds otherwise.
			if (GaltenixInfo.DebugBuild()) {
				connStr.CommandTimeout = (int) TimeSpan.FromMinutes(1).TotalSeconds; 
			} else {
				connStr.CommandTimeout = (int) TimeSpan.FromMinutes(10).TotalSeconds; 
			}

			try {
				this.npgsqlConnection = new NpgsqlConnection {
					ConnectionString = connStr.ConnectionString
				};
			} catch (ArgumentException e) {
				this.Error = new ArgumentException(Language.GetLang("LANG_THE_PASSWORD_CONTAINS_ILLEGAL_CHARACTER"),e);
				return false;
			}

			this.npgsqlConnection.UserCertificateValidationCallback += (sender, certificate, chain, errors) => errors == SslPolicyErrors.None;

			try {
				this.npgsqlConnection.Open();
			} catch (NpgsqlException e) {
				var pwd = PasswordHelper.ConvertToUnsecureString(securePassword);
				// Characters outside ASCII come back as '?', so "pässwort" becomes "p?sswort" and
				// the mismatch is reported as an illegal character, as is a comma; any other open
				// failure keeps the original exception.
				var encodedPwd = System.Text.Encoding.ASCII.GetString(System.Text.Encoding.ASCII.GetBytes(pwd));
				if (pwd != encodedPwd) {
					this.Error = new ArgumentException(Language.GetLang("LANG_THE_PASSWORD_CONTAINS_ILLEGAL_CHARACTER"), e);
				} else if (pwd.Contains(",")) {
					this.Error = new ArgumentException(Language.GetLang("LANG_THE_PASSWORD_CONTAINS_ILLEGAL_CHARACTER"),e);
				} else {
					this.Error = e;
				}
				return false;
			} catch (Exception e) {
				this.Error = e;
				return false;
			}

			this.postgreSqlVersion = this.GetPostgreSqlVersion();
			// The user id is recorded only after the connection has opened.
			this.userId = username;
			return this.npgsqlConnection.State == ConnectionState.Open;
		}

		/// <summary>
		/// Always returns true and does not touch the stored transaction.
		/// </summary>
		public bool EndTransaction() {
			return true;
		}

		public bool ReConnect() {
			// Needs an earlier ConnectAllParams that built the connection; the user id from that
			// call is kept.
			if (this.npgsqlConnection == null || string.IsNullOrEmpty(this.npgsqlConnection.ConnectionString)) {
				return false;
			}
			 
			try {
				this.npgsqlConnection.Open();
			} catch (Exception e) {
				this.Error = e;
				return false;
			}

			this.postgreSqlVersion = this.GetPostgreSqlVersion();
			return true;
		}

		public bool Rollback() {
			if (this.transaction != null && this.transaction.Connection != null) {
				this.transaction.Rollback();
				return true;
			}
			return false;
		}

		private Version GetPostgreSqlVersion() {
			try {
				// Any failure here yields version 0.0 instead of an exception.
				return this.npgsqlConnection.PostgreSqlVersion;
			} catch (Exception) {
				return new Version(0,0);
			}
		}
	}
}

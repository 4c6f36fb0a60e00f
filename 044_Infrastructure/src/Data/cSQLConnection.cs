/*
 * Wraps a single PostgreSQL connection made through Npgsql, plus at most one open transaction.
 * ConnectAllParams must run first, because it creates the connection that Host, Database,
 * CreateCommand, Close and ReConnect all use. Connect and reconnect failures are not thrown: they
 * are stored in Error and the method returns false. BeginTransaction stores the transaction that
 * Commit and Rollback then act on, and Close discards it.
 */
using System;
using System.Data;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using Torvoza.Galtenix.Language;
using Npgsql;

namespace Infrastructure.Data
{
	using Notification;

	[System.Diagnostics.CodeAnalysis.SuppressMessage("StyleCop.CSharp.NamingRules",
		"SA1300:ElementMustBeginWithUpperCaseLetter", Justification = "Reviewed. Suppression is OK here.")]
	public class cSQLConnection : ISqlConnection
	{
		#region Public Members

		[System.Diagnostics.CodeAnalysis.SuppressMessage("StyleCop.CSharp.MaintainabilityRules",
			"SA1401:FieldsMustBePrivate", Justification = "Reviewed. Suppression is OK here.")]
		public static cSQLConnection Current;

		#pragma warning disable 0169
		/// <summary>
		/// Filled only after a connect attempt has opened successfully.
		/// </summary>
		private string password;

		/// <summary>
		/// Lazily cached by the ServerEncoding getter.
		/// </summary>
		private string serverEncoding;		// Private
		#pragma warning restore 0169

		private string userId;

		// Public
		public bool Connected
		{
			// Reports false before any connect attempt has created a connection.
			get
			{
				if (npgsqlConnection == null)
				{
					return false;
				}
				return npgsqlConnection.State == ConnectionState.Open;
			}
		}

		public WeakEvent ConnectionChanged { get; set; } = new WeakEvent();

		public IsolationLevel TransactionIsolationLevel
		{
			// The getter is private and defaults to ReadCommitted until a level is assigned.
			private get { return isolationLevel ?? IsolationLevel.ReadCommitted; }
			set { isolationLevel = value; }
		}

		public Exception Error { get; private set; }

		public bool ThrowErrorsInsteadOfHandle { get; set; }

		public string Password
		{
			get { return password; }
		}

		public string ServerEncoding
		{
			get
			{
				// The server is asked only while nothing is cached. A failure caches "UTF8", so
				// later reads do not query again.
				if (String.IsNullOrEmpty(serverEncoding))
				{
					try
					{
						var assertCommand = new NpgsqlCommand("SHOW server_encoding", npgsqlConnection);
						serverEncoding = (string)assertCommand.ExecuteScalar();
					}
					catch (Exception)
					{
						serverEncoding = "UTF8";
					}
				}
				return serverEncoding;
			}
		}

		public string Host
		{
			get { return npgsqlConnection.Host; }
		}

		public string Database
		{
			get
			{
				return npgsqlConnection.Database;
			}
		}

		public string UserEmail { get; set; }

		public string UserFullName { get; set; }

		public string UserID
		{
			get { return userId; }
		}

		public string Version
		{
			get
			{
				try
				{
					// Any failure, including having no connection yet, yields "Unknown" instead of
					// an exception.
					return npgsqlConnection.PostgreSqlVersion.ToString();
				}
				catch (Exception)
				{
					return "Unknown";
				}
			}
		}

		#endregion Public Members

		#region Public Methods

		public NpgsqlCommand CreateCommand()
		{
			return npgsqlConnection.CreateCommand();
		}

		public bool BeginTransaction()
		{
			// Returns false without throwing when the connection is not open or Npgsql refuses to
			// begin. On success the transaction is kept for Commit and Rollback.
			if (!Connected)
			{
				return false;
			}

			try
			{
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
			// The reference is dropped first, so Commit and Rollback return false after closing.
			transaction = null;
			npgsqlConnection.Close();
		}

		public bool Commit()
		{
			// Returns false when there is no transaction or its Connection is null. Exceptions
			// from Commit itself propagate.
			if (transaction != null && transaction.Connection != null)
			{
				transaction.Commit();
				return true;
			}
			return false;
		}

		public bool ConnectAllParams(string dataSource, string username, string pwd, string host, string database)
		{
			// Uses 5432, PostgreSQL's standard port.
			return ConnectAllParams(dataSource, username, pwd, host, 5432, database);
		}

		public bool ConnectAllParams(string dataSource, string username, string pwd, string host, int port, string database)
		{
			// Pooling is off, commands may run for up to 600 seconds, and SSL is preferred but not
			// required.
			var builder = new NpgsqlConnectionStringBuilder
						  {
							  Host = host,
							  Port = port,
							  UserName = username,
							  Password = pwd,
							  Database = database,
							  Pooling = false,
							  ConnectionLifeTime = 0,
							  CommandTimeout = 600,
							  SSL = true,
							  SslMode = SslMode.Prefer
						  };

			try
			{
				// Setting a malformed connection string throws ArgumentException, which is
				// reported as an illegal character in the password.
				npgsqlConnection = new NpgsqlConnection
								   {
									   UseSslStream = true,
									   ConnectionString = builder.ConnectionString
								   };
			}
			catch (ArgumentException ex)
			{
				Error = new ArgumentException(Language.GetLang("LANG_THE_PASSWORD_CONTAINS_ILLEGAL_CHARACTER"), ex);
				return false;
			}

			// The server certificate is accepted only when there are no SSL policy errors.
			npgsqlConnection.ValidateRemoteCertificateCallback += (cert, chain, error) => error == SslPolicyErrors.None;

			try
			{
				npgsqlConnection.Open();
			}
			catch (NpgsqlException exception)
			{
				// An ASCII round trip turns non-ASCII characters into '?', for example "pässword"
				// becomes "p?ssword". A mismatch, or a comma in the password, is reported as an
				// illegal character; any other Npgsql error is kept unchanged.
				var encodedPassword = Encoding.ASCII.GetString(Encoding.ASCII.GetBytes(pwd));
				if (pwd != encodedPassword)
				{
					Error = new ArgumentException(Language.GetLang("LANG_THE_PASSWORD_CONTAINS_ILLEGAL_CHARACTER"), exception);
				}
				else if (pwd.Contains(","))
				{
					Error = new ArgumentException(Language.GetLang("LANG_THE_PASSWORD_CONTAINS_ILLEGAL_CHARACTER"), exception);
				}
				else
				{
					Error = exception;
				}
				return false;
			}
			catch (Exception ex)
			{
				Error = ex;
				return false;
			}

			// Credentials are recorded only once Open has succeeded.
			userId = username;
			password = pwd;

			return npgsqlConnection.State == ConnectionState.Open;
		}

		public bool EndTransaction()
		{
			return true;
		}

		public bool ReConnect()
		{
			// Reopens with the existing connection string. Returns false if no connection was ever
			// configured, and stores any open failure in Error.
			if (npgsqlConnection == null || String.IsNullOrEmpty(npgsqlConnection.ConnectionString))
			{
				return false;
			}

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

		#endregion Public Methods

		#region Private Fields

		private NpgsqlConnection npgsqlConnection;
		private NpgsqlTransaction transaction;
		private IsolationLevel? isolationLevel;

		#endregion
	}
}

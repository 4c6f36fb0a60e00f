/*
 * Exposes a query object through the ICSQLQueryForVulcan interface by forwarding each interface
 * member to a separate Origin object with dynamic dispatch. Values of library types are passed
 * through Reflection.WrapIntoProxy on the way out and through Reflection.Unwrap on the way in,
 * while plain types such as bool, int, DataTable and DbDataReader come back as Origin returns
 * them. The protected constructors and members let a derived class have Origin built, and reach
 * its row position and Execute step, through Reflection helpers given this instance. The interface
 * members do no work of their own, so their behaviour, state and call order live in Origin.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Runtime.CompilerServices;
using System.Security;
using System.Windows;

using Npgsql;

using SybeTra.Torvoza.Galtenix.SQL;
using SybeTra.Infrastructure.Data;

namespace SybeTra.Torvoza.Galtenix.Library
{
    public class CSQLQuery : ICSQLQueryForVulcan, ICSharpClassProxy
    {
        /// <summary>
        /// Wraps an existing object with no type check, so a mismatched origin only shows up at run
        /// time, when a forwarded member is first called.
        /// </summary>
        public CSQLQuery(object origin)
        {
            Origin = origin;
        }

        /// <summary>
        /// Origin becomes whatever Reflection.CallConstructor returns for this instance and these
        /// arguments; ExecuteMethod.ToTable and ErrorHandling.UI are used unless others are given.
        /// </summary>
        protected CSQLQuery(cSQLConnection connection, DbCommand cmd, ExecuteMethod method = ExecuteMethod.ToTable, ErrorHandling handling = SybeTra.Torvoza.Galtenix.Library.ErrorHandling.UI)
        {
            Origin = Reflection.CallConstructor<CSQLQuery>(this, connection,cmd,method,handling);
        }

        protected CSQLQuery(ErrorHandling handling = SybeTra.Torvoza.Galtenix.Library.ErrorHandling.UI)
        {
            Origin = Reflection.CallConstructor<CSQLQuery>(this, handling);
        }

        protected CSQLQuery(cSQLConnection connection, ErrorHandling handling = SybeTra.Torvoza.Galtenix.Library.ErrorHandling.UI)
        {
            Origin = Reflection.CallConstructor<CSQLQuery>(this, connection, handling);
        }

        #region ICSharpClassProxy implementation

        /// <summary>
        /// Set only by the constructors; every interface member dereferences it dynamically, so a
        /// null Origin makes each of them throw.
        /// </summary>
        public object Origin { get; private set; }

        #endregion

        #region ICSQLQueryForVulcan implementation

        /// <summary>
        /// The inner connection is wrapped so callers receive an ISqlConnection rather than the
        /// inner object itself.
        /// </summary>
        public ISqlConnection Connection
        {
            get
            {
                return Reflection.WrapIntoProxy(((dynamic)Origin).Connection);
            }
        }

        public bool Success
        {
            get
            {
                return ((dynamic)Origin).Success;
            }
        }

        public DbException Error
        {
            get
            {
                return ((dynamic)Origin).Error;
            }
        }

        public SqlError ErrorDescription
        {
            get
            {
                return Reflection.WrapIntoProxy(((dynamic)Origin).ErrorDescription);
            }
        }

        public DbDataReader Reader
        {
            get
            {
                return ((dynamic)Origin).Reader;
            }
        }

        public int AffectedRows
        {
            get
            {
                return ((dynamic)Origin).AffectedRows;
            }
        }

        /// <summary>
        /// The getter wraps the inner value and the setter unwraps the given one, so the inner
        /// object always sees its own type across a get and set round trip.
        /// </summary>
        public ErrorHandling ErrorHandling
        {
            get
            {
                return Reflection.WrapIntoProxy(((dynamic)Origin).ErrorHandling);
            }
            set
            {
                ((dynamic)Origin).ErrorHandling = Reflection.Unwrap(value);
            }
        }

        /// <summary>
        /// Read from Origin on every access rather than cached, so the value reflects Origin's
        /// state at the moment of the call.
        /// </summary>
        public bool BOF
        {
            get
            {
                return ((dynamic)Origin).BOF;
            }
        }

        public bool EOF
        {
            get
            {
                return ((dynamic)Origin).EOF;
            }
        }

        public int FCount
        {
            get
            {
                return ((dynamic)Origin).FCount;
            }
        }

        public int RowCount
        {
            get
            {
                return ((dynamic)Origin).RowCount;
            }
        }

        public DataTable GetResultTable()
        {
            return ((dynamic)Origin).GetResultTable();
        }

        public void Close()
        {
            ((dynamic)Origin).Close();
        }

        public void GoBottom()
        {
            ((dynamic)Origin).GoBottom();
        }

        public void GoTo(int n)
        {
            ((dynamic)Origin).GoTo(n);
        }

        public void GoTop()
        {
            ((dynamic)Origin).GoTop();
        }

        public void Skip(int n)
        {
            ((dynamic)Origin).Skip(n);
        }

        /// <summary>
        /// Each field getter returns Origin's result converted to the declared return type; a
        /// dynamic result that cannot convert throws at run time instead of at compile time.
        /// </summary>
        public byte[] FieldGetBinaryByName(string name)
        {
            return ((dynamic)Origin).FieldGetBinaryByName(name);
        }
        public bool FieldGetBoolByName(string name)
        {
            return ((dynamic)Origin).FieldGetBoolByName(name);
        }
        public object FieldGetObjectByName(string name)
        {
            return ((dynamic)Origin).FieldGetObjectByName(name);
        }

        public DateTime FieldGetDateTimeByName(string name)
        {
            return ((dynamic)Origin).FieldGetDateTimeByName(name);
        }

        public decimal FieldGetDecimal(int col)
        {
            return ((dynamic)Origin).FieldGetDecimal(col);
        }

        public decimal FieldGetDecimalByName(string name)
        {
            return ((dynamic)Origin).FieldGetDecimalByName(name);
        }

        public double FieldGetDoubleByName(string name)
        {
            return ((dynamic)Origin).FieldGetDoubleByName(name);
        }

        public int FieldGetInt(int col)
        {
            return ((dynamic)Origin).FieldGetInt(col);
        }
        public int FieldGetIntByName(string name)
        {
            return ((dynamic)Origin).FieldGetIntByName(name);
        }
        public object FieldGetObject(int col)
        {
            return ((dynamic)Origin).FieldGetObject(col);
        }

        public string FieldGetStringByName(string name)
        {
            return ((dynamic)Origin).FieldGetStringByName(name);
        }

        public string FieldName(int col)
        {
            return ((dynamic)Origin).FieldName(col);
        }

        /// <summary>
        /// Only forwarded, so releasing resources depends entirely on Origin's own Dispose.
        /// </summary>
        public void Dispose()
        {
            ((dynamic)Origin).Dispose();
        }

        /// <summary>
        /// The dynamic result is converted to IEnumerator&lt;DataRow&gt; on return.
        /// </summary>
        public IEnumerator<DataRow> GetEnumerator()
        {
            return ((dynamic)Origin).GetEnumerator();
        }

        public void ExecuteReaderAction(Action<DbDataReader> readerAction)
        {
            ((dynamic)Origin).ExecuteReaderAction(readerAction);
        }

        /// <summary>
        /// The message is unwrapped before forwarding so Origin receives its own message type;
        /// caption is passed unchanged.
        /// </summary>
        public void PresentError(string caption, SqlErrorMessage message)
        {
            ((dynamic)Origin).PresentError(caption, Reflection.Unwrap(message));
        }

        public bool HandleError(NpgsqlException e)
        {
            return ((dynamic)Origin).HandleError(e);
        }

        #endregion

        /// <summary>
        /// Reached through Reflection by member name on this instance rather than through Origin,
        /// so renaming the inner member breaks it only at run time.
        /// </summary>
        protected int CurrentRowPosition {
            get {
                return (int)Reflection.GetFieldOrPropertyValue<CSQLQuery>(this, "CurrentRowPosition");
            }
            set {
                Reflection.SetFieldOrPropertyValue<CSQLQuery>(this, value, "CurrentRowPosition");
            }
        }

        /// <summary>
        /// Invokes the inner member named Execute with the command and the unwrapped method value;
        /// whatever that call returns is discarded.
        /// </summary>
        protected void Execute(NpgsqlCommand command, ExecuteMethod method) {
            Reflection.CallMethod<CSQLQuery, NpgsqlCommand, object>(this, command, Reflection.Unwrap(method), "Execute");
        }

    }
}

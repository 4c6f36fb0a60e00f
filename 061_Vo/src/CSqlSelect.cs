/*
 * Runs a query with positional parameters on a shared PostgreSQL connection and loads the whole
 * result into a DataTable. It then exposes that table through a zero-based row position. Execute
 * rewrites each '?' as a numbered parameter, fills a new table and moves the position to the first
 * row. The Field readers take column numbers starting at 1 and read the row at the current
 * position. Skip, GoTo, GoTop and GoBottom move that position. EOF is true when the position
 * equals the row count, and readers that check EOF throw there.
 */
using System;
using System.Data;
using System.Data.Odbc;
using Npgsql;
using Vulcan;
using Vulcan.VO;
using VulcanRTFuncs;

public class cSQLSelect : IDisposable
{
    protected Torvoza.Galtenix.Library.cSQLConnection oConnection;  
    protected NpgsqlException _Error;
    /// <summary>
    /// Holds the zero-based index into oTable.Rows. A value equal to RowCount means past the last
    /// row.
    /// </summary>
    protected int nPos;
    protected System.Data.DataTable oTable;

    public cSQLSelect(Torvoza.Galtenix.Library.cSQLConnection oConnection) : base()
    {
        this.oConnection = oConnection;
        return ;
    }

    public virtual NpgsqlException Error
    {
        get
        {
            return _Error;
        }
    }

    public virtual void Close()
    {
        oTable = null;
        return ;
    }

    public virtual System.Data.DataTable Table
    {
        get
        {
            return oTable;
        }
    }

    /// <summary>
    /// Skip does no clamping, and a negative n moves backwards. Callers keep the position within
    /// 0..RowCount, otherwise the readers index outside the rows.
    /// </summary>
    public virtual void Skip(int n)
    {
        nPos += n;
        return ;
    }

    public virtual void Dispose()
    {
        Close();
        return ;
    }

    public virtual bool Execute(string cQuery, __Array aParams)
    {
        bool result = default(bool);
        NpgsqlParameter oParam = default(NpgsqlParameter);
        NpgsqlCommand oCommand = default(NpgsqlCommand);
        NpgsqlDataAdapter oAdapter = default(NpgsqlDataAdapter);

        NpgsqlConnection oLockConnection = oConnection.Connection;
        // Locking on the shared NpgsqlConnection serialises command building and the fill with any
        // other code that locks the same connection object.
        lock (oLockConnection)
        {
            // This local shadows the field and counts parameters from 1. Parameter k reads element
            // k-1 of aParams.
            int nPos = 1;

			oCommand = oLockConnection.CreateCommand();

			// Each '?' is replaced from left to right. For example, "b = ? AND c = ?" becomes "b =
			// :1  AND c = :2 ", with parameters named "1" and "2".
			int pos = cQuery.IndexOf("?");
			while (pos > 0)
			{
				cQuery = cQuery.Remove(pos, 1);
				cQuery = cQuery.Insert(pos, ":" + nPos.ToString() + " ");

				oParam = new NpgsqlParameter();
				oParam.ParameterName = nPos.ToString();
				// Floats are passed as double and VO dates as DateTime. Every other value is
				// passed as its underlying object.
				if (Functions.IsFloat(aParams.__GetElement(nPos - 1)))
				{
					oParam.Value = (double) aParams.__GetElement(nPos - 1);
				}
				else if (Functions.IsDate(aParams.__GetElement(nPos - 1)))
				{
					 __VODate dUs = (__VODate)aParams.__GetElement(nPos - 1);

					 System.DateTime dDateTime = (System.DateTime)dUs;
					 oParam.Value = dDateTime;
				}
				else
				{
					oParam.Value = __Usual.ToObject(aParams.__GetElement(nPos - 1));
				}
				oCommand.Parameters.Add(oParam);

				nPos++;
				pos = cQuery.IndexOf("?");
			}

            // The cursor resets to the first row before the new table replaces the old one.
            this.nPos = 0;
            oCommand.CommandText = cQuery;
            oAdapter = new NpgsqlDataAdapter(oCommand);
            oTable = new System.Data.DataTable();
            // Only an NpgsqlException is caught. It is stored in Error and the method returns
            // false. Error is not cleared on success, so it keeps the last failure.
            try
            {
                oAdapter.Fill(oTable);
            }
            catch (NpgsqlException e)
            {
                _Error = e;
                result = false;

                return result;
            }
        }
        result = true;

        return result;
    }

    public virtual int FCount
    {
        get
        {
            return oTable.Columns.Count;
        }
    }

    /// <summary>
    /// Column numbers start at 1, so nCol 1 reads column index 0 of the current row.
    /// </summary>
    public virtual __Usual FieldGet(int nCol)
    {
        if (EOF)
        {
            throw new System.ApplicationException("DataTable has no more rows");
        }
        __Usual uData = __Usual.Empty;

        System.Data.DataRow oData = oTable.Rows[nPos];
        uData = __Usual.op_Implicit(oData[nCol - 1]);
        return uData;
    }

    public virtual object FieldGetObject(int nCol)
    {
        if (EOF)
        {
            throw new System.ApplicationException("DataTable has no more rows");
        }
        object oReturn = null;

        System.Data.DataRow oData = oTable.Rows[nPos];
        oReturn = oData[nCol - 1];
        return oReturn;
    }

    /// <summary>
    /// FieldName does not check EOF, so it works on an empty result as long as a table exists.
    /// </summary>
    public virtual string FieldName(int nCol)
    {
        string cReturn = System.String.Empty;

        cReturn = oTable.Columns[nCol - 1].ColumnName;
        return cReturn;
    }

    public virtual int FieldGetInt(int nCol)
    {
        int nReturn = 0;

        nReturn = Library.Functions.FromDBToInt(FieldGet(nCol));
        return nReturn;
    }

    public virtual __Usual FieldGetByName(string cName)
    {
        if (EOF)
        {
            throw new System.ApplicationException("DataTable has no more rows");
        }
        __Usual uData = __Usual.Empty;

        System.Data.DataRow oData = oTable.Rows[nPos];
        uData = __Usual.op_Implicit(oData[cName]);
        return uData;
    }

    public virtual decimal FieldGetDecimal(int nCol)
    {
        decimal nReturn = (decimal)0;

        nReturn = Library.Functions.FromDBToDecimal(FieldGet(nCol));
        return nReturn;
    }

    public virtual string FieldGetStringByName(string cName)
    {
        string cReturn = System.String.Empty;

        cReturn = Library.Functions.FromDBToString(FieldGetByName(cName));
        return cReturn;
    }

    public virtual int FieldGetIntByName(string cName)
    {
        int nReturn = 0;

        nReturn = Library.Functions.FromDBToInt(FieldGetByName(cName));
        return nReturn;
    }

    public virtual decimal FieldGetDecimalByName(string cName)
    {
        decimal nReturn = (decimal)0;

        nReturn = Library.Functions.FromDBToDecimal(FieldGetByName(cName));
        return nReturn;
    }

    public virtual byte[] FieldGetBinaryByName(string cName)
    {
        byte[] cReturn = null;

        cReturn = (byte[])__Usual.ToObject(FieldGetByName(cName));
        return cReturn;
    }

    public virtual double FieldGetDoubleByName(string cName)
    {
        double nReturn = (double)0;

        nReturn = Library.Functions.FromDBToDouble(FieldGetByName(cName));
        return nReturn;
    }

    public virtual bool FieldGetBoolByName(string cName)
    {
        bool lReturn = false;

        lReturn = Library.Functions.FromDBToLogic(FieldGetByName(cName));
        return lReturn;
    }

    /// <summary>
    /// A DBNull or any other non-DateTime value gives DateTime.MinValue instead of throwing.
    /// </summary>
    public virtual System.DateTime FieldGetDateTimeByName(string cName)
    {
        if (EOF)
        {
            throw new System.ApplicationException("DataTable has no more rows");
        }
        System.DateTime dReturn = System.DateTime.MinValue;

        System.Data.DataRow oData = oTable.Rows[nPos];
        if (!(oData[cName] is System.DateTime))
        {
            dReturn = System.DateTime.MinValue;
        }
        else
        {
            dReturn = (System.DateTime)oData[cName];
        }
        return dReturn;
    }

    /// <summary>
    /// With an empty result RowCount and nPos are both 0, so EOF and BOF are both true right after
    /// Execute.
    /// </summary>
    public virtual bool EOF
    {
        get
        {
            return RowCount == nPos;
        }
    }

    public virtual bool BOF
    {
        get
        {
            return nPos == 0;
        }
    }

    public virtual bool GoTop()
    {
        nPos = 0;
        return true;
    }

    /// <summary>
    /// GoBottom moves past the last row rather than onto it, so EOF becomes true and the readers
    /// throw.
    /// </summary>
    public virtual bool GoBottom()
    {
        nPos = RowCount;
        return true;
    }

    /// <summary>
    /// n is a zero-based row index and is not range-checked.
    /// </summary>
    public virtual bool GoTo(int n)
    {
        nPos = n;
        return true;
    }

    public virtual int RowCount
    {
        get
        {
            // RowCount is 0 when there is no table, for example before Execute or after Close.
            return (oTable == null || oTable.Rows == null) ? 0 : oTable.Rows.Count;
        }
    }
}

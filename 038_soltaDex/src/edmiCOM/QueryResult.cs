using System.Runtime.InteropServices;
using System.Linq;

namespace soltaDex.edmiCOM
{
	/// <summary>
	/// The QueryResult class is used to access the result of an ED-Miner query.
	/// After performing a query, calling GetQueryResult returns a QueryResult object
	/// representing the result of the query.  From the result object, the user can
	/// access such thing as results and the results memory
	/// </summary>
	public class QueryResult: edmiTable
	{
		private edmiCOMapi edmiCOMQuery;
		
		internal QueryResult(edmiCOMapi Parent, ResultHandle Rst) : base(Rst)
		{
			ParentQuery = Parent;
		}

		/// <summary>
		/// The associated parent object
		/// </summary>
		public edmiCOMapi ParentQuery
		{
			get
			{
				edmiCOMapi edmiCOMapi = edmiCOMQuery;
				return edmiCOMapi;
			}
			set
			{
				edmiCOMQuery = value;
			}
		}

		/// <summary>
		/// Returns status of last query performed
		/// Use ErrorCode for soltaDex API status, but this may return the last ED-Miner processing step status
		/// </summary>
		public int Status
		{
			get
			{
				int result;
				if (MRst != null)
				{
					result = edmiClass.edmiRstErrorCode(MRst.Handle);
				}
				else
				{
					// With no native result, 19014 is returned instead of calling into the native
					// engine.
					result = 19014;
				}
				return result;
			}
		}

		/// <summary>
		/// Returns the error text message from the most recent error code
		/// Use ErrorText for soltaDex API status, but this may return the last ED-Miner error message text
		/// </summary>
		public string ErrorText
		{
			get
			{
				string result;
				if (MRst != null)
				{
					var status = edmiClass.edmiRstErrorCode(MRst.Handle);
					var ptr = edmiClass.edmiErrorText(status);
					long value = ptr.ToInt64();
					// Values from 19001 to 100000000 are reported as an soltaDex error code with
					// the pointer's value, and only values outside that range are read as an ANSI
					// string.
					if (value < 19001 | value > 100000000)
					{
						result = Marshal.PtrToStringAnsi(edmiClass.edmiErrorText(edmiClass.edmiRstErrorCode(MRst.Handle)));
					}
					else
					{
						result = "soltaDex error code: " + value;
					}
				}
				else
				{
					result = "No query result is available";
				}
				return result;
			}
		}

		/// <summary>
		/// RowNumber is zero-based here but passed to the engine as RowNumber + 1, so row 0 asks
		/// for native row 1.
		/// </summary>
		public string GetType(int RowNumber)
		{
			// Checked so that int.MaxValue throws OverflowException rather than wrapping to a
			// negative row.
			int value = checked(RowNumber + 1);
			// MRst is not checked for null here, unlike Status, ErrorText and Hits.
			return Marshal.PtrToStringAnsi(edmiClass.edmiGetType(MRst.Handle, value));
		}

		/// <summary>
		/// Returns the filename of the ED-Miner database
		/// </summary>
		public string Filename
		{
			get
			{
				string filename = ParentQuery.Filename;
				return filename;
			}
		}

		/// <summary>
		/// Returns the number of hits in the query result
		/// </summary>
		public int Hits
		{
			get
			{
				int result;
				if (MRst != null)
				{
					// With no native result the count is 0, so an empty or absent result reads as
					// zero hits.
					result = edmiClass.edmiRowCount(MRst.Handle);
				}
				else
				{
					result = 0;
				}
				return result;
			}
		}

		/// <summary>
		/// Returns the type of container accessed by the column table
		/// </summary>
		public long QueryResultType
		{
			get
			{
				// Always 4194304, whatever the result holds.
				long result = 4194304L;
				return result;
			}
		}

		/// <summary>
		/// Deprecated
		/// </summary>
		/// <param name="RowNumber">Row number identifying the data container</param>
		/// <returns>Returns the container number or 0 if not applicable</returns>
		public long GetLockedContainer(long RowNumber)
		{
			// Always returns 0 for any RowNumber.
			long container = 0L;
			return container;
		}
	}
}

/*
 * Holds a supplier id and name, set once in the constructor and exposed only through read-only
 * properties.
 */
using System.Runtime.InteropServices;

    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
	public class SupplierInfo
	{
		private int nId;
		private string cName = "";

		public SupplierInfo(int nId, string cName)
		{
			this.nId = nId;
			this.cName = cName;
		}

		public virtual int Id
		{
			get
			{
				return nId;
			}
		}

		public virtual string Name
		{
			get
			{
				return cName;
			}
		}
	}

// Stand-in for the Vulcan runtime (VulcanRT.dll), which can't be had here: small runtime types
// that the runtime library (031) uses: file open modes, Transform() picture flags, the DBF work
// area base (no DBF driver here: no work area is ever open).
using System;

namespace Vulcan
{
	public class VulcanFileMode
	{
		public uint dwAccess, dwShare, dwCreate, dwAttributes;
		public VulcanFileMode(uint mode, uint attributes)
		{
			// VO FO_* access bits (0..2) and FO_SHARED/FO_EXCLUSIVE bits, FC_* create with 0x1000.
			uint access = mode & 3u;
			dwAccess = access == 0 ? 0x80000000u : access == 1 ? 0x40000000u : 0xC0000000u;
			uint share = mode & 0x70u;
			dwShare = share == 0x10u ? 0u : share == 0x20u ? 1u : share == 0x30u ? 2u : 3u;
			dwCreate = (mode & 0x1000u) != 0 ? 2u : 3u;
			if ((mode & 0x1000u) != 0) dwAccess = 0xC0000000u;
			dwAttributes = attributes == 0 ? 0x80u : attributes;
		}
	}

	[Flags]
	public enum TransformFunc
	{
		None = 0, Left = 1, Credit = 2, Date = 4, British = 8, NonTemplate = 16, Debit = 32,
		ZeroBlank = 64, ParenLeft = 128, ParenRight = 256, Upper = 512, YesNo = 1024
	}
}

namespace Vulcan.RDD
{
	public class DBORDERINFO
	{
		public string sBagName;
		public bool fAllTags;
		public object itmOrder;
	}

	public abstract class RDDBase
	{
		/// <summary>The selected work area; no DBF driver is part of this replacement, so none is open.</summary>
		public static RDDBase CurrentWorkarea => null;
		public abstract bool OrderListAdd(DBORDERINFO info, string bagName);
	}
}


using System.Runtime.CompilerServices;
using System.Diagnostics;
using Domain;

namespace Domain
{
	/// <summary>
	/// Lower enum values mean more rights: Error (unset) sits below Write, then LimitedWrite, then Read,
	/// then Undefined. The checks compare ordinals, so that enum order must hold.
	/// </summary>
	public static class PermissionLevelExtensions
	{
		public static bool HasWritePermission(this PermissionLevel rights)
		{
			return rights > PermissionLevel.Error && rights <= PermissionLevel.Write;
		}

		public static bool HasLimitedPermission(this PermissionLevel rights)
		{
			return rights > PermissionLevel.Error && rights <= PermissionLevel.LimitedWrite;
		}

		public static bool HasReadPermission(this PermissionLevel rights)
		{
			return rights > PermissionLevel.Error && rights <= PermissionLevel.Read;
		}

		public static bool HasNoPermission(this PermissionLevel rights)
		{
			// Values outside the open range between Error and Undefined count as no permission.
			return rights <= PermissionLevel.Error || rights >= PermissionLevel.Undefined;
		}

		public static bool IsReadOnly(this PermissionLevel rights)
		{
			// This is true for Read and everything above it, including Undefined.
			return rights >= PermissionLevel.Read;
		}

		/// <summary>
		/// "At least" means numerically no greater than minLevel, because a smaller value grants
		/// more.
		/// </summary>
		public static bool HasAtLeast(this PermissionLevel rights, PermissionLevel minLevel)
		{
			return rights > PermissionLevel.Error && rights <= minLevel;
		}

		/// <summary>
		/// A stored 0 means unset and takes the given default instead of None.
		/// </summary>
		public static PermissionLevel ToPermissionLevel(this int dbLevel, PermissionLevel defaultLevel)
		{
			if (dbLevel == 0)
			{
				return defaultLevel;
			}
			return ToPermissionLevel(dbLevel);
		}

		/// <summary>
		/// Out-of-range values become None. Undefined itself is kept, and so are values that name
		/// no member below it.
		/// </summary>
		public static PermissionLevel ToPermissionLevel(this int dbLevel)
		{
			if (dbLevel <= 0 || dbLevel > (int)PermissionLevel.Undefined)
			{
				return PermissionLevel.None;
			}

			return (PermissionLevel)dbLevel;
		}

		[Conditional("DEBUG")]
		static void DebugVerify(PermissionLevel rights, [CallerMemberName] string callee = "<unknown>")
		{
		}
	}
}

/*
 * Lists the outcome for one external parameter: updated, missing or read-only.
 */
namespace Torvoza.Galtenix.ArchiCAD.Classes
{
	public enum SingleExternalParamStatus
	{
		Updated = 0,
		Missing = 1,
		ReadOnly = 2
	}
}

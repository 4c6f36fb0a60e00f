/*
 * Parameterless void delegate, declared public inside the Private namespace.
 */
namespace Evrevel.Enterprise.Private
{
	public delegate void UpdateCallback();
}

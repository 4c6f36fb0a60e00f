/*
 * Callback signature: two int parameters and a handle, returning an int.
 */
namespace Vo.Library
{
	public delegate int ListView_CompareColumnValues_Delegate(int lParam1, int lParam2, int lHandle);
}

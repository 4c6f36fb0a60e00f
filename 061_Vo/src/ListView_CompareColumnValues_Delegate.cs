/// <summary>
/// Callback that compares two item parameters, given a handle, returning an int.
/// </summary>
public delegate int ListView_CompareColumnValues_Delegate(int lParam1, int lParam2, int lHandle);

/*
 * A two-valued enum with members Yes and No, where Yes is zero.
 */
namespace Frontend.WPF.ViewModel
{
    public enum CanAbort
    {
        Yes, No
    }
}

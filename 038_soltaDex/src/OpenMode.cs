/*
 * Seven access modes, numbered 0 to 6 in declaration order.
 */
namespace soltaDex
{
    public enum OpenMode
    {
        sdaiRO,
        sdaiRW,
        edmSRO,
        edmSRW,
        edmERW,
        edmLRW,
        edmNOACCESS
    }
}

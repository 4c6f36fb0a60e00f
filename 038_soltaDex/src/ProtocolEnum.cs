/*
 * Four protocol choices, numbered 0 to 3 in declaration order, with TCP as the default.
 */
namespace soltaDex
{
    public enum ProtocolEnum
    {
        TCP,
        HTTP,
        LOCAL_DB,
        LOCAL_CONTEXT
    }
}

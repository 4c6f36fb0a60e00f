/*
 * Gathers COM HRESULT failure codes as named constants, each with a Description attribute giving a
 * readable meaning.
 */
using System.ComponentModel;

namespace Integration
{
    static class HResult
    {
        [Description("Call was rejected by callee.")]
        public const int RPC_E_CALL_REJECTED = unchecked((int)0x80010001u);

        [Description("The message filter indicated that the application is busy.")]
        public const int RPC_E_SERVERCALL_RETRYLATER = unchecked((int)0x8001010Au);

        [Description("Call rejected by Excel, usually because it is waiting for user to finish something")]
        public const int VBA_E_IGNORE = unchecked((int)0x800AC472);

        [Description("Ran out of memory")]
        public const int E_OUTOFMEMORY = unchecked((int)0x8007000E);

        [Description("Server execution failed")]
        public const int CO_E_SERVER_EXEC_FAILURE = unchecked((int)0x80080005);
    }
}

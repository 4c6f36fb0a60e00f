/*
 * SqlError and SqlErrorMessage give typed access to a dynamic Origin object, and each property
 * forwards to the same-named member on Origin. Those members are resolved only at runtime, so the
 * compiler checks none of them.
 */
using System.Windows.Controls;

namespace SybeTra.Torvoza.Galtenix.Library
{
    public class SqlError : ISqlErrorForVulcan, ICSharpClassProxy
    {
        public SqlError()
        {
            // Origin is whatever Reflection.CallConstructor returns for this instance.
            Origin = Reflection.CallConstructor<SqlError>(this);
        }

        public SqlError(dynamic origin)
        {
            // Kept as given; if it is null, every later property access throws at runtime.
            Origin = origin;
        }

        public dynamic Origin { get; }

        public string ErrorCode
        {
            get => Origin.ErrorCode;

            set => Origin.ErrorCode = value;
        }

        public SqlErrorType ErrorType
        {
            // The dynamic result is converted to SqlErrorType at runtime and throws if it cannot
            // be.
            get => Origin.ErrorType;

            set => Origin.ErrorType = value;
        }

        public int CustomErrorCode
        {
            get => Origin.CustomErrorCode;

            set => Origin.CustomErrorCode = value;
        }

        public SqlErrorMessage ErrorMessage
        {
            get => Origin.ErrorMessage;

            set => Origin.ErrorMessage = value;
        }

        public string Description
        {
            // Set-only, so the value cannot be read back through this wrapper.
            set => Origin.Description = value;
        }
    }

    public class SqlErrorMessage : ICSharpClassProxy, ISqlErrorMessageForVulcan
    {
        public SqlErrorMessage(dynamic origin)
        {
            Origin = origin;
        }

        public SqlErrorMessage(string message, string smallText = null, string description = null)
        {
            // Null defaults for smallText and description are passed on unchanged with message.
            Origin = Reflection.CallConstructor<SqlErrorMessage>(this, message, smallText, description);
        }

        public dynamic Origin { get; }

        public string MainDescription => Origin.MainDescription;

        public string SmallText => Origin.SmallText;

        public string DetailedDescription => Origin.DetailedDescription;
    }
}

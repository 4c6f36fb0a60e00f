/*
 * Groups an error's code, type, custom code and message; setting Description wraps the text in a
 * new, translated SqlErrorMessage.
 */
namespace Torvoza.Galtenix.Library
{
    public struct SqlError
    {
        public string ErrorCode { get; set; }
        public SqlErrorType ErrorType { get; set; }
        public int CustomErrorCode {get;set; }
        public SqlErrorMessage ErrorMessage { get; set; }

        public string Description { set { ErrorMessage = new SqlErrorMessage(value); } }
    }
    
}

/*
 * Two contracts: an error record holding a string code, an SqlErrorType, a numeric custom code and
 * a message, whose Description can only be set; and a message with three read-only texts.
 */
namespace SybeTra.Torvoza.Galtenix.Library
{
    public interface ISqlErrorForVulcan
    {
        string ErrorCode { get; set; }
        SqlErrorType ErrorType { get; set; }
        int CustomErrorCode { get; set; }
        SqlErrorMessage ErrorMessage { get; set; }

        string Description{set;}
    }

    public interface ISqlErrorMessageForVulcan
    {
        string MainDescription { get; }
        string SmallText { get; }
        string DetailedDescription{ get; }
    }
}

/*
 * Holds one SQL error's code, type, custom code and message, with Description reading the
 * message's translated main text.
 */
namespace Infrastructure.Data
{
  public sealed class SqlError
  {
    public string ErrorCode
    {
      get;
      set;
    }
    public SqlErrorType ErrorType
    {
      get;
      set;
    }
    public int CustomErrorCode
    {
      get;
      set;
    }
    public SqlErrorMessage ErrorMessage
    {
      get;
      set;
    }
    public string Description
    {
      get
      {
        return ErrorMessage?.MainDescription;
      }
      // Setting Description replaces the whole ErrorMessage, dropping any small text or detailed
      // description.
      internal set
      {
        ErrorMessage = new SqlErrorMessage(value);
      }
    }
  }
}

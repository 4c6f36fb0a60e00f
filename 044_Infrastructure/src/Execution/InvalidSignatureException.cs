namespace Infrastructure.Execution
{
  using System;
  using System.Reflection;

  /// <summary>
  /// Thrown when a method is invoked with a signature that doesn't match the expected one.
  /// </summary>
  [Serializable]
  public class InvalidSignatureException : ArgumentException
  {
    /// <summary>
    /// Constructs a new instance of this class.
    /// </summary>
    /// <param name="expectedSignature"></param>
    public InvalidSignatureException(MethodInfo expectedSignature)
      : base(String.Format("Method '{0}' was invoked with the wrong signature, expected: {1}", expectedSignature.Name, expectedSignature))
    {
    }
  }
}

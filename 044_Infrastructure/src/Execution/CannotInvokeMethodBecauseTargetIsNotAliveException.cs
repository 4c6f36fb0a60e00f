namespace Infrastructure.Execution
{
  using System;
  using System.Reflection;

  /// <summary>
  /// Thrown when a weak event reference isn't possible to invoke. This can happen if the object it was registered to
  /// has been collected by the garbage collector. 
  /// </summary>
  [Serializable]
  public class CannotInvokeMethodBecauseTargetIsNotAliveException : ArgumentException
  {
    /// <summary>
    /// Constructs a new instance of this class.
    /// </summary>
    /// <param name="method"></param>
    public CannotInvokeMethodBecauseTargetIsNotAliveException(MethodInfo method)
      : base(String.Format("Method '{0}' can't be invoked, since target has been collected by the garbage collector", method))
    {
    }

  }
}

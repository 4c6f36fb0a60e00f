using System.Diagnostics;
using Infrastructure.Framework.Execution;

namespace Infrastructure.DI
{
  /// <summary>
  /// The Inversion of Control container. Implements a singleton pattern
  /// </summary>
  public static class Container
  {
    #region Private declarations
    private static IContainerBinding instance;
    private static IContainerGet instanceGet;

    /// <summary>
    /// The singleton instance of the Container class
    /// </summary>
    public static IContainerBinding Instance
    {
      get { return instance; }
      private set
      {
        instance = value;
        // The binding must also implement IContainerGet, otherwise this cast throws
        // InvalidCastException. A null binding clears both fields.
        instanceGet = (IContainerGet)value;
      }
    }
    #endregion

    /// <summary>
    /// Initializes the instance of the Container used by this class.
    /// 
    /// This method should be called once on application start
    /// </summary>
    /// <param name="container"></param>
    public static void InitContainer(IContainerBinding container)
    {
      Instance = container;
    }

    /// <summary>
    /// Callers built without DEBUG drop the call entirely, so rebinding never happens there.
    /// </summary>
    [Conditional("DEBUG")]
    public static void RebindContainer(IContainerBinding container)
    {
      Instance = container;
    }

    public static IContainerGet BypassIoC()
    {
      // This returns null until InitContainer has run.
      return instanceGet;
    }
  }
}

/*
 * Holds the SQL executer that derived item builders share, and picks the custom attribute handler
 * factory: a static delegate, when set, replaces the default.
 */
namespace Infrastructure.ORM;

using System;
using System.ComponentModel;
using Data;

public abstract class DbItemBuilderCommon
{
  /// <summary>
  ///   If specified, this overrides the default handler factory for all item type s
  /// </summary>
  [EditorBrowsable(EditorBrowsableState.Never)]
  public static Func<IDbItemBuilderCustomAttributeHandlerFactory> CustomAttributeHandlerFactory { get; set; }

  /// <summary>
  /// Evaluated on every read, so with no delegate set each access builds a new default factory
  /// instance.
  /// </summary>
  public static IDbItemBuilderCustomAttributeHandlerFactory ContainerFactory =>
    CustomAttributeHandlerFactory != null ? CustomAttributeHandlerFactory() : DefaultContainerFactory;

  private static IDbItemBuilderCustomAttributeHandlerFactory DefaultContainerFactory =>
    new DbItemBuilderCustomAttributeHandlerFactory();

  protected ISqlExecuter Executer { get; private set; }

  protected DbItemBuilderCommon(ISqlExecuter executer)
  {
    Executer = executer;
  }
}

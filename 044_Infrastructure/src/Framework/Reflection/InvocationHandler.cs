namespace Infrastructure.Framework.Reflection
{
    /// <summary>
    /// Handles the calls made on a proxy of TTarget with THandler. The desktop configuration
    /// (Frontend.WPF DesktopConfiguration) binds it open-generic; nothing resolves it yet, so it
    /// holds no members.
    /// </summary>
    public interface ICanHandleInvocationsFor<TTarget, THandler>
    {
    }

    /// <summary>
    /// The binding target of ICanHandleInvocationsFor&lt;,&gt;.
    /// </summary>
    public class InvocationHandler<TTarget, THandler> : ICanHandleInvocationsFor<TTarget, THandler>
    {
    }
}

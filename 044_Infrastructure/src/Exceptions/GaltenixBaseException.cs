namespace Infrastructure.Exceptions
{
  using Extensions;
  using System;
  using System.Runtime.Serialization;
  using System.Runtime.CompilerServices;

  /// <summary>
  /// A base exceptions that supports keyed data storage
  /// </summary>
  /// <remarks>
  /// <para>
  /// When extended, the <see cref="GetData{TData}"/>, <see cref="SetData{TData}"/> and <see cref="ClearData"/>
  /// provide a basic setter and getter interface using snippets inspired by http://www.codeproject.com/Articles/335918/Solution-Design-for-Exception-Handling 
  /// and http://stackoverflow.com/questions/12199184/c-sharp-nameof-equivalent
  /// </para>
  /// <para>The exceptions is also enhaced with this implementation to supply basic exceptions features like wrapping a inner exception
  /// or serialization.</para>
  /// </remarks>
  [Serializable]
  public abstract class GaltenixBaseException : Exception
  {
    /// <summary>
    /// Constructor of Galtenix base exception.
    /// </summary>
    protected GaltenixBaseException()
    { }

    /// <summary>
    /// Constructor of Galtenix base exception.
    /// Constructor of Galtenix base exception with message as parameter.
    /// </summary>
    /// <param name="message">The message of of the execption</param>
    protected GaltenixBaseException(string message)
      : base(message)
    { }

    /// <summary>
    /// Constructor of Galtenix base exception.
    /// Constructor of Galtenix base exception with message and inner exception as parameters.
    /// </summary>
    /// <param name="message">The message of of the execption</param>
    /// <param name="innerException">The inner exception of the execption</param>
    protected GaltenixBaseException(string message, Exception innerException)
      : base(message, innerException)
    { }

    /// <summary>
    /// Constructor of Galtenix base exception for serialization.
    /// </summary>
    /// <param name="info">The serialization info block</param>
    /// <param name="context">The serialization context of the execption</param>
    protected GaltenixBaseException(SerializationInfo info, StreamingContext context)
      : base(info, context)
    { }

    /// <summary>
    /// Safe format the argument in the exception message
    /// </summary>
    /// <param name="format">The expected message format.</param>
    /// <param name="args">The arguments of the expected message format.</param>
    /// <returns></returns>
    protected static string SafeFormat(string format, params object[] args)
    {
      // This never throws. When the format and the arguments disagree, for example "{1}" with one
      // argument, it returns the raw format plus the formatting error. Building an exception
      // message therefore cannot raise a FormatException of its own.
      try
      {
        return string.Format(format, args);
      }
      catch (Exception ex)
      {
        return format + " " + ex.Message;
      }
    }

    /// <summary>
    /// A getter to get key based custom data from an exception.
    /// </summary>
    /// <typeparam name="TData">The type of the data to get.</typeparam>
    /// <param name="property">The key of the property to get (used CallerMemberName macro in C# 5.0 to prevent hardcoding)</param>
    /// <returns>The property supplied value of type <see cref="TData"/></returns>
    protected TData GetData<TData>([CallerMemberName] string property = null)
    {
      // When this is called from a property getter, CallerMemberName supplies the property name.
      // The getter and the setter of one property then share the same key.
      return ExceptionExtensions.GetData<TData>(this, property);
    }

    /// <summary>
    /// A setter to add key based custom data to an exception.
    /// </summary>
    /// <typeparam name="TData">The type of the data to set.</typeparam>
    /// <param name="value">The value to assign to the property</param>
    /// <param name="property">The key of the property to set (used CallerMemberName macro in C# 5.0 to prevent hardcoding)</param>
    protected void SetData<TData>(TData value, [CallerMemberName] string property = null)
    {
      // Inside a set accessor, CallerMemberName yields the property name, not "set_Name", so the
      // key matches the one GetData uses.
      ExceptionExtensions.SetData<TData>(this, property, value);
    }

    /// <summary>
    /// Resets the value of the setter (used CallerMemberName macro in C# 5.0 to prevent hardcoding)
    /// </summary>
    /// <param name="property"></param>
    protected void ClearData([CallerMemberName] string property = null)
    {
      // This clears the entry stored under the same property-name key as GetData and SetData.
      ExceptionExtensions.ClearData(this, property);
    }

  }
}

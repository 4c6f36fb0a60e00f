namespace Infrastructure.Data
{
  /// <summary>
  /// Most Value type (int,bool etc) will be boxed when converting to an object. We'd prefere to
  /// reuse existing boxed versions instead of boxing the same type of data over and over again.
  /// </summary>
  public static class BoxedValues
  {
    public static readonly object BoxedTrue = true;
    public static readonly object BoxedFalse = false;
    /// <summary>
    /// Boxing a bool? that has a value produces a boxed bool. These are separate instances from
    /// BoxedTrue and BoxedFalse, with the same runtime type.
    /// </summary>
    public static readonly object BoxedNullableTrue = (bool?)true;
    public static readonly object BoxedNullableFalse = (bool?)false;

    /// <summary>
    /// Only 0 to 9 are cached. The index equals the value, so BoxedIntegers[3] holds 3.
    /// </summary>
    private static readonly object[] BoxedIntegers = new object[] { 
      0, 1, 2, 3, 4, 5, 6, 7, 8, 9 
    };

    public static object BoxedZero
    {
      get
      {
        return BoxedIntegers[0];
      }
    }

    public static object TryBox(object value)
    {
      // A boxed int? with a value also matches here, because its box is a plain int. Any other
      // type is returned unchanged.
      if (value is int) {
        value = ToBoxed((int)value);
      }
      else if (value is bool)
      {
        value = ToBoxed((bool)value);
      }

      return value;
    }
    /// <summary>
    /// Converts a boxed value into a boxed reference value if possible
    /// or returns the boxed value itself if conversion isn't possible.
    /// 
    /// Conversion is possible for bool and and integers in the 0 - 9 range
    /// </summary>
    /// <param name="boolValue"></param>
    /// <returns></returns>
    public static object ToBoxed(bool boolValue)
    {
      return boolValue ? BoxedTrue : BoxedFalse;
    }

    public static object ToBoxed(this bool? boolValue)
    {
      // A nullable without a value maps to null, not to a cached instance.
      return boolValue.HasValue ? ToBoxed(boolValue.Value) : null;
    }

    /// <summary>
    /// Converts a boxed value into a boxed reference value if possible
    /// or returns the boxed value itself if conversion isn't possible.
    /// 
    /// Conversion is possible for bool and and integers in the 0 - 9 range
    /// </summary>
    /// <param name="value"></param>
    /// <returns></returns>
    public static object ToBoxed(int value)
    {
      // For example, 7 returns the shared instance, while -1 or 10 allocate a new box on every
      // call.
      if (value < 0 || value >= BoxedIntegers.Length)
        return value;       // return boxed value, since it isn't backed by a static boxed instance

      return BoxedIntegers[value];
    }

    public static object ToBoxed(this int? intValue)
    {
      return intValue.HasValue ? ToBoxed(intValue.Value) : null;
    }
  }
}

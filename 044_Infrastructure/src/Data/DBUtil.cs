using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace Infrastructure.Data
{
  using Extensions;

  public static class DBUtil
  {
    public static string FromDbString(this object s)
    {
      if (!(s is string))
      {
        return s == null ? null : s.ToString();
      }
      else
      {
        // A \r must be followed by \n to match, otherwise a lone \n matches. "a\nb" becomes
        // "a\r\nb", "a\r\nb" is left as is, and a lone \r is not touched.
        return Regex.Replace(s as string, "(?(\r)\r\n|\n)", "\r\n");
      }
    }
    // Escape a string to be used in SQL statement
    // Meant to replace SqlString.ToSqlString
    public static string ToSqlString(object o) { return o is string str ? EscapeString(str) : Convert.ToString(o, CultureInfo.InvariantCulture); }
    public static int ToInt(this object s)
    {
      // Null and DBNull read as 0. A non-numeric string throws FormatException.
      return s == null || s is DBNull ? 0 : Convert.ToInt32(s);
    }

    public static decimal ToDecimal(object s)
    {
      if (s == null || s is DBNull)
        return Decimal.Zero;
      // This is an unboxing cast, so only a boxed decimal works. A boxed int or double throws
      // InvalidCastException.
      return (decimal)s;
    }

    // Double
    public static double ToDouble(object s)
    {
      if (s == null || s is DBNull)
      {
        return 0;
      }
      // On Firebird Decimal has a default scale of 4, so could trunc the intended value
      if (s is string str) return double.Parse(str, CultureInfo.InvariantCulture);
      if (s is decimal) return Convert.ToDouble((decimal)s);
      // Unboxing accepts only a boxed double. A boxed float or int throws InvalidCastException.
      return (double)s;
    }

    // Bool
    public static bool ToBool(this object s)
    {
      if (s is bool)
        return (bool)s;
      if (s == null || s is DBNull)
      {
        return false;
      }
      string str = s.ToString().ToUpperInvariant();
      // The comparison ignores case: "1", "t" and "True" give true, while "Y", "yes" and "0" give
      // false.
      return (str == "1" || str == "T" || str == "TRUE");
    }

    // DateTime
    public static DateTime ToDateTime(object s)
    {
      // Any non-DateTime input, including a date string, gives MinValue. IsValueEmpty also treats
      // MinValue as empty.
      return s is DateTime ? (DateTime)s : DateTime.MinValue; // attribute value isn't supplied so create a "datetime value is not supplied"
    }

    // Binary
    public static byte[] ToBinary(object s)
    {
      // Anything that is not a byte array gives null.
      return s as byte[];
    }


    // Translate a SQL query text and an array of parameters into DbCommand:
    //
    // - create command of correct type for the connection
    // - create parameters
    //
    // Format '?' is parameter place holder. Value is specified in
    // queryParamsq array. For example:
    //
    // "SELECT * FROM USERS WHERE Name=? AND Age>?" with {"Jack", 25}
    // 
    // Implementation note: we add parameters in very simple way, creating
    // parameter for each '?' we encounter. Alternatively, we could map
    // each unique object reference to parameter, so instead of creating
    // X parameters, we could create just one for each unique value in
    // the params array.
    public static DbCommand TranslateQuery(ISqlConnection connection, string query
      , params object[] queryParams)
    {
      var cmd = connection.CreateCommand();
      int paramIdx = 0;
      int queryPos = 0;
      string newQueryText = String.Copy(query);
      List<DbParameter> cmdParams = new List<DbParameter>();

      // Every '?' is a placeholder, including one inside a quoted SQL literal. The inserted names
      // contain no '?', so searching on from queryPos finds the next one.
      while ((queryPos = newQueryText.IndexOf("?", queryPos, StringComparison.Ordinal)) >= 0)
      {
        // The reported count is the placeholders already consumed plus the '?' still ahead. "a=?
        // AND b=?" with one argument reports 2 against 1.
        if (queryParams.Length <= paramIdx)
        {
          // Too few arguments: Replacing ?
          throw new ArgumentException(
            string.Format("An incorrect number of parameters has been provided. Expected parameters count: {0}, but was {1}.",
            paramIdx + newQueryText.Substring(queryPos).Count(c => c.Equals('?')),
            queryParams.Length));
        }

        // Create parameter name
        string paramName = string.Format("p_{0}", paramIdx);

        // Replace '?' in query string with param name
        newQueryText = newQueryText.Remove(queryPos, 1);
        // The trailing space keeps the name apart from the following text. "Name=? AND Age>?"
        // becomes "Name=:p_0  AND Age>:p_1 ".
        newQueryText = newQueryText.Insert(queryPos, ":" + paramName + " ");

        // Create parameter object
        DbParameter cmdParam = cmd.CreateParameter();
        cmdParam.ParameterName = paramName;
        cmdParam.Value = queryParams[paramIdx];

        cmdParams.Add(cmdParam);

        // advance next param index
        paramIdx++;

        // advance search position and continue
      }

      if (paramIdx != queryParams.Length)
      {
        // The one allowed mismatch is a query without placeholders that is given a single null
        // argument.
        if (paramIdx != 0 || queryParams.Length != 1 || queryParams[0] != null)
        {
          // Too few arguments
          throw new ArgumentException(
            string.Format("An incorrect number of parameters has been provided. Expected parameters count: {0}, but was {1}."
            , paramIdx, queryParams.Length));
        }
      }

      cmd.CommandText = newQueryText;
      // Parameters are attached only after the count checks pass.
      cmdParams.ForEach(p => cmd.Parameters.Add(p));

      return cmd;
    }



    //  Add parameter replaceEmptyValues
    //    A parameter indicates what to do if the parameter value is empty.
    //    true  - Replace an empty value with DBNull.Value
    //    false - Pass the value as it is
    //    null  - Replace the placeholder of an empty value with DEFAULT, so the DB engine uses the column default
    //
    public static DbCommand TranslateQuery(ISqlConnection connection, string query
      , object[] queryParams, bool?[] replaceEmptyValues)
    {
      // Both arrays are required, with exactly one flag for each argument.
      if (queryParams == null)
      {
        throw new ArgumentException("Query parameters array is null", nameof(queryParams));
      }
      if (replaceEmptyValues == null)
      {
        throw new ArgumentException("ReplaceEmptyValues array is null", nameof(replaceEmptyValues));
      }
      if (queryParams.Length != replaceEmptyValues.Length)
      {
        throw new ArgumentException(
          $"Query parameters array length {queryParams.Length} is different than ReplaceEmptyValues array length {replaceEmptyValues.Length}", nameof(queryParams));
      }

      int paramIdx = 0;
      int queryPos = 0;
      var cmd = connection.CreateCommand();
      var queryString = new string(query.ToCharArray());
      while ((queryPos = queryString.IndexOf("?", queryPos, StringComparison.Ordinal)) >= 0)
      {
        if (queryParams.Length <= paramIdx)
        {
          throw new ArgumentException(
            string.Format("An incorrect number of parameters has been provided. Expected parameters count: {0}, but was {1}.",
            paramIdx + queryString.Substring(queryPos).Count(c => c.Equals('?')),
            queryParams.Length));
        }

        // Create parameter name
        var paramName = $"p_{paramIdx}";
        var parameter = cmd.CreateParameter();
        parameter.ParameterName = paramName;
        // "!= false" lets both true and null through. A false flag always passes the value through
        // unchanged.
        if (replaceEmptyValues[paramIdx] != false && IsValueEmpty(queryParams[paramIdx]))
        {
          if (!replaceEmptyValues[paramIdx].HasValue)
          {
            // We won't move query position to avoid double search of asked parameter and wrong placeholder replacement
            queryString = queryString.Remove(queryPos, 1);
            // DEFAULT takes no parameter, but the index still advances. "?,?,?" with an empty
            // second argument flagged null becomes ":p_0,DEFAULT,:p_2", and only p_0 and p_2 are
            // added.
            queryString = queryString.Insert(queryPos, "DEFAULT");

            // advance to the next parameter
            paramIdx++;

            // advance search position and continue
            continue;
          }

          parameter.Value = DBNull.Value;
          parameter.IsNullable = true;
        }
        else
        {
          parameter.Value = queryParams[paramIdx];
        }
        queryString = queryString.Remove(queryPos, 1);
        // Unlike the overload above, no trailing space is appended after the name.
        queryString = queryString.Insert(queryPos, ":" + paramName);
        cmd.Parameters.Add(parameter);
        // advance next param index
        paramIdx++;
        // advance search position and continue
      }

      // Placeholders replaced with DEFAULT count here, because they advance paramIdx. This
      // overload has no exception for a single null argument.
      if (paramIdx != queryParams.Length)
      {
        throw new ArgumentException(
          $"An incorrect number of parameters has been provided. Expected parameters count: {paramIdx}, but was {queryParams.Length}.", nameof(queryParams));
      }

      cmd.CommandText = queryString;

      return cmd;
    }

    public static string GetCommandText(DbCommand cmd)
    {
      StringBuilder res = new StringBuilder(cmd.CommandText);

      DbParameter[] cmdParams = new DbParameter[cmd.Parameters.Count];
      cmd.Parameters.CopyTo(cmdParams, 0);

      // Going in reverse replaces ":p_10" before ":p_1". Otherwise ":p_1" would also match inside
      // ":p_10" and leave a stray "0" behind.
      foreach (var param in Enumerable.Reverse(cmdParams))
      {
        string val;

        if (param.Value == null || param.Value == DBNull.Value)
        {
          val = "NULL";
        }
        else if (param.DbType == DbType.AnsiString || param.DbType == DbType.AnsiStringFixedLength || param.DbType == DbType.String || param.DbType == DbType.StringFixedLength || param.DbType == DbType.Xml)
        {
          val = string.Format("'{0}'", param.Value);
        }
        else if (param.Value is ICollection && param.DbType == DbType.Binary)
        {
          var param_value = param.Value as ICollection;
          val = string.Format("/*[blob({0})]*/", param_value.Count);
        }
        else if (param.Value is IEnumerable)
        {
          val = string.Join(", ", ((IEnumerable)param.Value).Cast<object>());
        }
        else
        {
          val = param.Value.ToString();
        }

        res.Replace(":" + param.ParameterName + ",", val + ",")
          .Replace(":" + param.ParameterName + ")", val + ")")
          .Replace(":" + param.ParameterName, val);
      }

      return res.ToString();
    }

    /// <summary>
    /// Checks if query param is empty
    /// </summary>
    public static bool IsValueEmpty(object queryParam)
    {
      // Zero, false, "", DBNull and DateTime.MinValue all count as empty. With the flag true, an
      // integer 0 is therefore sent as NULL. A whitespace string and types not listed are not
      // empty.
      switch (queryParam)
      {
        case null:
        case DBNull _:
          return true;
        case string v:
          return string.IsNullOrEmpty(v);
        case int v:
          return v == 0;
        case decimal v:
          return v == decimal.Zero;
        case sbyte v:
          return v == 0;
        case byte v:
          return v == 0;
        case short v:
          return v == 0;
        case ushort v:
          return v == 0;
        case uint v:
          return v == 0;
        case long v:
          return v == 0;
        case ulong v:
          return v == 0;
        case float v:
          return DoubleExtensions.IsZero(v);
        case double v:
          return v.IsZero();
        case bool v:
          return !v;
        case DateTime v:
          return v == DateTime.MinValue;
        default:
          return false;
      }
    }

    /// <summary>
    /// Only single quotes are doubled: O'Brien becomes O''Brien.
    /// </summary>
    public static string EscapeString(string text)
    {
      // whats stays unescaped: newLine, single and double quotes
      return text.Replace("'", "''");
    }

    /// <summary>
    /// QuoteString("it's") returns 'it''s'.
    /// </summary>
    public static string QuoteString(string text)
    {
      return "'" +
        EscapeString(text) +
        "'";
    }

  }
}

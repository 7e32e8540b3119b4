/*
 * Extension methods that read typed values out of JSONObject nodes. The ToJSON* methods look up a
 * named child field and return the default when it is absent. The OwnToJSON* methods convert the
 * node they are called on. The list methods walk a field's child list and convert each element
 * with the matching OwnToJSON* method. For numbers, a non-empty str takes precedence over the
 * numeric n, so a value stored as text or as a number reads the same way.
 */
using System;
using System.Collections.Generic;

namespace DorvaDex.Data
{
  public static class JSONUtils
  {
    public static bool ToJSONBool(this JSONObject json, string fieldName, bool defaultValue = false)
    {
      // Checks run in order b, then n, then str. So n = 2 gives true, and str "true" with b false
      // and n 0 gives false, because only the exact text "1" counts.
      JSONObject jsonObject = json.GetField(fieldName);
      if (jsonObject == null) return defaultValue;
      if (jsonObject.b) return true;
      if (jsonObject.n >= 1.0) return true;
      return jsonObject.str == "1";
    }

    public static float ToJSONFloat(this JSONObject json, string fieldName, float defaultValue = 0)
    {
      if (json == null) return defaultValue;
      JSONObject jsonObject = json.GetField(fieldName);
      if (jsonObject == null) return defaultValue;
      if (!string.IsNullOrEmpty(jsonObject.str)) return (float) Convert.ToDouble(jsonObject.str);
      return (float) Convert.ToDouble(jsonObject.n);
    }

    public static double ToJSONDouble(this JSONObject json, string fieldName, double defaultValue = 0)
    {
      if (json == null) return defaultValue;
      JSONObject jsonObject = json.GetField(fieldName);
      if (jsonObject == null) return defaultValue;
      if (!string.IsNullOrEmpty(jsonObject.str)) return Convert.ToDouble(jsonObject.str);
      return Convert.ToDouble(jsonObject.n);
    }

    public static int ToJSONInt(this JSONObject json, string fieldName, int defaultValue = 0)
    {
      if (json == null) return defaultValue;
      JSONObject jsonObject = json.GetField(fieldName);
      if (jsonObject == null) return defaultValue;
      // Convert.ToInt32 on a string throws for "2.5". On a double it rounds to nearest with ties
      // to even, so n = 2.5 gives 2 and n = 3.5 gives 4.
      if (!string.IsNullOrEmpty(jsonObject.str)) return Convert.ToInt32(jsonObject.str);
      return Convert.ToInt32(jsonObject.n);
    }

    public static long ToJSONLong(this JSONObject json, string fieldName, long defaultValue = 0)
    {
      if (json == null) return defaultValue;
      JSONObject jsonObject = json.GetField(fieldName);
      if (jsonObject == null) return defaultValue;
      if (!string.IsNullOrEmpty(jsonObject.str)) return Convert.ToInt64(jsonObject.str);
      return Convert.ToInt64(jsonObject.n);
    }

    public static string ToJSONString(this JSONObject json, string fieldName, string defaultValue = "")
    {
      JSONObject jsonObject = json.GetField(fieldName);
      if (jsonObject == null) return defaultValue;
      // A field whose str is null or empty falls back to the text of n, so it returns a number
      // string rather than the default.
      if (!string.IsNullOrEmpty(jsonObject.str)) return jsonObject.str;
      return jsonObject.n.ToString();
    }

    public static string ToJSONStringFromStr(this JSONObject json, string fieldName, string defaultValue = "")
    {
      JSONObject jsonObject = json.GetField(fieldName);
      if (jsonObject == null) return defaultValue;
      // A present field with null str yields an empty string, not defaultValue. The numeric n is
      // never read here.
      if (jsonObject.str == null) return string.Empty;
      return jsonObject.str;
    }

    public static bool OwnToJSONBool(this JSONObject json, bool defaultValue = false)
    {
      if (json == null) return defaultValue;
      // Unlike ToJSONBool, n must equal 1 exactly. With n = 2 the result falls through to b.
      if (json.n == 1.0) return true;
      if (json.str == "1") return true;
      return json.b;
    }

    public static int OwnToJSONInt(this JSONObject json, int defaultValue = 0)
    {
      if (json == null) return defaultValue;
      if (!string.IsNullOrEmpty(json.str)) return Convert.ToInt32(json.str);
      return Convert.ToInt32(json.n);
    }

    public static long OwnToJSONLong(this JSONObject json, long defaultValue = 0)
    {
      if (json == null) return defaultValue;
      if (!string.IsNullOrEmpty(json.str)) return Convert.ToInt64(json.str);
      return Convert.ToInt64(json.n);
    }

    public static string OwnToJSONString(this JSONObject json, string defaultValue = "")
    {
      if (json == null) return defaultValue;
      // Returns str as is, which may be null for a non-string node.
      return json.str;
    }

    public static List<int> ToJSONIntList(this JSONObject json, string fieldName)
    {
      List<int> num = new List<int>();
      JSONObject jsonObject = json.GetField(fieldName);
      // Elements are read only when the cast to DataObject evaluates true; otherwise the empty
      // list is returned.
      if ((DataObject) jsonObject)
      {
        using (List<JSONObject>.Enumerator enumerator = jsonObject.list.GetEnumerator())
        {
          while (enumerator.MoveNext())
          {
            JSONObject current = enumerator.Current;
            // Each element goes through OwnToJSONInt, so text elements that are not integers
            // throw.
            num.Add(OwnToJSONInt(current, 0));
          }
        }
      }
      return num;
    }

    public static List<string> ToJSONStringList(this JSONObject json, string fieldName)
    {
      List<string> stringList = new List<string>();
      JSONObject jsonObject = json.GetField(fieldName);
      if ((DataObject) jsonObject)
      {
        using (List<JSONObject>.Enumerator enumerator = jsonObject.list.GetEnumerator())
        {
          while (enumerator.MoveNext())
          {
            JSONObject current = enumerator.Current;
            // Null str values are added as null, since OwnToJSONString only substitutes the
            // default for a null node.
            stringList.Add(OwnToJSONString(current, string.Empty));
          }
        }
      }
      return stringList;
    }

    public static List<bool> ToJSONBoolList(this JSONObject json, string fieldName)
    {
      List<bool> flagList = new List<bool>();
      JSONObject jsonObject = json.GetField(fieldName);
      if ((DataObject) jsonObject)
      {
        using (List<JSONObject>.Enumerator enumerator = jsonObject.list.GetEnumerator())
        {
          while (enumerator.MoveNext())
          {
            JSONObject current = enumerator.Current;
            flagList.Add(OwnToJSONBool(current, false));
          }
        }
      }
      return flagList;
    }
  }
}

using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Text.Json;

namespace DorvaDex.Data
{
  /// <summary>
  /// One node of a parsed JSON text. An object keeps its field names in keys and the values at the
  /// same positions in list; an array keeps its elements in list. A JSON null is a node of type
  /// NULL, never a C# null, so every entry of list is a node.
  /// </summary>
  public class JSONObject : DataObject
  {
    public enum Type
    {
      NULL,
      STRING,
      NUMBER,
      OBJECT,
      ARRAY,
      BOOL
    }

    public Type type;

    /// <summary>
    /// The value of a STRING node; null for every other type, numbers included.
    /// </summary>
    public string str;

    /// <summary>
    /// The value of a NUMBER node; 0 for every other type, so the string "5" leaves n at 0.
    /// </summary>
    public double n;

    public bool b;

    /// <summary>
    /// Field names of an OBJECT in document order; empty for the other types.
    /// </summary>
    public List<string> keys = new List<string>();

    /// <summary>
    /// Field values of an OBJECT (same order as keys) or elements of an ARRAY; empty otherwise.
    /// </summary>
    public List<JSONObject> list = new List<JSONObject>();

    private string key;

    // The text this node was parsed from: a root keeps the whole input, a nested node keeps its
    // place in the UTF-8 bytes of that input and decodes it on first request.
    private string sourceText;
    private byte[] sourceBytes;
    private int sourceStart;
    private int sourceLength;

    private const int MaxDepth = 256;

    public JSONObject(Type t)
    {
      type = t;
      if (t == Type.STRING)
      {
        str = string.Empty;
      }
    }

    /// <summary>
    /// Parses one JSON value. Empty, blank or malformed text gives a node of type NULL (no
    /// exception), whose baseString still holds the text.
    /// </summary>
    public JSONObject(string json)
    {
      type = Type.NULL;
      sourceText = json ?? string.Empty;
      if (string.IsNullOrEmpty(json))
      {
        return;
      }

      try
      {
        byte[] bytes = Encoding.UTF8.GetBytes(json.TrimStart('\uFEFF'));
        JsonReaderOptions options = new JsonReaderOptions();
        options.AllowTrailingCommas = true;
        options.CommentHandling = JsonCommentHandling.Skip;
        options.MaxDepth = MaxDepth;
        Utf8JsonReader reader = new Utf8JsonReader(bytes, options);
        if (!reader.Read())
        {
          return;
        }
        JSONObject root = ReadValue(ref reader, bytes);
        // Anything but whitespace or comments after the value makes Read throw.
        reader.Read();

        type = root.type;
        str = root.str;
        n = root.n;
        b = root.b;
        keys = root.keys;
        list = root.list;
      }
      catch (JsonException)
      {
        Clear(Type.NULL);
      }
      catch (InvalidOperationException)
      {
        // Thrown for string escapes that are not valid UTF-16, such as a lone surrogate.
        Clear(Type.NULL);
      }
    }

    /// <summary>
    /// The field name of this node in its parent object; null for array elements and roots.
    /// </summary>
    public string Key
    {
      get { return key; }
    }

    /// <summary>
    /// The source text of this node exactly as parsed (quotes included for a string). Nodes that
    /// were not parsed give their serialized form.
    /// </summary>
    public string baseString
    {
      get
      {
        if (sourceText == null && sourceBytes != null)
        {
          sourceText = Encoding.UTF8.GetString(sourceBytes, sourceStart, sourceLength);
          sourceBytes = null;
        }
        return sourceText ?? ToString();
      }
    }

    /// <summary>
    /// A number rounded to even like Convert.ToInt32 (clamped to the int range), a string parsed
    /// as a number (0 when it is not one), a bool as 1 or 0, anything else 0. Never throws.
    /// </summary>
    public int IntValue
    {
      get
      {
        switch (type)
        {
          case Type.NUMBER:
            return ClampToInt(n);
          case Type.STRING:
            int i;
            if (int.TryParse(str, NumberStyles.Integer, CultureInfo.InvariantCulture, out i))
            {
              return i;
            }
            double d;
            if (double.TryParse(str, NumberStyles.Float, CultureInfo.InvariantCulture, out d))
            {
              return ClampToInt(d);
            }
            return 0;
          case Type.BOOL:
            return b ? 1 : 0;
          default:
            return 0;
        }
      }
    }

    /// <summary>
    /// A string as is, a number as invariant text without a fraction when whole ("7", not "7.0"),
    /// a bool as "true"/"false", null as an empty string, an object or array as JSON text.
    /// </summary>
    public string StringValue
    {
      get
      {
        switch (type)
        {
          case Type.STRING:
            return str ?? string.Empty;
          case Type.NUMBER:
            return FormatNumber(n);
          case Type.BOOL:
            return b ? "true" : "false";
          case Type.NULL:
            return string.Empty;
          default:
            return ToString();
        }
      }
    }

    public JSONObject this[int index]
    {
      get { return list[index]; }
    }

    public bool HasField(string name)
    {
      return IndexOfField(name) >= 0;
    }

    /// <summary>
    /// Returns null when the field is absent (or this is not an object); a field holding JSON null
    /// gives a NULL node.
    /// </summary>
    public JSONObject GetField(string name)
    {
      int index = IndexOfField(name);
      return index >= 0 ? list[index] : null;
    }

    /// <summary>
    /// When the field is absent, field is a new empty NULL node rather than null, so lookups can be
    /// chained (DataManager.GetJSONData).
    /// </summary>
    public bool TryGetField(string name, out JSONObject field)
    {
      int index = IndexOfField(name);
      if (index >= 0)
      {
        field = list[index];
        return true;
      }
      field = new JSONObject(Type.NULL);
      return false;
    }

    /// <summary>
    /// Replaces the first field of that name or adds it at the end. A node that is not an object
    /// becomes an empty object first; a null obj is stored as a NULL node.
    /// </summary>
    public void SetField(string name, JSONObject obj)
    {
      if (name == null)
      {
        throw new ArgumentNullException("name");
      }
      if (type != Type.OBJECT)
      {
        Clear(Type.OBJECT);
      }
      if (obj == null)
      {
        obj = new JSONObject(Type.NULL);
      }
      obj.key = name;
      int index = keys.IndexOf(name);
      if (index >= 0)
      {
        list[index] = obj;
      }
      else
      {
        keys.Add(name);
        list.Add(obj);
      }
    }

    /// <summary>
    /// The StringValue of each field of an object (a later duplicate name wins); empty for other
    /// types.
    /// </summary>
    public Dictionary<string, string> ToDictionary()
    {
      Dictionary<string, string> result = new Dictionary<string, string>();
      if (type != Type.OBJECT)
      {
        return result;
      }
      for (int i = 0; i < keys.Count; i++)
      {
        result[keys[i]] = list[i].StringValue;
      }
      return result;
    }

    /// <summary>
    /// Compact JSON text of the current contents.
    /// </summary>
    public override string ToString()
    {
      StringBuilder builder = new StringBuilder();
      Write(builder);
      return builder.ToString();
    }

    private int IndexOfField(string name)
    {
      if (type != Type.OBJECT || name == null)
      {
        return -1;
      }
      return keys.IndexOf(name);
    }

    private void Clear(Type t)
    {
      type = t;
      str = null;
      n = 0;
      b = false;
      keys = new List<string>();
      list = new List<JSONObject>();
    }

    private static JSONObject ReadValue(ref Utf8JsonReader reader, byte[] source)
    {
      JSONObject node = new JSONObject(Type.NULL);
      int start = (int) reader.TokenStartIndex;
      switch (reader.TokenType)
      {
        case JsonTokenType.StartObject:
          node.type = Type.OBJECT;
          while (reader.Read() && reader.TokenType != JsonTokenType.EndObject)
          {
            string name = reader.GetString();
            reader.Read();
            JSONObject child = ReadValue(ref reader, source);
            child.key = name;
            node.keys.Add(name);
            node.list.Add(child);
          }
          break;
        case JsonTokenType.StartArray:
          node.type = Type.ARRAY;
          while (reader.Read() && reader.TokenType != JsonTokenType.EndArray)
          {
            node.list.Add(ReadValue(ref reader, source));
          }
          break;
        case JsonTokenType.String:
          node.type = Type.STRING;
          node.str = reader.GetString();
          break;
        case JsonTokenType.Number:
          node.type = Type.NUMBER;
          double value;
          if (!reader.TryGetDouble(out value))
          {
            // Out of double range: fall back to the text, which parses to an infinity.
            value = double.Parse(Encoding.UTF8.GetString(reader.ValueSpan), NumberStyles.Float, CultureInfo.InvariantCulture);
          }
          node.n = value;
          break;
        case JsonTokenType.True:
          node.type = Type.BOOL;
          node.b = true;
          break;
        case JsonTokenType.False:
          node.type = Type.BOOL;
          break;
        case JsonTokenType.Null:
          break;
        default:
          throw new JsonException("Unexpected token " + reader.TokenType);
      }
      node.sourceBytes = source;
      node.sourceStart = start;
      node.sourceLength = (int) reader.BytesConsumed - start;
      return node;
    }

    private void Write(StringBuilder builder)
    {
      switch (type)
      {
        case Type.OBJECT:
          builder.Append('{');
          for (int i = 0; i < keys.Count; i++)
          {
            if (i > 0)
            {
              builder.Append(',');
            }
            WriteString(builder, keys[i]);
            builder.Append(':');
            WriteChild(builder, list[i]);
          }
          builder.Append('}');
          break;
        case Type.ARRAY:
          builder.Append('[');
          for (int i = 0; i < list.Count; i++)
          {
            if (i > 0)
            {
              builder.Append(',');
            }
            WriteChild(builder, list[i]);
          }
          builder.Append(']');
          break;
        case Type.STRING:
          WriteString(builder, str ?? string.Empty);
          break;
        case Type.NUMBER:
          if (double.IsNaN(n) || double.IsInfinity(n))
          {
            builder.Append("null");
          }
          else
          {
            builder.Append(FormatNumber(n));
          }
          break;
        case Type.BOOL:
          builder.Append(b ? "true" : "false");
          break;
        default:
          builder.Append("null");
          break;
      }
    }

    private static void WriteChild(StringBuilder builder, JSONObject child)
    {
      if (child == null)
      {
        builder.Append("null");
      }
      else
      {
        child.Write(builder);
      }
    }

    private static void WriteString(StringBuilder builder, string value)
    {
      builder.Append('"');
      foreach (char c in value)
      {
        switch (c)
        {
          case '"':
            builder.Append("\\\"");
            break;
          case '\\':
            builder.Append("\\\\");
            break;
          case '\n':
            builder.Append("\\n");
            break;
          case '\r':
            builder.Append("\\r");
            break;
          case '\t':
            builder.Append("\\t");
            break;
          case '\b':
            builder.Append("\\b");
            break;
          case '\f':
            builder.Append("\\f");
            break;
          default:
            if (c < ' ')
            {
              builder.Append("\\u").Append(((int) c).ToString("x4", CultureInfo.InvariantCulture));
            }
            else
            {
              builder.Append(c);
            }
            break;
        }
      }
      builder.Append('"');
    }

    private static string FormatNumber(double value)
    {
      // Whole numbers print without exponent or fraction, so large IDs stay readable.
      if (Math.Floor(value) == value && Math.Abs(value) < 9.2e18)
      {
        return ((long) value).ToString(CultureInfo.InvariantCulture);
      }
      return value.ToString("R", CultureInfo.InvariantCulture);
    }

    private static int ClampToInt(double value)
    {
      if (double.IsNaN(value))
      {
        return 0;
      }
      double rounded = Math.Round(value, MidpointRounding.ToEven);
      if (rounded >= int.MaxValue)
      {
        return int.MaxValue;
      }
      if (rounded <= int.MinValue)
      {
        return int.MinValue;
      }
      return (int) rounded;
    }
  }

  public static class JSONObjectExtensions
  {
    /// <summary>
    /// False for a C# null (a missing field) as well as for a node holding JSON null, so it is an
    /// extension method: it can be called on the result of GetField without a null check.
    /// </summary>
    public static bool IsNotNull(this JSONObject json)
    {
      return json != null && json.type != JSONObject.Type.NULL;
    }
  }
}

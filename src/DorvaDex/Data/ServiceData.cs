/*
 * Base type for objects built from JSON, which keeps the node's serialized text in RawData. The
 * extension methods build typed results in two ways. FieldValue calls Create on a fresh instance
 * used as a factory. ToJSONList calls Map on a new instance for each element. The base Create
 * returns null, so FieldValue only yields objects for subclasses that override it.
 */
using System;

namespace DorvaDex.Data
{
  public class ServiceData : DataObject
  {
    public ServiceData()
    {
    }

    public ServiceData(JSONObject json)
    {
      Map(json);
    }

    public string RawData { get; set; }

    public virtual void Map(JSONObject json)
    {
      if (json == null) return;
      // Stores the whole node's text; subclasses overriding Map can call this to keep the raw
      // form.
      RawData = json.ToString();
    }

    public virtual ServiceData Create(JSONObject json)
    {
      // Base factory gives null, so FieldValue returns true with a null result unless T overrides
      // this.
      return null;
    }
  }

  public static class JSONObjectExtension_ServiceData
  {
    public static bool FieldValue<T>(this JSONObject json, string name, out T result) where T : ServiceData, new()
    {
      return json.FieldValue(name, out result, (T) null);
    }

    public static bool FieldValue<T>(this JSONObject json, string name, out T result, T defaultValue) where T : ServiceData, new()
    {
      bool flag;
      JSONObject jsonObject;
      // Returns whether the field was found; result falls back to defaultValue only when it is
      // missing.
      if (flag = json.TryGetField(name, out jsonObject))
      {
        T obj = new T();
        result = (T) obj.Create(jsonObject);
      }
      else
        result = defaultValue;
      return flag;
    }

    public static bool FieldValue<T>(this JSONObject json, string fieldName, ref System.Collections.Generic.List<T> results) where T : ServiceData, new()
    {
      bool flag = false;
      JSONObject fieldObj = json;
      // With a null fieldName the node itself is read and flag stays false, so the return value
      // does not reflect success.
      if (fieldName != null)
        flag = json.TryGetField(fieldName, out fieldObj);
      if (fieldObj != null)
      {
        results = new System.Collections.Generic.List<T>();
        // One instance serves as the factory for every element via Create.
        T local = new T();
        for (int index = 0; index < fieldObj.list.Count; ++index)
        {
          JSONObject json1 = (JSONObject) fieldObj.list[index];
          if (json1.type == JSONObject.Type.OBJECT)
            results.Add((T) local.Create(json1));
          else
          {
            // At the first non-object element, one item is built from the whole array and the loop
            // stops. So [1, 2] yields a single item.
            results.Add((T) local.Create(fieldObj));
            break;
          }
        }
      }
      return flag;
    }

    public static System.Collections.Generic.List<T> ToJSONList<T>(this JSONObject json, string fieldName = null) where T : ServiceData, new()
    {
      System.Collections.Generic.List<T> objList = new System.Collections.Generic.List<T>();
      JSONObject fieldObj = json;
      if (fieldName != null)
        json.TryGetField(fieldName, out fieldObj);
      if ((DataObject) fieldObj)
      {
        foreach (JSONObject json1 in fieldObj.list)
        {
          T obj = new T();
          // Uses Map on a new instance, not Create, so subclasses need only override Map.
          obj.Map(json1);
          objList.Add(obj);
        }
      }
      return objList;
    }
  }
}

using UnityEngine;
using System;
using System.Globalization;

/// <summary>
/// Inspector-editable parameter whose value lives in rawValue as text and is parsed into typed
/// fields after loading.
/// </summary>
[System.Serializable]
public class SerializedParameter : ISerializationCallbackReceiver
{
    [SerializeField]
    type _type;
    /// <summary>
    /// Member order must match typemap, as ParamType indexes typemap by this enum.
    /// </summary>
    public enum type
    {
    	bool_,
    	int_,
    	float_,
    	string_,
    	enum_,
    	object_
    }
    [SerializeField]
    string rawValue;
    
    /* Basic types can have their own storage so happy path can avoid raw parsing. */
    bool _bool;
    int _int;
    float _float;

    Type _paramType;
    // Unity objects are handled by the host
    static Type[] typemap = new Type[]{typeof(bool), typeof(int), typeof(float), typeof(string), typeof(Enum), typeof(UnityEngine.Object)};
    public static Type Typemap(int typeEnumIndex, int typeID)
    {
    	return typemap[typeEnumIndex];
    }
    /// <summary>
    /// Enum and object kinds return null here.
    /// </summary>
    public object Value
    {
        get
        {
            switch(_type)
            {
                case type.bool_:
                    return _bool;
                case type.int_:
                    return _int;
                case type.float_:
                    return _float;
                case type.string_:
                    return rawValue;
            }
            return null;
        }
    }
    public bool Bool { get {return _bool;} }
    public int Int { get {return _int;} }
    public float Float { get {return _float;} }
    public string String { get {return rawValue;} }

    public Type ParamType
    {
    	get
    	{
    		// The result is cached; typeID is passed but not used by Typemap.
    		return _paramType ?? (_paramType = Typemap((int)_type, _int));
    	}
    }
    public void OnAfterDeserialize()
    {
    	switch(_type)
        {
            case type.bool_:
                // An empty or malformed rawValue, as left when the kind is switched, reads as the
                // default.
                bool.TryParse(rawValue, out _bool);
                break;
            case type.int_:
                int.TryParse(rawValue, out _int);
                break;
            case type.float_:
                // The invariant culture, as in OnBeforeSerialize, so a stored value reads the same
                // under any decimal separator.
                float.TryParse(rawValue, NumberStyles.Float, CultureInfo.InvariantCulture, out _float);
                break;
            case type.string_:
                break;
        }
    }
    public void OnBeforeSerialize()
    {
    	switch(_type)
        {
            case type.bool_:
                rawValue = _bool.ToString();
                break;
            case type.int_:
                rawValue = _int.ToString();
                break;
            case type.float_:
                rawValue = _float.ToString(CultureInfo.InvariantCulture);
                break;
            case type.string_:
                break;
        }

    }
}

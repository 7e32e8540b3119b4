using UnityEngine;
using System.Reflection;
using System;
using System.Linq;

using Object = UnityEngine.Object;

/// <summary>
/// Inspector-configured method call, bound by name and parameter types through reflection.
/// </summary>
[System.Serializable]
public class SerializedFunctionCall
{
    [SerializeField]
    GameObject target;
	
	/* Use a classname as the target on statics. */
    [SerializeField]
    string classNameForStatic;

    [SerializeField]
    string name;

    [SerializeField]
    SerializedParameter[] parameters;

	/* Prefetch function parameter storage. */
	object[] _functionParameters;
	Type[] _functionParameterTypes;
    Type[] _functionValueTypes;

    bool IsStatic
    {
    	get
    	{
			return !string.IsNullOrEmpty(classNameForStatic);
    	}
    }

    object[] FunctionParameters
    {
    	get
    	{
    		if(_functionParameters==null)
    		{
    			// Values and types are cached on first use, so later edits to parameters are not
    			// seen.
    			_functionParameters = new object[parameters.Length];
    			for(int i=0; i<parameters.Length; i++)
    			{
    				_functionParameters[i] = parameters[i].Value;
    			}
    		}
    		return _functionParameters;
    	}
    }

    Type[] FunctionParameterTypes
    {
    	get
    	{
    		if(_functionParameterTypes==null)
    		{
    			_functionParameterTypes = new Type[parameters.Length];
    			for(int i=0; i<parameters.Length; i++)
    			{
	    			_functionParameterTypes[i] = parameters[i].ParamType;
    			}
    		}
    		return _functionParameterTypes;
    	}
    }
    Type[] FunctionValueTypes
    {
    	get
    	{
    		if(_functionValueTypes == null)
    		{
				object[] paramValues = FunctionParameters;
				// Unity null handling
	    		_functionValueTypes = new Type[paramValues.Length];
    			for(int i=0; i<_functionValueTypes.Length; i++)
    				_functionValueTypes[i] = paramValues[i] == null ? FunctionParameterTypes[i] : paramValues[i].GetType();
    		}
    		return _functionValueTypes;
    	}
    }
    public bool Call(object target, bool no_warn = false)
	{
		// We want to allow overrides, and will override with call target.
		if(this.target != null)
			target = this.target;

		// Helper to bind a method by name.
		Func<object, Type, BindingFlags, bool> get_method = (_target, t, bindings) => 
				{
					// Lookup uses runtime value types, so a parameter declared as a base type may
					// not match.
					MethodInfo call_this = t.GetMethod(
							name, /* method name */
							bindings, null,
							FunctionValueTypes, /* param types */
							null);
					// just proceed with reflection and see what happens
					if(call_this != null)
					{
						call_this.Invoke(_target, FunctionParameters);
						return true;
					}
					return false;
				};
		if(IsStatic)
		{
			// Looked up in every loaded assembly; a missing name gives a null target.
			target = AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(classNameForStatic)).FirstOrDefault(t => t != null);
		}
		bool found = false;
		// Call only once per component of GameObject when trying to use
		// a GameObject as a targe.
		if(target as GameObject != null) // is target a GameObject ref
		{
			// try all the components
			Component[] components = (target as GameObject).GetComponents<Component>();
			foreach(Component component in components)
			{
				found |= get_method(component, component.GetType(), 
					BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic); // find in these guys
			}
		}
		else if(IsStatic)
		{
			// A failed static type lookup leaves target null, so nothing is found.
			if(target != null)
				found |= get_method(null, (Type)target, 
					BindingFlags.Public | BindingFlags.Static | BindingFlags.NonPublic); // find in these guys
		}
		else
		{
			found |= get_method(target, target.GetType(),
				BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic); // find in these guys
		}
		
		string target_name = target as GameObject != null? (target as GameObject).name : target as string;
		return found;
	}  
}

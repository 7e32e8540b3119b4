/*
 * Runs lists of serialized function calls when a watched field of the shared server data changes.
 * On enable the component registers with the data manager and, if every trigger condition holds,
 * responds at once. Respond asks the DataCondition how the current value compares with the copy
 * saved in PlayerPrefs, then calls the list for that result. DataComparison gates listening by
 * checking other fields against constant strings or integers. The saved copy is overwritten
 * whenever a change is detected, so repeating Respond without new data reports Unchanged.
 */
using UnityEngine;
using System.Collections.Generic;


public class APIResponseListener : MonoBehaviour {

	[SerializeField]
	private string field; //field in the "data" dict  in the server response to listen for
	[SerializeField]
	private List<DataComparison> triggerConditions;
	[SerializeField]
	private DataCondition condition; //field in the json object that should be compared against last saved data
	[SerializeField]
	private List<SerializedFunctionCall> onChange;
	[SerializeField]
	private List<SerializedFunctionCall> onIncrease;
	[SerializeField]
	private List<SerializedFunctionCall> onDecrease;
	[SerializeField]
	private List<SerializedFunctionCall> onNoChange;

    public string Field
    {
        get { return field; }
    }

    private void OnEnable()
    {
        DorvaDex.AbstractManagers.Data.AddListener(this);
        // Checked before responding, so a component whose trigger conditions fail does nothing on
        // enable and only registers.
        if (IsListening)
        {
            Respond();
        }
    }

    private void OnDisable()
    {
        DorvaDex.AbstractManagers.Data.RemoveListener(this);
    }

	public bool IsListening
	{
		get 
		{
			// Stops at the first comparison that fails, so later comparisons are not evaluated.
			for( int i = 0; i < triggerConditions.Count; ++i )
			{
				if( triggerConditions[i].Evaluate() == false )
					return false;
			}
			return true;
		}
	}

	public void Respond()
	{
        Debug.Log("APIResponseListener");
        List<SerializedFunctionCall> actions = null;
		// Evaluate also saves the new value for String and Int types, so a second call with the
		// same data yields Unchanged and runs onNoChange.
		switch( condition.Evaluate(field) )
		{
			case DataCondition.Result.Changed:
				actions = onChange;
				break;
			case DataCondition.Result.Increased:
				actions = onIncrease;
				break;
			case DataCondition.Result.Decreased:
				actions = onDecrease;
				break;
			case DataCondition.Result.Unchanged:
				actions = onNoChange;
				break;
		}
		
		for( int i = 0; i < actions.Count; ++i )
		{
			actions[i].Call(gameObject,false);
		}
	}

	private void Execute(List<MonoBehaviour> actions)
	{
		for( int i = 0; i < actions.Count; ++i )
		{
			(actions[i] as IAction).Execute();
		}
	}

	[System.Serializable]
	private class DataComparison
	{
		private enum Operator
		{
			Equal 	 		= 0,
			Greater 		= 1,
			GreaterOrEqual 	= 2,
			LessOrEqual 	= 3,
			Less 			= 4,
		}

		[SerializeField]
		private string 	field;
		[SerializeField]
		private Operator op;
		[SerializeField]
		private string	value;

		/// <summary>
		/// Equal compares the raw strings; the other operators parse value as an int on every call,
		/// so a non-numeric value makes int.Parse throw. Example: op Greater, value "3" and a field
		/// holding 5 gives 5 &gt; 3, true.
		/// </summary>
		public bool Evaluate()
		{
            switch (op)
            {
                case Operator.Equal:
                    return DorvaDex.AbstractManagers.Data.GetJSONData(field).StringValue == value;
                case Operator.Greater:
                    return DorvaDex.AbstractManagers.Data.GetJSONData(field).IntValue > int.Parse(value);
                case Operator.GreaterOrEqual:
                    return DorvaDex.AbstractManagers.Data.GetJSONData(field).IntValue >= int.Parse(value);
                case Operator.LessOrEqual:
                    return DorvaDex.AbstractManagers.Data.GetJSONData(field).IntValue <= int.Parse(value);
                case Operator.Less:
                    return DorvaDex.AbstractManagers.Data.GetJSONData(field).IntValue < int.Parse(value);
                default:
                    return false;
            }
		}
	}

	[System.Serializable]
	private class DataCondition
	{
		public enum Result
		{
			Changed    = 0,
			Increased  = 1,
			Decreased  = 2,
			Unchanged  = 3,
		}
		
		public enum Type
		{
			String 	= 0,
			Int 	= 1,
			Float 	= 2,
			Bool 	= 3,
		}

		[SerializeField]
		private Type type;
		[SerializeField]
		private string field;

        public string Field
        {
            get { return field; }
        }

		public Result Evaluate(string parent)
		{
			// With no field set, nothing is read or saved and the result is Unchanged.
			if( string.IsNullOrEmpty(field) )
				return Result.Unchanged;

			// The PlayerPrefs key joins parent and field with a dot, while the data lookups below
			// join them with a backslash.
			string key = parent + "." + field;

			switch( type )
			{
				case Type.String:
                    string new_str = DorvaDex.AbstractManagers.Data.GetJSONData(parent + '\\' + field).StringValue;
					// A key never saved reads as an empty string, so the first non-empty value
					// reports Changed and is stored.
					string old_str = PlayerPrefs.GetString(key, string.Empty);

					if( new_str != old_str )
					{
						PlayerPrefs.SetString(key, new_str);
						return Result.Changed;
					}

					return Result.Unchanged;


				case Type.Int:
                    int new_int = DorvaDex.AbstractManagers.Data.GetJSONData(parent + '\\' + field).IntValue;
					// A missing key reads as 0. Example: saved 3 and new 5 stores 5 and returns
					// Increased; with nothing saved, a first value of 5 also returns Increased and
					// -2 returns Decreased.
					int old_int = PlayerPrefs.GetInt(key, 0);

					if( old_int != new_int )
					{
						PlayerPrefs.SetInt(key, new_int);
						return old_int < new_int ? Result.Increased : Result.Decreased;
					}

					return Result.Unchanged;


				case Type.Float:
					return Result.Unchanged;


				case Type.Bool:
					return Result.Unchanged;
			}

			return Result.Unchanged;
		}
	}
}

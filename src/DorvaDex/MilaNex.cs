/*
 * Debug-only assertion helpers and a simple boolean preference wrapper. Methods marked Conditional
 * on UNITY_EDITOR or DEBUG_BUILD, together with their argument evaluation, are dropped from call
 * sites where neither symbol is defined. Assert returns early on a passing test, or when the
 * failure's key is already in IgnoredAsserts or DisabledAsserts. HandleDialogResult fills those
 * two sets from a dialog button index, so both methods must build keys the same way.
 * LocalPref_bool.Value always returns the constructor's default.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Diagnostics;

namespace DorvaDex
{
    public class MilaNex
    {
        [Serializable]
        public class LocalPref_string {
        }

        [Serializable]
        public struct LocalPref_bool {
        	private string _prefUniqueName;
            private bool _defaultValue;

            public LocalPref_bool(string prefUniqueName, bool defaultValue)
            {
            	_prefUniqueName = prefUniqueName;
            	_defaultValue = defaultValue;
            }
            public string Name
            {
                get
                {
                    return _prefUniqueName;
                }
            }

        	string key
        	{
        		get
        		{
        			return Application.dataPath + "/" + _prefUniqueName;
        		}
        	}

            public bool Value
            {
        		get
        		{
                    // The setter stores nothing, so every read, including the implicit bool
                    // conversion, yields the constructor's default.
                    return _defaultValue;
        		}
        		set
        		{
        		}
            }
	        public static implicit operator bool(LocalPref_bool pref)
	        {
	            return pref.Value;
	        }
        }

        private static HashSet<string> IgnoredAsserts = null;
        private static HashSet<string> DisabledAsserts;
        public static int DisabledAssertCount { get {return 0;} }
        [Conditional("UNITY_EDITOR")]
        [Conditional("DEBUG_BUILD")]
        public static void Assert_DebuggerSafe(bool assertionTest, string message = "", UnityEngine.Object context = null)
        {
            if (!System.Diagnostics.Debugger.IsAttached)
                return;
        }

        [Conditional("UNITY_EDITOR")]
        [Conditional("DEBUG_BUILD")]
        public static void Assert(bool assertionTest, string message = "", UnityEngine.Object context = null)
        {
            if (assertionTest)
                return;
            string stackTrace = Environment.StackTrace;
            // The Ignore key is the message plus the whole trace. A differing message or call path
            // at the same spot therefore still reaches past this check.
            if (IgnoredAsserts != null && IgnoredAsserts.Contains(message + stackTrace))
                return;
            // Line index 2 of the trace is the Disable key, and it must match the split in
            // HandleDialogResult. A trace with fewer than three lines throws
            // IndexOutOfRangeException.
            if (DisabledAsserts != null && DisabledAsserts.Contains(stackTrace.Split('\n')[2]))
                return;
        }

        public static int _DisplayAssertDialog(string message)
        {
            return 0;
        }

        [Conditional("UNITY_EDITOR")]
        [Conditional("DEBUG_BUILD")]
        public static void HandleDialogResult(int buttonIndex, string message, string stackTrace, UnityEngine.Object context)
        {
            // Index 0 changes nothing. Index 1 keys on the exact message and trace, while index 2
            // keys on one trace line. Any other index is ignored. Each set is created on first
            // use.
            switch(buttonIndex)
            {
                case 0: ///Info
                    break;
                case 1:///Ignore
                    if (IgnoredAsserts == null)
                        IgnoredAsserts = new HashSet<string>();
                    IgnoredAsserts.Add(message + stackTrace);
                    message = "***IGNORED*** " + message;
                    break;
                case 2://Disable
                    if (DisabledAsserts == null)
                        DisabledAsserts = new HashSet<string>();
                    DisabledAsserts.Add(stackTrace.Split('\n')[2]);
                    message = "***DISABLED*** " + message;
                    break;
            }
        }
        [Conditional("DEBUG_BUILD")]
        [Conditional("UNITY_EDITOR")]
        public static void GTFO(bool assertionTest, string message = "", UnityEngine.Object context = null)
        {
            // The thrown Exception ignores IgnoredAsserts and DisabledAsserts.
            if (!assertionTest)
                throw new Exception("GTFO: " + message);
        }
    }
}

// Stand-in for the iTween plug-in: each call adds an iTween component to the target, which on the
// next frame applies the end value in one step (no delay, time or easing) and sends "onupdate" (ValueTo: the "to" value) and "oncomplete" (with "oncompleteparams") by
// SendMessage. Looping tweens ("looptype") repeat every frame and never complete.
// Not the plug-in's code; written from what the game calls.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
    private enum Kind { MoveTo, MoveBy, ScaleTo, RotateBy, ShakePosition, ValueTo }

    private Kind _kind;
    private Hashtable _args;
    private bool _stopped;

    /// <summary>Builds a Hashtable from name, value, name, value...</summary>
    public static Hashtable Hash(params object[] args)
    {
        var hash = new Hashtable();
        for (int i = 0; i + 1 < args.Length; i += 2)
        {
            hash[args[i]] = args[i + 1];
        }
        return hash;
    }

    public static void MoveTo(GameObject target, Hashtable args) { Launch(target, Kind.MoveTo, args); }
    public static void MoveBy(GameObject target, Hashtable args) { Launch(target, Kind.MoveBy, args); }
    public static void ScaleTo(GameObject target, Hashtable args) { Launch(target, Kind.ScaleTo, args); }
    public static void RotateBy(GameObject target, Hashtable args) { Launch(target, Kind.RotateBy, args); }
    public static void ShakePosition(GameObject target, Hashtable args) { Launch(target, Kind.ShakePosition, args); }
    public static void ValueTo(GameObject target, Hashtable args) { Launch(target, Kind.ValueTo, args); }

    /// <summary>Stops and removes every tween on the target; none of them calls back.</summary>
    public static void Stop(GameObject target)
    {
        foreach (iTween tween in target.GetComponents<iTween>())
        {
            if (!tween._stopped)
            {
                tween._stopped = true;
                Destroy(tween);
            }
        }
    }

    private static void Launch(GameObject target, Kind kind, Hashtable args)
    {
        // Keys are matched without regard to case ("isLocal" and "islocal" alike).
        var clean = new Hashtable();
        foreach (DictionaryEntry entry in args)
        {
            clean[entry.Key is string ? ((string)entry.Key).ToLowerInvariant() : entry.Key] = entry.Value;
        }
        iTween tween = target.AddComponent<iTween>();
        tween._kind = kind;
        tween._args = clean;
    }

    private void Update()
    {
        if (_stopped || _args == null)
        {
            return;
        }
        object value = ApplyEnd();
        Send("onupdatetarget", "onupdate", value);

        if (_args.ContainsKey("looptype") && !"none".Equals(_args["looptype"] as string, StringComparison.OrdinalIgnoreCase))
        {
            return;
        }

        Send("oncompletetarget", "oncomplete", _args["oncompleteparams"]);
        if (!_stopped)
        {
            _stopped = true;
            Destroy(this);
        }
    }

    /// <summary>Applies the tween's end state; returns the end value (ValueTo) or null.</summary>
    private object ApplyEnd()
    {
        Transform t = transform;
        switch (_kind)
        {
            case Kind.MoveTo:
                if (Bool("islocal"))
                {
                    t.localPosition = EndVector("position", t.localPosition, true);
                }
                else
                {
                    t.position = EndVector("position", t.position, false);
                }
                break;
            case Kind.MoveBy:
                t.position = t.position + Amount();
                break;
            case Kind.ScaleTo:
                t.localScale = EndVector("scale", t.localScale, true);
                break;
            case Kind.RotateBy:
                t.localRotation = t.localRotation * Quaternion.Euler(Amount() * 360f);
                break;
            case Kind.ShakePosition:
                // A shake ends where it started.
                break;
            case Kind.ValueTo:
                return Normalize(_args["to"]);
        }
        return null;
    }

    /// <summary>The "position"/"scale" value (a Vector3 or a Transform), else x/y/z over the current one.</summary>
    private Vector3 EndVector(string key, Vector3 current, bool local)
    {
        object v = _args[key];
        if (v is Vector3)
        {
            return (Vector3)v;
        }
        var tr = v as Transform;
        if (tr != null)
        {
            return key == "scale" ? tr.localScale : (local ? tr.localPosition : tr.position);
        }
        return new Vector3(Float("x", current.x), Float("y", current.y), Float("z", current.z));
    }

    private Vector3 Amount()
    {
        object v = _args["amount"];
        if (v is Vector3)
        {
            return (Vector3)v;
        }
        return new Vector3(Float("x", 0f), Float("y", 0f), Float("z", 0f));
    }

    private void Send(string targetKey, string methodKey, object arg)
    {
        var method = _args[methodKey] as string;
        if (string.IsNullOrEmpty(method))
        {
            return;
        }
        GameObject receiver = _args.ContainsKey(targetKey) ? _args[targetKey] as GameObject : gameObject;
        if (receiver == null)
        {
            return;
        }
        if (arg == null)
        {
            receiver.SendMessage(method, SendMessageOptions.DontRequireReceiver);
        }
        else
        {
            receiver.SendMessage(method, arg, SendMessageOptions.DontRequireReceiver);
        }
    }

    /// <summary>Whole and double numbers are passed on as float, as the callbacks take float.</summary>
    private static object Normalize(object v)
    {
        if (v is int || v is long || v is double || v is short || v is byte || v is decimal)
        {
            return Convert.ToSingle(v);
        }
        return v;
    }

    private float Float(string key, float fallback)
    {
        object v = _args[key];
        return v is IConvertible && !(v is string) ? Convert.ToSingle(v) : fallback;
    }

    private bool Bool(string key)
    {
        object v = _args[key];
        return v is bool && (bool)v;
    }
}

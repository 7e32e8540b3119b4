/*
 * Builds a name-keyed index of tk2d sprite definitions kept in a ScriptableObject asset.
 * ProcessCollection fills the dictionary, Serialize copies it into four parallel lists Unity can
 * save, and Deserialize rebuilds it from them. Awake must create the dictionary before any of
 * these run.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SpriteInfo
{
    public string ID
    {
        get;
        set;
    }

    public string Name
    {
        get;
        set;
    }

    public tk2dSpriteCollectionData CollectionData
    {
        get;
        set;
    }

    public string CollectionGUID
    {
        get;
        set;
    }
}

[Serializable]
public class SpriteLookup : ScriptableObject
{
    /// <summary>
    /// Unity does not serialize dictionaries, so this is carried by the four lists below, which
    /// share indices.
    /// </summary>
    private Dictionary<string, SpriteInfo> _sprites;
    [SerializeField]
    private List<string> _serializedKeys;
    [SerializeField]
    private List<string> _serializedIDs;
    [SerializeField]
    private List<string> _serializedNames;
    [SerializeField]
    private List<string> _serializedGUIDs;

    public Dictionary<string, SpriteInfo> sprites
    {
        get { return _sprites; }
    }

    void Awake()
    {
        _sprites = new Dictionary<string, SpriteInfo>();
    }

    public void ProcessCollection(tk2dSpriteCollectionData data)
    {
        foreach (tk2dSpriteDefinition def in data.spriteDefinitions)
        {
            SpriteInfo info = new SpriteInfo();
            info.ID = def.sourceTextureGUID;
            info.Name = def.name;
            info.CollectionData = data;
            if (data.loadable)
            {
                info.CollectionGUID = data.dataGuid;
            }
            else
            {
                info.CollectionData = data;
            }
            // Keys are lowercase names, so a later definition with the same name replaces the
            // earlier one; Lookup does not lowercase, so callers pass the lowercase form.
            _sprites[def.name.ToLower()] = info;
        }
    }

    public Dictionary<string, SpriteInfo> getSprites()
    {
        return _sprites;
    }

    public SpriteInfo Lookup(string name)
    {
        SpriteInfo info;
        if (_sprites.TryGetValue(name, out info))
        {
            return info;
        }

        return null;
    }

    public void Serialize()
    {
        _serializedKeys = new List<string>();
        _serializedIDs = new List<string>();
        _serializedNames = new List<string>();
        _serializedGUIDs = new List<string>();
        // Entry i of each list belongs to the same sprite; CollectionData is not saved.
        foreach (KeyValuePair<string, SpriteInfo> kvp in _sprites)
        {
            _serializedKeys.Add(kvp.Key);
            _serializedIDs.Add(kvp.Value.ID);
            _serializedNames.Add(kvp.Value.Name);
            _serializedGUIDs.Add(kvp.Value.CollectionGUID);
        }
    }

    public void Deserialize()
    {
        if (_serializedKeys == null)
        {
            return;
        }

        // Rebuilt entries get ID, Name and CollectionGUID only; lists are then nulled, so a second
        // call returns early.
        for (int i = 0, count = _serializedKeys.Count; i < count; i++)
        {
            SpriteInfo info = new SpriteInfo();
            info.ID = _serializedIDs[i];
            info.Name = _serializedNames[i];
            info.CollectionGUID = _serializedGUIDs[i];

            _sprites[_serializedKeys[i]] = info;
        }

        _serializedKeys = null;
        _serializedIDs = null;
        _serializedNames = null;
        _serializedGUIDs = null;
    }
}

/*
 * Downloads named text data files from the server into dataMap. The names come from the serialized
 * dataFiles entries plus extra files registered through AddDataFile, such as the card files from
 * API responses. Refresh first swaps server-chosen tutorial, mission and card file names into
 * dataFiles, then starts one LoadData coroutine per file. Each success bumps a counter, and status
 * returns to Started once every file has arrived. With useJSONDataBlob set, each response's
 * top-level fields are merged into jsonDataBlob, which GetJSONData walks by backslash paths, and
 * matching listeners are told.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using DorvaDex;
using DorvaDex.Data;
using UnityEngine;

public class DataManager : AbstractManager {
    
    /// <summary>
    /// Created in Startup, so GetData and LoadLocalData need Startup to have run.
    /// </summary>
    Dictionary<string, string> dataMap;
    
    /// <summary>
    /// Holds the latest value of each top-level field seen in any API response.
    /// </summary>
    JSONObject jsonDataBlob = new JSONObject(JSONObject.Type.OBJECT);

    private HashSet<APIResponseListener> listeners = new HashSet<APIResponseListener>();

    public List<string> cardFileKeys { get; private set; }

    [SerializeField]
    private Pair[] dataFiles;

    private Dictionary<string, string> extraDataFiles;

    [SerializeField]
    private bool useJSONDataBlob = false;

    /// <summary>
    /// These stay empty until a response names a file. Empty means "keep the serialized URL".
    /// </summary>
    string tutorialFile = "";
    string missionFile = "";
    string cardsFile = "";

    /// <summary>
    /// Successful loads in the current Refresh. _isLoading blocks a second Refresh until all of
    /// them are in.
    /// </summary>
    int _itemsLoaded;
    bool _isLoading = false;

    public override void PreInit() {
    }

    public override void Startup() {
        dataMap = new Dictionary<string, string>();
        
        _status = TManagerStatus.Started;

        Refresh();
    }

    public override void Shutdown() {
        _status = TManagerStatus.Shutdown;
    }

    public override void OnAPIResponse(JSONObject json) {
        // These names only take effect on the next Refresh; this method does not start one.
        if (json.HasField("tutorial_file")) {
            tutorialFile = json.ToJSONString("tutorial_file", "tutorial1.xml");
        }

        if (json.HasField("mission_file")) {
            missionFile = json.ToJSONString("mission_file", "missions.xml");
        }

        if (json.HasField("cards_file")) {
            cardsFile = json.ToJSONString("cards_file", "cards.xml");
        }

        if (json.HasField("card_files")) {
            cardFileKeys = new List<string>();
            JSONObject cardFiles = json.GetField("card_files");
            foreach (JSONObject cardFile in cardFiles.list) {
                if (cardFile) {
                    // For example, id 3 with file "c3.xml" gives the key "carddata3" and the URL
                    // "assets/c3.xml". cardFileKeys is rebuilt each time, but earlier keys stay
                    // registered in extraDataFiles.
                    string key = "carddata" + cardFile.ToJSONInt("id", 0);
                    string file = "assets/" + cardFile.ToJSONString("file", string.Empty);
                    AddDataFile(key, file);
                    cardFileKeys.Add(key);
                }
            }
        }

        if (useJSONDataBlob) {
            UpdateJSONDataBlob(json);
            // Matches are gathered first and called in a second pass. That way a Respond that
            // calls RemoveListener does not change the set while it is being enumerated. Only
            // listeners whose IsListening is true get Respond.
            List<APIResponseListener> toBeRemoved = new List<APIResponseListener>();
            foreach (APIResponseListener listener in listeners) {
                if (json.HasField(listener.Field)) {
                    toBeRemoved.Add(listener);
                }
            }
            foreach (APIResponseListener listener in toBeRemoved) {
                if (listener.IsListening) {
                    listener.Respond();
                }
            }
        }
    }

    /// <summary>
    /// Registering the same key again replaces its file. The file is fetched on the next Refresh.
    /// </summary>
    public void AddDataFile(string key, string file) {
        if (extraDataFiles == null) {
            extraDataFiles = new Dictionary<string, string>();
        }
        extraDataFiles[key] = file;
    }

    public string GetData(string key) {
        if (dataMap.ContainsKey(key)) {
            return dataMap[key];
        }

        return string.Empty;
    }

    public string GetOptionalData(string key) {
        if (dataMap.ContainsKey(key)) {
            return dataMap[key];
        }
        return string.Empty;
    }

    /// <summary>
    /// Refreshes all of the data files. Will reset to default if any file is not provided.
    /// </summary>
    public void Refresh() {
        // While a load is in progress, a Refresh call is dropped, not queued.
        if (_isLoading) return;
        _isLoading = true;
        _itemsLoaded = 0;
        if (!string.IsNullOrEmpty(tutorialFile)) {
            for (int i = 0; i < dataFiles.Length; i++) {
                if (dataFiles[i].key == "tutorialdata") {
                    // Only the first entry with this key is repointed; its key stays the same.
                    dataFiles[i] = new Pair() { key = "tutorialdata", xmlUrl = "assets/" + tutorialFile };
                    break;
                }
            }
        }

        if (!string.IsNullOrEmpty(missionFile)) {
            for (int i = 0; i < dataFiles.Length; i++) {
                if (dataFiles[i].key == "missionsdata") {
                    dataFiles[i] = new Pair() { key = "missionsdata", xmlUrl = "assets/" + missionFile };
                    break;
                }
            }
        }

        if (!string.IsNullOrEmpty(cardsFile)) {
            for (int i = 0; i < dataFiles.Length; i++) {
                if (dataFiles[i].key == "cardsdata") {
                    dataFiles[i] = new Pair() { key = "cardsdata", xmlUrl = "assets/" + cardsFile };
                    break;
                }
            }
        }

        if (dataFiles != null) {
            foreach (Pair filePair in dataFiles) {
                StartCoroutine(LoadData(filePair.xmlUrl, filePair.key));
            }
        }

        if (extraDataFiles != null) {
            foreach (string key in extraDataFiles.Keys) {
                string file = extraDataFiles[key];
                StartCoroutine(LoadData(file, key));
            }
        }
    }

    //Only used for loading basic strings from disk.
    public void LoadLocalData(string resourcePath, string key) {
        TextAsset file = (TextAsset)Resources.Load(resourcePath);
        if (file != null) {
            dataMap[key] = file.text;
        }
        else {
            Debug.LogError("Could not load local data path=" + resourcePath+" key="+key);
        }
    }

    IEnumerator LoadData(string resourceURL, string key) {
        // Marked Initializing at the start of every file load; only OnComplete sets it back.
        _status = TManagerStatus.Initializing;

        float startTime = Time.time;
        // The tick count makes each request URL unique, so earlier cached responses are not
        // reused.
        WWW www = AbstractManagers.WWW.Begin(AppInfo.SynapseServerUrl + resourceURL + "?p="+System.DateTime.Now.Ticks);
        yield return www;
        Debug.Log("Loading XML " + key + " took " + (Time.time - startTime) + " seconds");
        // A failed load restarts with no delay or limit. OnLoaded runs only on success, so the
        // load stays in progress until this file arrives.
        if (www.error != null) {
            StartCoroutine(LoadData(resourceURL, key));
            yield break;
        }

        dataMap[key] = www.text;

        OnLoaded();
    }

    void OnLoaded() {
        _itemsLoaded++;
        int numExtraDataFiles = extraDataFiles != null ? extraDataFiles.Count : 0;
        // The target is recomputed on each call. For example, 3 dataFiles plus 2 extra files
        // completes on the fifth success, and files added mid-load raise the target.
        if (_itemsLoaded >= dataFiles.Length + numExtraDataFiles) {
            OnComplete();
        }
    }

    void OnComplete() {
        _isLoading = false;
        _status = TManagerStatus.Started;
    }

    void UpdateJSONDataBlob(JSONObject json) {
        for (int i = 0; i < json.list.Count; i++) {
            JSONObject nextNode = (JSONObject)json.list[i];
            // Each top-level node replaces any earlier node with the same key; nested fields are
            // not merged.
            jsonDataBlob.SetField(nextNode.Key, nextNode);
        }
    }

    /// <summary>
    /// Splits on backslashes. Text between '&lt;' and '&gt;' is itself a path: it is resolved
    /// through GetJSONData, and its StringValue becomes one segment. For example, "a\&lt;b\c&gt;\d"
    /// with b\c holding "x" yields a, x, d. The index i is shared with the recursive call, which
    /// returns past the '&gt;'.
    /// </summary>
    List<string> ParsePath(string fieldPath, ref int i) {
        List<string> fields = new List<string>();
        StringBuilder str = new StringBuilder();
        while (i < fieldPath.Length) {
            if (fieldPath[i] == '\\') {
                fields.Add(str.ToString());
                str = new StringBuilder();
            } else if (fieldPath[i] == '<') {
                i++;
                fields.AddRange(ParsePath(fieldPath, ref i));
            } else if(fieldPath[i] == '>') {
                i++;
                fields.Add(str.ToString());
                str = new StringBuilder(GetJSONData(string.Join("\\", fields.ToArray())).StringValue);
                fields.Clear();
                break;
            } else {
                str.Append(fieldPath[i]);
            }
            i++;
        }

        fields.Add(str.ToString());
        return fields;
    }

    /// <summary> Parses a slash ("\") delimited string into an object to return.
    /// This returns a newly allocated node and can be slow so don't call more than once per frame. </summary>
    /// <param name="fieldPath"> The slash-delimited string used to traverse.
    /// For example: if you have a JSON with fields foo.bar.baz, you would call GetJSONData("foo\bar\baz") </param>
    /// <returns> JSONObject at field path, or an empty JSONObject if it doesn't exist. </returns>
    public JSONObject GetJSONData(string fieldPath) {
        JSONObject returnNode = jsonDataBlob;
        int i = 0;
        List<string> fields = ParsePath(fieldPath, ref i);
        for (int s = 0; s < fields.Count; s++) {
            // Each segment descends from whatever the previous step wrote out. The empty body
            // means a missing field does not stop the loop.
            if (!returnNode.TryGetField(fields[s], out returnNode)) {
            }
        }
        return returnNode;
    }

    public void AddListener(APIResponseListener listener) {
        // A HashSet, so adding the same listener twice keeps one entry.
        listeners.Add(listener);
    }

    public void RemoveListener(APIResponseListener listener) {
        listeners.Remove(listener);
    }

    /// <summary>
    /// Serializable so dataFiles can be edited on the component.
    /// </summary>
    [Serializable]
    struct Pair {
        public string key;
        public string xmlUrl;
    }
}

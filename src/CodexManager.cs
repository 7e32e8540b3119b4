using System.Collections;
using System.Collections.Generic;
using DorvaDex;
using static DorvaDex.AbstractManagers;
using DorvaDex.Data;
using Tyrant.Data;
using UnityEngine;

/// <summary>
/// This manager is responsible for loading in the codex data set, and managing access to the loaded codex data.
/// </summary>
[AddComponentMenu("Tyrant/Managers/Codex Manager")]
public class CodexManager : GameManager
{
    private List<CodexCategory> _categories = null;
    private List<CodexEntry> _entries = null;

    private StaticDataProvider<CodexCategory, CodexCategoryMapper> _categoryDS;
    private StaticDataProvider<CodexEntry, CodexEntryMapper> _entryDS;

    public override void Startup()
    {
        // Stays Initializing until OnDataLoaded runs after the coroutine's last step.
        this._status = TManagerStatus.Initializing;

        // load the codex data
        StartCoroutine(this.LoadData(Data.GetData("codexdata"), new Callback(this.OnDataLoaded)));
    }

    public override void Shutdown()
    {
        this._status = TManagerStatus.Shutdown;
    }

    private IEnumerator LoadData(string codexData, Callback callback)
    {
        Debug.Log("codex data starting to load...");

        // parse codex data
        var doc = XMLParser.ToXmlDoc(codexData);

        // Each yield lets a frame pass, so parsing and mapping are spread over several frames
        // instead of stalling one.
        yield return null;

        // load category data from doc
        this._categoryDS = new StaticDataProvider<CodexCategory, CodexCategoryMapper>(doc);
        // Falling back to an empty list keeps the field non-null when the data holds no
        // categories.
        this._categories = this._categoryDS.SelectAll() ?? new List<CodexCategory>();

        yield return null;

        // load codex entry data from doc
        this._entryDS = new StaticDataProvider<CodexEntry, CodexEntryMapper>(doc);
        this._entries = this._entryDS.SelectAll() ?? new List<CodexEntry>();

        yield return null;

        // invoke the callback at the conclusion of the method
        callback();
    }

    /// <summary>
    /// Called when the codex data has been loaded.
    /// </summary>
    private void OnDataLoaded()
    {
        Debug.Log("codex entries loaded");

        // mark the manager as started
        this._status = TManagerStatus.Started;
    }

    /// <summary>
    /// Gets all loaded codex category data.
    /// </summary>
    /// <returns>All loaded codex category data.</returns>
    public List<CodexCategory> GetAllCategories()
    {
        // Before loading this returns a new empty list; after loading it returns the stored list
        // itself, so changes to it reach the manager.
        return this._categories ?? new List<CodexCategory>();
    }

    /// <summary>
    /// Gets a codex category with the given ID.
    /// </summary>
    /// <param name="id">The ID of the category.</param>
    /// <returns>The category with the given id or null if none found.</returns>
    public CodexCategory GetCategoryByID(int id)
    {
        // Valid only after loading has created the provider; before that the field is null.
        return this._categoryDS.FindByID(id);
    }

    /// <summary>
    /// Gets all of the loaded codex entry data.
    /// </summary>
    /// <returns>All loaded codex entry data.</returns>
    public List<CodexEntry> GetAllEntries()
    {
        return this._entries ?? new List<CodexEntry>();
    }

    /// <summary>
    /// Gets all entries with the given category.
    /// </summary>
    /// <param name="category">The category to search within.</param>
    /// <returns>All of the codex entries with a matching category.</returns>
    public List<CodexEntry> GetEntriesByCategory(int category)
    {
        // Requires loading to have finished, since the entry list is null until then.
        return this._entries.FindAll(e => e.category == category);
    }
}

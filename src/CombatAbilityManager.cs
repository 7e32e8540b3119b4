using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Manages the initialization and access of the main set of rune abilities during combat.
/// </summary>
public class CombatAbilityManager : GameManager
{
    private List<ServiceAbilityData> _allAbilities;

    public override void Startup()
    {
        // set status
        this._status = TManagerStatus.Initializing;

        // init abilities
        this.OnInitialDataUpdated();

        // set status
        this._status = TManagerStatus.Started;

        // add listeners
        Messenger.AddListener("INITIAL_DATA_UPDATED", new Callback(this.OnInitialDataUpdated));
    }

    public override void Shutdown()
    {
        // remove listeners
        Messenger.RemoveListener("INITIAL_DATA_UPDATED", new Callback(this.OnInitialDataUpdated));

        // set status
        this._status = TManagerStatus.Shutdown;
    }

    /// <summary>
    /// Called when the InitResponse data is updated. 
    /// Delegates out handling of individual data sets in the response.
    /// </summary>
    private void OnInitialDataUpdated()
    {
        // grab response
        InitResponse res = Managers.Initialization.LastResponse;

        // update abilities
        this.UpdateAbilities(res.allAbilities);
    }

    /// <summary>
    /// Updates the set of abilities handled by this manager.
    /// </summary>
    /// <param name="abilities">The abilities to handle.</param>
    public void UpdateAbilities(List<ServiceAbilityData> abilities)
    {
        // Replaces the whole set by reference; earlier abilities are not merged.
        this._allAbilities = abilities;
    }

    /// <summary>
    /// Gets the ability with the given id.
    /// </summary>
    /// <param name="id">The id of the ability to load.</param>
    /// <returns>The ability with the given id or null if none found.</returns>
    public ServiceAbilityData GetAbility(int id)
    {
        // Returns the first match if IDs repeat, and null if none matches.
        return this._allAbilities.FirstOrDefault(a => a.id == id);
    }
}

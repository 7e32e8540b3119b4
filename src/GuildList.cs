/*
 * Shows a paged list of guilds and shows its "none" label when the list is empty. Setting rankType
 * starts loading the matching ranking from Managers.Guild, and setData converts the guild list and
 * refreshes the grid.
 */
using System.Collections.Generic;
using DorvaDex.Data;
using UnityEngine;

public class GuildList : PagedGrid
{
    public const int TYPE_APPLICATION = 1;
    public const int TYPE_ACCEPT = 2;
	[SerializeField] private tk2dTextMesh none;

	private int _rankType;
	
    public int rankType
    {
        get { return _rankType; }
        set
        {
            // Every assignment triggers a load, even of the same value; values outside 0 to 3 are
            // stored but load nothing.
            _rankType = value;
            switch (_rankType)
            {
                case 0:
                    Managers.Guild.loadTopGuilds();
                    break;
                case 1:
                    Managers.Guild.loadWarRanking();
                    break;
                case 2:
                    Managers.Guild.loadLastRaidRanking();
                    break;
                case 3:
                    Managers.Guild.loadLastConquestRanking();
                    break;
            }
        }
    }

    void Awake()
    {
    }
    
    void OnDestroy() {
    }

    protected override void UpdateElements() { 
		base.UpdateElements();
		
		// Checked after the base refresh so it reflects the new data source.
		if (_dataSource.Count == 0) {
			none.gameObject.SetActive(true);
		} else {
			none.gameObject.SetActive(false);
		}
    }

    public void setData(List<ServiceGuildData> guilds)
    {
        RefreshData(DataObject.convertDataList(guilds));
    }

}

/*
 * Parses a refill purchase reply into user data, an optional item list, max energy and a war bond
 * energy cost. It keeps them on the response without touching any manager, and UserData is never
 * null after either constructor.
 */
using System;
using System.Collections.Generic;
using DorvaDex.Data;

public class BuyRefillResponse : GameServiceResponse
{
	public BuyRefillResponse()
	{
		this.UserData = new ServiceUserData();
	}
	
	public BuyRefillResponse( JSONObject json ) : base( json )
	{
		if( json.HasField( "user_data" ) )
		{
			this.UserData = new ServiceUserData( json.GetField( "user_data" ) );
		}
		else
		{
			this.UserData = new ServiceUserData();
		}

		// Items stays null when user_items is absent. Entries with a null Key are skipped but
		// still advance num, which indexes the parallel keys array.
		this.Items = null;
		if( json.HasField( "user_items" ) )
		{
			this.Items = new List<ServiceItemData>();
			int num = 0;
			JSONObject items = json.GetField( "user_items" );
			foreach( JSONObject jSONObj in items.list )
			{
				if( jSONObj.Key != null )
				{
					this.Items.Add( new ServiceItemData( Convert.ToInt32( items.keys[ num ] ), jSONObj ) );
				}
				num++;
			}
		}
		// Both counts read 0 when their fields are missing.
		this.MaxEnergy = json.ToJSONInt( "max_energy", 0 );
		this.WarBondEnergyCost = json.ToJSONInt( "wb_energy_cost", 0 );
	}
	
	public ServiceUserData UserData { get; set; }
	
	public List<ServiceItemData> Items { get; set; }
	
	public int MaxEnergy { get; set; }
	
	public int WarBondEnergyCost { get; set; }
}

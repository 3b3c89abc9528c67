/*
 * Holds one territory of the war map. SocketServerLink fills its fields by reflection from server
 * keys with the same names, so renaming a field stops it from being updated.
 */
using UnityEngine;

// A territory of the squad war.
public class WarTerritory
{
	public string name = string.Empty;
	public Texture2D territory_icon;
	public string owner_squad_name = string.Empty;
	public string attacker_squad_name = string.Empty;
	public string bid_squad_name = string.Empty;
	public string bid_user_name = string.Empty;
	public int days_owned;
	public int income;
	public int prime_time;
	public int min_bid;
	public int bid_up;
	public int owner_squad_id;
	public int attacker_squad_id;
	public int bid_squad_id;
	public int min_cups;
	public int max_cups;
}

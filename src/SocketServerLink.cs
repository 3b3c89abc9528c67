using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Reflection;
using Sfs2X.Entities.Data;
using Sfs2X.Requests;
using UnityEngine;
using UnityEngine.SceneManagement;

// The menus' facade to the game server. Each request is one extension request named after the
// method; the answer comes back under the same command. Pushes arrive under the event's own name.
//
// Request (params)                            Response params              -> event(s)
// GetRatings (type)                            type, list                   -> 2 OnGetWeekRatings, 3 OnGetAllTimeRatings,
//                                                                              4 OnGetLeagueRatings, 5 OnGetRegionRatings, 6 OnGetChampionRatings
// FriendsGetRatings (type)                     type, list                   -> 2 OnGetFriendsWeekRatings, 3 OnGetFriendsAllTimeRatings
// SquadGetRatings (type)                       type, list of Squad          -> 2 OnSquadRatingsWeek, 3 OnSquadRatingsAllTime,
//                                                                              4 OnSquadRatingsChampion, 5 OnSquadRatingsTournament
// SquadSearch (text, find)                     list of Squad                -> OnSquadSearchOk
// MercGetRating (league)                       list                         -> OnGetMercRatings
// MercGetMercs ()                              list of Contract             -> Contracts cache, OnGetMyMercs
// MercGetContracts ()                          list of Contract             -> OnGetMercsContracts
// CupGetRatings ()                             list of CupRating            -> OnGetCupRatings
// MercStatus (join)                            [mercenary]                  -> ServerData.mercenary, OnMercStatusOk
// GetPlayerProfile (user_id)                   PlayerProfile fields         -> PlayerProfile, OnPlayerProfileReceived
// BuyTuning (group, item_type, tuning_type)    group, item_type, tuning_type -> OnTuningBuyed
// WarGetBids ()                                list of WarTerritory + id, [server_time ms] -> War.territories, OnBidsUpdate
// WarBidUp (territory_id, crystals)            success, [list], [server_time] -> OnBidOk / OnBidError
// TournamentGetInfo (), TournamentRegister (time)  Tournament fields, [server_time] -> Tournament, OnTournamentInfoOk
// CheckMoney ()                                dollars, crystals            -> Money.Dollars, Money.Cry
// MercHire (user_id, squad_cup), MercProlongContract (contract_id), UnGoose (), CheckRewards (),
// SendIRWorkTime (seconds): no response; the server answers with pushes.
// SocketServer: CreateGameRoom / FindGameRoom (map, battle_mode) -> pushes OnGameFinded / OnJoinedToGame (success).
//
// Push                                         params                       -> event
// OnRatingReward, OnSquadReward, OnTournamentReward, OnTerritoriesReward, OnWarBidReturned,
// OnMercReward, OnMercEmployerRefund           money_type, value (int)      -> same name (Money.MoneyTypes, int)
// OnSpecialReward                              money_type, value (long)
// OnGiftRewardDollars, OnGiftRewardCrystals    value, name
// OnServerRestart                              minutes, type
// OnDailyReward                                event_type, day
// OnChangeLeague (also SAUser.league), OnSquadChangeLeague   league
// OnMercHireError                              code
// OnMercHireOk                                 [contract] (added to the Contracts cache)
// OnMercContractInfo                           [contract], [mercenary], [contract_prolonged] -> ServerData
// OnVIPPromotion                               [vip_status] -> SAUser.vip_status
// OnCommanderPromotion, OnMercEmployerReward   -
// OnBidOutbid                                  [list], [server_time]
// Objects (Contract, Squad with members, CupRating with int array cups, WarTerritory, Mercenary)
// use keys named exactly like the data classes' fields.
public class SocketServerLink
{
	public static readonly SocketServerLink Instance = new SocketServerLink();

	public event SocketServer.OnLevelUpDgt OnRatingReward;
	public event SocketServer.OnLevelUpDgt OnSquadReward;
	public event SocketServer.OnLevelUpDgt OnTournamentReward;
	public event SocketServer.OnLevelUpDgt OnTerritoriesReward;
	public event SocketServer.OnLevelUpDgt OnWarBidReturned;
	public event SocketServer.OnLevelUpDgt OnMercReward;
	public event SocketServer.OnLevelUpDgt OnMercEmployerRefund;
	public event SocketServer.OnBoosterRewardDgt OnSpecialReward;
	public event SocketServer.OnIntIntDgt OnServerRestart;
	public event SocketServer.OnIntIntDgt OnDailyReward;
	public event SocketServer.OnIntDgt OnChangeLeague;
	public event SocketServer.OnIntDgt OnSquadChangeLeague;
	public event SocketServer.OnIntDgt OnMercHireError;
	public event SocketServer.OnIntIntStringDgt OnGiftRewardDollars;
	public event SocketServer.OnIntIntStringDgt OnGiftRewardCrystals;
	public event SocketServer.OnSocketServerDgt OnCommanderPromotion;
	public event SocketServer.OnSocketServerDgt OnVIPPromotion;
	public event SocketServer.OnSocketServerDgt OnMercEmployerReward;
	public event SocketServer.OnSocketServerDgt OnMercContractInfo;
	public event Action<Contract> OnMercHireOk;

	public event Action OnBidsUpdate;
	public event Action OnBidOk;
	public event Action OnBidError;
	public event Action OnBidOutbid;
	public event Action OnTournamentInfoOk;
	public event Action OnMercStatusOk;
	public event Action OnPlayerProfileReceived;

	public event Action<ISFSArray> OnGetWeekRatings;
	public event Action<ISFSArray> OnGetAllTimeRatings;
	public event Action<ISFSArray> OnGetLeagueRatings;
	public event Action<ISFSArray> OnGetRegionRatings;
	public event Action<ISFSArray> OnGetChampionRatings;
	public event Action<ISFSArray> OnGetFriendsWeekRatings;
	public event Action<ISFSArray> OnGetFriendsAllTimeRatings;
	public event Action<ISFSArray> OnGetMercRatings;
	public event Action<List<CupRating>> OnGetCupRatings;
	public event Action<List<Squad>> OnSquadRatingsWeek;
	public event Action<List<Squad>> OnSquadRatingsAllTime;
	public event Action<List<Squad>> OnSquadRatingsChampion;
	public event Action<List<Squad>> OnSquadRatingsTournament;
	public event Action<List<Squad>> OnSquadSearchOk;
	public event Action<ReadOnlyCollection<Contract>> OnGetMyMercs;
	public event Action<ReadOnlyCollection<Contract>> OnGetMercsContracts;
	public event Action<Tunings.TuningGroups, int, int> OnTuningBuyed;

	// The last type asked per rating command, for a response that does not echo it.
	private Dictionary<string, int> m_LastType = new Dictionary<string, int>();

	public static SocketServerLink GetServer()
	{
		return Instance;
	}

	public void ForceReloadApp()
	{
		Debug.Log("SocketServerLink: reloading the app");
		SceneManager.LoadScene("Menu");
	}

	public void GetRatings(int type) { SendTyped("GetRatings", type); }
	public void FriendsGetRatings(int type) { SendTyped("FriendsGetRatings", type); }
	public void SquadGetRatings(int type) { SendTyped("SquadGetRatings", type); }
	public void SquadSearch(string text, bool find) { Send("SquadSearch", "text", text, "find", find); }
	public void MercGetRating(int league) { Send("MercGetRating", "league", league); }
	public void MercGetMercs() { Send("MercGetMercs"); }
	public void MercGetContracts() { Send("MercGetContracts"); }
	public void CupGetRatings() { Send("CupGetRatings"); }
	public void MercStatus(bool join) { Send("MercStatus", "join", join); }
	public void MercHire(int userId, bool squadCup) { Send("MercHire", "user_id", userId, "squad_cup", squadCup); }
	public void MercProlongContract(int contractId) { Send("MercProlongContract", "contract_id", contractId); }
	public void GetPlayerProfile(int userId) { Send("GetPlayerProfile", "user_id", userId); }
	public void UnGoose() { Send("UnGoose"); }
	public void BuyTuning(Tunings.TuningGroups group, int itemType, int tuningType) { Send("BuyTuning", "group", (int)group, "item_type", itemType, "tuning_type", tuningType); }
	public void WarGetBids() { Send("WarGetBids"); }
	public void WarBidUp(int territoryId, int crystals) { Send("WarBidUp", "territory_id", territoryId, "crystals", crystals); }
	public void TournamentGetInfo() { Send("TournamentGetInfo"); }
	public void TournamentRegister(int matchTimeHHMM) { Send("TournamentRegister", "time", matchTimeHHMM); }
	public void CheckRewards() { Send("CheckRewards"); }
	public void CheckMoney() { Send("CheckMoney"); }
	public void SendIRWorkTime(int seconds) { Send("SendIRWorkTime", "seconds", seconds); }

	private void SendTyped(string cmd, int type)
	{
		m_LastType[cmd] = type;
		Send(cmd, "type", type);
	}

	// Sends one extension request; args are key/value pairs of int, long, bool or string.
	internal void Send(string cmd, params object[] args)
	{
		ISFSObject data = SFSObject.NewInstance();
		for (int i = 0; i < args.Length; i += 2)
		{
			string key = (string)args[i];
			object value = args[i + 1];
			if (value is int) data.PutInt(key, (int)value);
			else if (value is long) data.PutLong(key, (long)value);
			else if (value is bool) data.PutBool(key, (bool)value);
			else data.PutUtfString(key, (string)value);
		}
		if (!SocketServer.smartFox.IsConnected)
		{
			Debug.LogWarning("SocketServerLink: not connected, " + cmd + " not sent");
			return;
		}
		SocketServer.smartFox.Send(new ExtensionRequest(cmd, data));
	}

	// Turns one response or push into the event that answers it (called by SocketServer).
	internal void HandleResponse(string cmd, ISFSObject data)
	{
		int type = data.ContainsKey("type") ? data.GetInt("type") : (m_LastType.ContainsKey(cmd) ? m_LastType[cmd] : 0);
		ISFSArray list = data.ContainsKey("list") ? data.GetSFSArray("list") : SFSArray.NewInstance();
		switch (cmd)
		{
			case "GetRatings":
				Action<ISFSArray> rating = type == 2 ? OnGetWeekRatings : type == 3 ? OnGetAllTimeRatings : type == 4 ? OnGetLeagueRatings
					: type == 5 ? OnGetRegionRatings : type == 6 ? OnGetChampionRatings : null;
				rating?.Invoke(list);
				break;
			case "FriendsGetRatings":
				(type == 2 ? OnGetFriendsWeekRatings : type == 3 ? OnGetFriendsAllTimeRatings : null)?.Invoke(list);
				break;
			case "SquadGetRatings":
				Action<List<Squad>> squads = type == 2 ? OnSquadRatingsWeek : type == 3 ? OnSquadRatingsAllTime
					: type == 4 ? OnSquadRatingsChampion : type == 5 ? OnSquadRatingsTournament : null;
				squads?.Invoke(ParseList<Squad>(list));
				break;
			case "SquadSearch": OnSquadSearchOk?.Invoke(ParseList<Squad>(list)); break;
			case "MercGetRating": OnGetMercRatings?.Invoke(list); break;
			case "MercGetMercs":
				Contracts.Set(ParseList<Contract>(list));
				OnGetMyMercs?.Invoke(Contracts.GetContracts());
				break;
			case "MercGetContracts": OnGetMercsContracts?.Invoke(ParseList<Contract>(list).AsReadOnly()); break;
			case "CupGetRatings": OnGetCupRatings?.Invoke(ParseList<CupRating>(list)); break;
			case "MercStatus":
				Fill(null, typeof(ServerData), data);
				OnMercStatusOk?.Invoke();
				break;
			case "GetPlayerProfile":
				Fill(null, typeof(PlayerProfile), data);
				OnPlayerProfileReceived?.Invoke();
				break;
			case "BuyTuning": OnTuningBuyed?.Invoke((Tunings.TuningGroups)data.GetInt("group"), data.GetInt("item_type"), data.GetInt("tuning_type")); break;
			case "WarGetBids":
				ApplyTerritories(data);
				OnBidsUpdate?.Invoke();
				break;
			case "WarBidUp":
				ApplyTerritories(data);
				(data.GetBool("success") ? OnBidOk : OnBidError)?.Invoke();
				break;
			case "OnBidOutbid":
				ApplyTerritories(data);
				OnBidOutbid?.Invoke();
				break;
			case "TournamentGetInfo":
			case "TournamentRegister":
				ApplyServerTime(data);
				Fill(null, typeof(Tournament), data);
				OnTournamentInfoOk?.Invoke();
				break;
			case "CheckMoney":
				if (data.ContainsKey("dollars")) Money.Dollars = data.GetInt("dollars");
				if (data.ContainsKey("crystals")) Money.Cry = data.GetInt("crystals");
				break;
			case "OnRatingReward": Reward(OnRatingReward, data); break;
			case "OnSquadReward": Reward(OnSquadReward, data); break;
			case "OnTournamentReward": Reward(OnTournamentReward, data); break;
			case "OnTerritoriesReward": Reward(OnTerritoriesReward, data); break;
			case "OnWarBidReturned": Reward(OnWarBidReturned, data); break;
			case "OnMercReward": Reward(OnMercReward, data); break;
			case "OnMercEmployerRefund": Reward(OnMercEmployerRefund, data); break;
			case "OnSpecialReward": OnSpecialReward?.Invoke((Money.MoneyTypes)data.GetInt("money_type"), data.GetLong("value")); break;
			case "OnGiftRewardDollars": OnGiftRewardDollars?.Invoke((int)Money.MoneyTypes.Dollars, data.GetInt("value"), data.GetUtfString("name")); break;
			case "OnGiftRewardCrystals": OnGiftRewardCrystals?.Invoke((int)Money.MoneyTypes.Crystals, data.GetInt("value"), data.GetUtfString("name")); break;
			case "OnServerRestart": OnServerRestart?.Invoke(data.GetInt("minutes"), data.GetInt("type")); break;
			case "OnDailyReward": OnDailyReward?.Invoke(data.GetInt("event_type"), data.GetInt("day")); break;
			case "OnChangeLeague":
				SAUser.league = data.GetInt("league");
				OnChangeLeague?.Invoke(data.GetInt("league"));
				break;
			case "OnSquadChangeLeague": OnSquadChangeLeague?.Invoke(data.GetInt("league")); break;
			case "OnMercHireError": OnMercHireError?.Invoke(data.GetInt("code")); break;
			case "OnMercHireOk":
				Contract contract = data.IsNull("contract") ? null : Parse<Contract>(data.GetSFSObject("contract"));
				if (contract != null)
				{
					List<Contract> all = new List<Contract>(Contracts.GetContracts());
					all.Add(contract);
					Contracts.Set(all);
				}
				OnMercHireOk?.Invoke(contract);
				break;
			case "OnMercContractInfo":
				Fill(null, typeof(ServerData), data);
				OnMercContractInfo?.Invoke();
				break;
			case "OnVIPPromotion":
				if (data.ContainsKey("vip_status"))
				{
					SAUser.vip_status = data.GetInt("vip_status");
				}
				OnVIPPromotion?.Invoke();
				break;
			case "OnCommanderPromotion": OnCommanderPromotion?.Invoke(); break;
			case "OnMercEmployerReward": OnMercEmployerReward?.Invoke(); break;
			default:
				Debug.LogWarning("SocketServerLink: unknown command " + cmd);
				break;
		}
	}

	private static void Reward(SocketServer.OnLevelUpDgt handler, ISFSObject data)
	{
		handler?.Invoke((Money.MoneyTypes)data.GetInt("money_type"), data.GetInt("value"));
	}

	private static void ApplyServerTime(ISFSObject data)
	{
		if (data.ContainsKey("server_time"))
		{
			War.server_time_delta = Util.GetUTCUnixTimeMSecs() - data.GetLong("server_time");
		}
	}

	// Territories come as objects with their "id" (the War.territories key) and the fields to update.
	private static void ApplyTerritories(ISFSObject data)
	{
		ApplyServerTime(data);
		if (!data.ContainsKey("list"))
		{
			return;
		}
		ISFSArray list = data.GetSFSArray("list");
		for (int i = 0; i < list.Size(); i++)
		{
			ISFSObject item = list.GetSFSObject(i);
			WarTerritory territory;
			if (!War.territories.TryGetValue(item.GetInt("id"), out territory))
			{
				territory = new WarTerritory();
				War.territories[item.GetInt("id")] = territory;
			}
			Fill(territory, typeof(WarTerritory), item);
		}
	}

	private static T Parse<T>(ISFSObject data) where T : new()
	{
		T item = new T();
		Fill(item, typeof(T), data);
		return item;
	}

	private static List<T> ParseList<T>(ISFSArray list) where T : new()
	{
		List<T> items = new List<T>();
		for (int i = 0; i < list.Size(); i++)
		{
			items.Add(Parse<T>(list.GetSFSObject(i)));
		}
		return items;
	}

	// Copies each key that names a public field or settable property of the type (its static
	// members when target is null); members without a key keep their value.
	private static void Fill(object target, Type type, ISFSObject data)
	{
		BindingFlags flags = BindingFlags.Public | (target == null ? BindingFlags.Static : BindingFlags.Instance);
		foreach (FieldInfo field in type.GetFields(flags))
		{
			if (!field.IsInitOnly && !field.IsLiteral && data.ContainsKey(field.Name))
			{
				field.SetValue(target, ToType(data.GetData(field.Name).Data, field.FieldType));
			}
		}
		foreach (PropertyInfo property in type.GetProperties(flags))
		{
			if (property.GetSetMethod() != null && data.ContainsKey(property.Name))
			{
				property.SetValue(target, ToType(data.GetData(property.Name).Data, property.PropertyType));
			}
		}
	}

	private static object ToType(object value, Type type)
	{
		if (value == null)
		{
			return type.IsValueType ? Activator.CreateInstance(type) : null;
		}
		if (type.IsInstanceOfType(value))
		{
			return value;
		}
		if (type.IsEnum)
		{
			return Enum.ToObject(type, value);
		}
		if (value is ISFSObject)
		{
			object item = Activator.CreateInstance(type);
			Fill(item, type, (ISFSObject)value);
			return item;
		}
		if ((value is ISFSArray || value is int[]) && type.IsGenericType)
		{
			// A List<T> (or a field typed as one of its interfaces) from an SFS array or int array.
			Type itemType = type.GetGenericArguments()[0];
			IList items = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(itemType));
			ISFSArray array = value as ISFSArray;
			int count = array != null ? array.Size() : ((int[])value).Length;
			for (int i = 0; i < count; i++)
			{
				items.Add(ToType(array != null ? array.GetElementAt(i) : ((int[])value)[i], itemType));
			}
			return items;
		}
		return Convert.ChangeType(value, type);
	}
}

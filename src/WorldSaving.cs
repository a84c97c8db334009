/*
 * Saves and restores the world-level game state. CreateWorldData snapshots the live managers into
 * a serializable WorldData, whose constructor reads everything from General. LoadWorldData runs
 * the reverse: it builds a new world and then pushes saved values back in a set order, with token
 * markets, areas, circles, cleared quests, quest givers, the shop, AI start and the UI switch.
 * LoadTokenList and LoadTokenMap rebuild token containers from data, dropping tokens whose type
 * index does not resolve. Init must run first to cache the sibling components.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;
using System;

public class WorldSaving : MonoBehaviour 
{
	General general;
	string progressFileNameWithPath;
	LocalizationManager localizationManager;

	ManageUI manageUI;
	ManageContent manageContent;
	WorldManager worldManager;
	QuestManager questManager;

	FreeTokensManager freeTokensManager;
	
	/// <summary>
	/// All references come from components on this same object, so they must be attached beside it.
	/// </summary>
	public void Init ()
	{
		general = GetComponent<General> ();
		manageUI = GetComponent<ManageUI> ();
		localizationManager = GetComponent<LocalizationManager> ();
		manageContent = GetComponent<ManageContent> ();
		worldManager = GetComponent<WorldManager> ();
		questManager = GetComponent<QuestManager> ();
		freeTokensManager = GetComponent<FreeTokensManager> ();
	}

	/// <summary>
	/// The name is the local player's race name, or the localized autosave label when there is no
	/// local player, then the world turn and the current time in brackets.
	/// </summary>
	public void SaveCurrent ()
	{
		string fileName = localizationManager.dictionary ["menus_autosave"];
		if (general.locallyControlledPlayer != null) {
			fileName = general.locallyControlledPlayer.race.name;
		}
		fileName += " " + general.worldTurnsManager.worldTurn.ToString ();
		string saveDateTimeStr = DateTime.Now.ToString () ?? "";
		// Colons are replaced because ':' is not allowed in file names on some platforms.
		saveDateTimeStr = saveDateTimeStr.Replace (":", "-");
		fileName += " (" + saveDateTimeStr + ")";

		Debug.Log ("--- save current");
		general.saving.Save(fileName, 1, 1, "");
	}

	/// <summary>
	/// Runs only in the editor and prints the whole snapshot as indented JSON.
	/// </summary>
	void LogWorlData(WorldData worldData)
	{
		if (Application.isEditor)
		{
			try
			{
				Debug.Log (JsonUtility.ToJson (worldData, true));
			}
			catch (IOException)
			{
				Debug.LogError ("logWorldData");
			}
		}
	}

	/// <summary>
	/// A null tokenListData returns fallback unchanged. Each loaded token keeps its index from the
	/// data, so a token that fails to load leaves that slot unset rather than shifting later tokens
	/// down.
	/// </summary>
	public TokenList LoadTokenList (TokenListData tokenListData, TokenList fallback, Player p = null)
	{
		if (tokenListData == null) {
			return fallback;
		}

		TokenList list = new TokenList(tokenListData.techName, tokenListData.maxCount, general, (TokenCategory)tokenListData.expectedTokenCategory, p);
		for (int i = 0; i < tokenListData.tokenDatas.Length; i++) {
			Token token = LoadToken(tokenListData.tokenDatas [i]);
			if (token != null) {
				list.SetTokenAtIndex (i, token, 0);
			}
		}
		return list;
	}

	/// <summary>
	/// Returns null for null data, and for a tokenTypeId outside 0 to tokenTypes.Count - 1, which
	/// also logs an error. Valid data creates a token of that type with the saved level and id.
	/// </summary>
	Token LoadToken(TokenData td)
	{
		if (td != null) {
			if (td.tokenTypeId >= 0 && td.tokenTypeId < manageContent.tokenTypes.Count) {

				TokenType tt = manageContent.tokenTypes [td.tokenTypeId];
				Token t = general.manageTokens.CreateToken (tt, td.level, td.id);
				return t;
			} else {
				Debug.LogError ("Load players: token type out of range: " + td.tokenTypeId);
			}
		}
		return null;
	}
	
	/// <summary>
	/// Null data yields an empty map that keeps oldMap's techName. Tokens that fail to load are
	/// left out, so a restored list can be shorter than the saved one.
	/// </summary>
	public TokenMap LoadTokenMap (TokenMapData d, TokenMap oldMap)
	{
		if (d == null) {
			return new TokenMap (oldMap.techName);
		}
		TokenMap map = new TokenMap (d.techName);
		// Each entry's id is an index into manageContent.thingTypes, and its tokens are stored
		// under that thing type.
		foreach (TokenToTokenlistData tld in d.thingTypeTokens) 
		{
			ThingType associatedThing = manageContent.thingTypes [tld.id];
			List<Token> newTokenList = new List<Token> ();
			foreach (TokenData td in tld.tokenDatas) 
			{
				Token token = LoadToken (td);
				if (token != null) {
					newTokenList.Add (token);
				}
			}
				map.thingTypeTokens.Add (associatedThing, newTokenList);
		}

		// Same as above, with the id indexing manageContent.abilities.
		foreach (TokenToTokenlistData tld in d.abilityTokens) 
		{
			Ability associatedAbility = manageContent.abilities [tld.id];
			List<Token> newTokenList = new List<Token> ();
			foreach (TokenData td in tld.tokenDatas) 
			{
				Token token = LoadToken (td);
				if (token != null) {
					newTokenList.Add (token);
				}
			}

				map.abilityTokens.Add (associatedAbility, newTokenList);
		}

		return map;
	}

	public WorldData CreateWorldData ()
	{
		// The "current" name is fixed; the constructor reads all other state from General.
		return new WorldData ("current", general)
		{
			worldTurn = general.worldTurnsManager.worldTurn
		};
	}
	
	/// <summary>
	/// Runs after CreateNewWorld has rebuilt a fresh world, then overwrites its counters and
	/// objects with saved values. Areas and circles are matched by id and permaID against the new
	/// world, so ids must stay stable between saving and loading.
	/// </summary>
	public void LoadWorldData(WorldData d)
	{
		// An out-of-range id, including the -1 written when no hunt was selected, leaves the
		// current monster hunt as it is.
		if (d.selectedMonsterHuntID >= 0 && d.selectedMonsterHuntID < manageContent.monsterHuntTypes.Count) {
			general.SetMonsterHuntTo (manageContent.monsterHuntTypes [d.selectedMonsterHuntID]);
		}
		general.managePowers.RecreateOneOfEachToken ();
		general.defineBattleTypes.NewGame ();

		general.worldManager.CreateNewWorld();
		general.worldTurnsManager.worldTurn = d.worldTurn;
		general.tokenAssigningUI.worldTokensButtonHasBeenShown = d.worldTokensButtonHasBeenShown;
		general.worldManager.battlesStarted = d.battlesStarted;
		general.worldManager.battlesWon = d.battlesWon;
		general.worldManager.circleStrengthFloor = d.circleStrengthFloor;
		general.rewardsManager.recruitTokenFrequencyCounter = d.battlesWonAfterLastRecruitReward;

		general.manageMatch.lastAssignedThingPermaId = d.lastAssignedThingPermaId;

		general.freeTokensManager.stars = d.stars;
		general.freeTokensManager.timesCompleted = d.timesCompleted;
		// Takes the larger value, so a flag already set this session is kept: saved 0 with current
		// 1 stays 1.
		general.tokenAssigningUI.hasEquippedAnyTokens = Mathf.Max (d.hasEquippedAnyTokens, general.tokenAssigningUI.hasEquippedAnyTokens);
		// A negative id means none was saved and the current selection is kept; otherwise the id
		// must index an existing thing type whose isBaseThingType is above 0.
		if (d.selectedStartRecruitBaseThingTypeID >= 0) 
		{
			if (d.selectedStartRecruitBaseThingTypeID < manageContent.thingTypes.Count) 
			{
				ThingType baseThingType = manageContent.thingTypes [d.selectedStartRecruitBaseThingTypeID];
				if (baseThingType != null)
				{
					if (baseThingType.isBaseThingType > 0) 
					{
						general.selectedStartRecruitBaseThingType = baseThingType;
					}
					else
					{
						Debug.LogError ("d.selectedStartRecruitBaseThingTypeID (" + d.selectedStartRecruitBaseThingTypeID + ") not base thingtype!");
					}
				}
				else
				{
					Debug.LogError ("d.selectedStartRecruitBaseThingTypeID (" + d.selectedStartRecruitBaseThingTypeID + "): thingtype null!");
				}
			} 
			else
			{
				Debug.LogError ("d.selectedStartRecruitBaseThingTypeID (" + d.selectedStartRecruitBaseThingTypeID + "): out of range. Count=" + manageContent.thingTypes.Count);
			}
		}

		// Existing markets are dropped and each saved one is recreated with placeholder arguments
		// that LoadData then overwrites.
		general.manageTokenMarket.tokenMarkets.Clear ();
		for (int i = 0; i < d.tokenMarketDatas.Length; i++) {
			general.manageTokenMarket.CreateNewTokenMarket ("placeholder", 0, 0).LoadData (d.tokenMarketDatas [i]);
		}
		// load areas before circles
		foreach (AreaData ad in d.areaDatas)
		{
			Area area = d.GetArea (ad, general);
			if (area != null) {
				area.Load (ad);
			} else {
				Debug.LogError ("LoadProgressFromFile: can't find area for areaData id: " + ad.id);
			}
		}
		foreach (WorldCircleData wcd in d.worldCircleDatas)
		{
			WorldCircle worldCircle = d.GetWorldCircle (wcd, worldManager);
			if (worldCircle != null) {
				worldCircle.worldCircleLoading.Load (wcd, general);
			} else {
				Debug.LogError ("LoadProgressFromFile: can't find worldcircle for worldCircleData: " + wcd.permaID);
			}
		}
		// Quest givers, quests and objectives are wiped from the new world before the saved quest
		// giver data loads, so only saved quest state remains.
		foreach (WorldCircle wc in worldManager.worldCircles)
		{
			wc.SetQuestGiver (null);
		}
		questManager.allQuests.Clear ();
		foreach (WorldCircle wc in worldManager.worldCircles)
		{
			wc.questObjectives.Clear ();
		}



		// load qgDatas before worldthing datas
		for (int i = 0; i < d.questGiverDatas.Length; i++) {
			QuestGiverData qgd = d.questGiverDatas [i];
			if (i >= questManager.questGivers.Count) {
				Debug.LogError ("QuestGiverDatas counte exceeds questgivers count. Creating +1");
				questManager.CreateQuestGiver (manageContent.questGiverTypes[0], general.worldManager.worldCircles, 1, null);
			}
			questManager.questGivers [i].LoadData (d.questGiverDatas [i]);
		}


		general.allTokensShop.Load (d.allTokensShopData);


		// These run after all state is restored because they start from the loaded player and
		// world data.
		general.locallyControlledPlayer.GetRecruitTokenThingTypes ();
		general.manageWorldAI.StartAIs ();

		manageUI.FromBattleToWorld ();

		// The tutorial counter starts from the loaded turn rather than from a saved value.
		general.tutorialManager.lastTurnWhenBoughtTokenOrOpenedSmith = general.worldTurnsManager.worldTurn;
		// When the save has no tip array the current shown-tips list is kept; otherwise it is
		// replaced.
		if (d.worldTipIDsThatHaveBeenShown != null) {
			general.tutorialManager.worldTipIDsThatHaveBeenShown.Clear ();
			for (int i = 0; i < d.worldTipIDsThatHaveBeenShown.Length; i++) {
				general.tutorialManager.worldTipIDsThatHaveBeenShown.Add ((WorldFullScreenTipID)d.worldTipIDsThatHaveBeenShown [i]);
			}
		}
		freeTokensManager.LoadTokenPoolDatas (d.freeTokensManagerTokenPools);
		if (Application.isEditor) {
			Debug.Log ("Loaded localplayer.worldstats: \n" + general.locallyControlledPlayer.worldStats.GetStatsString (general));
		}
	}
}

[System.Serializable]
public class WorldData
{
	/// <summary>
	/// The name passed to the constructor; CreateWorldData uses "current".
	/// </summary>
	public string technicalName;
	
	public int worldTurn;
	public int battlesStarted;
	public int battlesWon;
	/// <summary>
	/// Stored as long to match WorldManager.circleStrengthFloor.
	/// </summary>
	public long circleStrengthFloor;

	public int worldTokensButtonHasBeenShown;
	public int battlesWonAfterLastRecruitReward;
	/// <summary>
	/// -1 when no start recruit type was chosen; LoadWorldData skips negative ids.
	/// </summary>
	public int selectedStartRecruitBaseThingTypeID;
	
	public int stars;
	public int timesCompleted;
	public int hasEquippedAnyTokens;

	public AllTokensShopData allTokensShopData;

	public AreaData[] areaDatas;
	public WorldCircleData[] worldCircleDatas;
	public TokenMarketData[] tokenMarketDatas;
	public QuestGiverData[] questGiverDatas;
	
	/// <summary>
	/// -1 when no monster hunt is selected, which LoadWorldData treats as out of range.
	/// </summary>
	public int selectedMonsterHuntID;
	public int lastAssignedThingPermaId;

	/// <summary>
	/// Enum values stored as ints; load casts them back to WorldFullScreenTipID.
	/// </summary>
	public int[] worldTipIDsThatHaveBeenShown;


	public TokenPoolData[] freeTokensManagerTokenPools;
	
	/// <summary>
	/// Arrays are sized to the live collections, so a null area or circle leaves a null entry at
	/// its index.
	/// </summary>
	public WorldData (string technicalName, General general)
	{
		this.technicalName = technicalName;
		WorldManager worldManager = general.worldManager;
		FreeTokensManager freeTokensManager = general.freeTokensManager;
		
		worldTurn = general.worldTurnsManager.worldTurn;
		battlesStarted = general.worldManager.battlesStarted;
		battlesWon = general.worldManager.battlesWon;
		circleStrengthFloor = general.worldManager.circleStrengthFloor;

		worldTokensButtonHasBeenShown = general.tokenAssigningUI.worldTokensButtonHasBeenShown;
		battlesWonAfterLastRecruitReward = general.rewardsManager.recruitTokenFrequencyCounter;

		lastAssignedThingPermaId = general.manageMatch.lastAssignedThingPermaId;

		stars = general.freeTokensManager.stars;

		timesCompleted = general.freeTokensManager.timesCompleted;
		hasEquippedAnyTokens = general.tokenAssigningUI.hasEquippedAnyTokens;

		selectedStartRecruitBaseThingTypeID = -1;
		if (general.selectedStartRecruitBaseThingType != null) {
			selectedStartRecruitBaseThingTypeID = general.selectedStartRecruitBaseThingType.id;
		}

		areaDatas = new AreaData[general.areaGenerator.areas.Count];
		for (int i = 0; i < general.areaGenerator.areas.Count; i++) 
		{
			Area a = general.areaGenerator.areas [i];
			if (a != null) {
				areaDatas [i] = new AreaData (a);
			}
		}

		worldCircleDatas = new WorldCircleData [worldManager.worldCircles.Count];
		for (int i = 0; i < worldManager.worldCircles.Count; i++)
		{
			WorldCircle wc = worldManager.worldCircles [i];
			if (wc != null) {
				worldCircleDatas [i] = new WorldCircleData (wc);
			}
		}


		tokenMarketDatas = new TokenMarketData [general.manageTokenMarket.tokenMarkets.Count];
		for (int i = 0; i < general.manageTokenMarket.tokenMarkets.Count; i++)
		{
			tokenMarketDatas [i] = new TokenMarketData (general.manageTokenMarket.tokenMarkets [i]);
		}

		questGiverDatas = new QuestGiverData [general.questManager.questGivers.Count];
		for (int i = 0; i < general.questManager.questGivers.Count; i++)
		{
			questGiverDatas [i] = new QuestGiverData (general.questManager.questGivers [i]);
		}

		allTokensShopData = new AllTokensShopData (general.allTokensShop);

		selectedMonsterHuntID = -1;
		if (general.selectedMonsterHuntType != null) {
			selectedMonsterHuntID = general.selectedMonsterHuntType.id;
		}

		worldTipIDsThatHaveBeenShown = new int[general.tutorialManager.worldTipIDsThatHaveBeenShown.Count];
		for (int i = 0; i < general.tutorialManager.worldTipIDsThatHaveBeenShown.Count; i++) {
			worldTipIDsThatHaveBeenShown[i] = (int)general.tutorialManager.worldTipIDsThatHaveBeenShown [i];
		}


		freeTokensManagerTokenPools = new TokenPoolData[freeTokensManager.tokenPools.Count];
		for (int i = 0; i < freeTokensManager.tokenPools.Count; i++)
		{
			freeTokensManagerTokenPools [i] = new TokenPoolData (freeTokensManager.tokenPools[i]);
		}
	}

	/// <summary>
	/// Linear search by permaID; returns null when no circle matches.
	/// </summary>
	public WorldCircle GetWorldCircle (WorldCircleData wcd, WorldManager worldManager)
	{
		foreach (WorldCircle wc in worldManager.worldCircles)
		{
			if (wc.permaID == wcd.permaID) {
				return wc;
			}
		}
		return null;
	}

	/// <summary>
	/// Linear search by id over the generated areas; returns null when none match.
	/// </summary>
	public Area GetArea(AreaData ad, General general)
	{
		foreach (Area a in general.areaGenerator.areas)
		{
			if (a.id == ad.id) {
				return a;
			}
		}
		return null;
	}
}

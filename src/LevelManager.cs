/*
 * Reads galaxies, levels and suits from the Content text asset once. It then lays saved progress
 * over them and keeps per-player records for galaxies, levels, suits and badges. Every change
 * calls Save, including crystal credits, unlocks, level or suit choice and completed runs. Save
 * rebuilds a PlayerSaveData from those records and passes it to SaveManager. Scene changes go
 * through LoadScene, which raises Loading and sets IsLoading until Update sees the async load
 * finish.
 */
using System;
using System.Collections.Generic;
using LitJson;
using UnityEngine;

/// <summary>
/// The game's content (galaxies, levels and suits from Resources/Content) and the player's progress
/// through it. One instance is kept across scene loads.
/// </summary>
public class LevelManager : Singleton<LevelManager>
{
	public const string SaveKey = "Progress";
	public const string MenuScene = "StartMenu";

	public event EventHandler Loading;
	public event EventHandler LevelStart;
	public event EventHandler LevelComplete;
	public event EventHandler Unlock;

	public List<Galaxy> Galaxies = new List<Galaxy>();
	public List<PlayerLevel> Levels = new List<PlayerLevel>();
	public List<PlayerSuit> Suits = new List<PlayerSuit>();
	public List<PlayerBadge> PlayerBadges = new List<PlayerBadge>();
	public Account Account = new Account();
	public PlayerLevel CurrentLevel;
	public PlayerSuit CurrentSuit;
	public bool IsLoading { get; set; }

	/// <summary>
	/// This is the same list object as the save data's Galaxies, shared by reference in both
	/// LoadProgress and Save.
	/// </summary>
	private List<string> unlockedGalaxies = new List<string>();
	/// <summary>
	/// The running scene load. It is null when no load is in progress, which makes LoadingProgress
	/// read 0.
	/// </summary>
	private AsyncOperation loading;

	public Suit Suit
	{
		get { return CurrentSuit.Suit; }
	}

	public float LoadingProgress
	{
		get { return loading != null ? loading.progress : 0f; }
	}

	void Awake()
	{
		// A manager kept from an earlier scene stays the only one.
		if (Instance != this)
		{
			Destroy(gameObject);
			return;
		}
		DontDestroyOnLoad(gameObject);
		// Content must load before progress, because LoadProgress matches saved ids against the
		// records that content creates.
		LoadContent();
		LoadProgress();
	}

	void Update()
	{
		// Polled each frame, and IsLoading stays true until the async operation reports done.
		if (loading != null && loading.isDone)
		{
			loading = null;
			IsLoading = false;
		}
	}

	private void LoadContent()
	{
		JsonData content = JsonMapper.ToObject(((TextAsset)Resources.Load("Content")).text);
		Galaxies = JsonMapper.ToObject<List<Galaxy>>(content["Galaxies"].ToJson());
		foreach (Level level in JsonMapper.ToObject<List<Level>>(content["Levels"].ToJson()))
		{
			Levels.Add(new PlayerLevel { Level = level });
		}
		foreach (JsonData data in content["Suits"])
		{
			// Each suit becomes a child GameObject of the manager, so it survives scene loads
			// along with it.
			Suit suit = new GameObject((string)data["Name"]).AddComponent<Suit>();
			suit.transform.parent = transform;
			suit.Id = (string)data["Id"];
			suit.Name = (string)data["Name"];
			suit.Details = (string)data["Details"];
			suit.Type = (SuitType)(int)data["Type"];
			suit.DefaultLocked = (bool)data["DefaultLocked"];
			suit.Badge = new Badge { Id = (string)data["Badge"]["Id"], Name = (string)data["Badge"]["Name"], Type = suit.Type };
			Suits.Add(new PlayerSuit { Suit = suit });
			// One badge is added per suit in the same loop, so PlayerBadges lines up one to one
			// with Suits.
			PlayerBadges.Add(new PlayerBadge { Badge = suit.Badge });
		}
	}

	/// <summary>
	/// Applies the saved progress over the content's defaults: galaxies without a cost and suits not
	/// locked by default start unlocked.
	/// </summary>
	private void LoadProgress()
	{
		PlayerSaveData data = new PlayerSaveData();
		Singleton<SaveManager>.Instance.Load(SaveKey, data);
		Account.Crystals = data.Crystals;
		unlockedGalaxies = data.Galaxies;
		foreach (Galaxy galaxy in Galaxies)
		{
			// Example: a galaxy with CrystalCost 0 is unlocked even if the save never listed it,
			// while one costing 50 stays locked until bought.
			if (galaxy.CrystalCost <= 0 && !unlockedGalaxies.Contains(galaxy.Id))
			{
				unlockedGalaxies.Add(galaxy.Id);
			}
		}
		foreach (PlayerLevel playerLevel in Levels)
		{
			string id = playerLevel.Level.Id;
			// The records are cleared first because DeleteSaved runs this again on records that
			// already hold runs from this session.
			playerLevel.Scores.Clear();
			playerLevel.BestScore = null;
			playerLevel.BestTMinus = null;
			playerLevel.Crystals = data.LevelCrystals.ContainsKey(id) ? data.LevelCrystals[id] : 0;
			if (data.BestScores.ContainsKey(id))
			{
				// Each saved best goes back through AddScore, so it enters Scores and can raise
				// Crystals above the saved LevelCrystals value.
				playerLevel.AddScore(data.BestScores[id]);
			}
			if (data.BestTMinus.ContainsKey(id))
			{
				playerLevel.AddScore(data.BestTMinus[id]);
			}
		}
		foreach (PlayerSuit playerSuit in Suits)
		{
			// Example: a suit with DefaultLocked false is unlocked even with an empty save, while
			// a locked suit needs its id in the saved Suits.
			playerSuit.Unlocked = !playerSuit.Suit.DefaultLocked || data.Suits.Contains(playerSuit.Suit.Id);
		}
		foreach (PlayerBadge playerBadge in PlayerBadges)
		{
			playerBadge.Unlocked = data.Badges.Contains(playerBadge.Badge.Id);
			playerBadge.Redeemed = data.RedeemedBadges.Contains(playerBadge.Badge.Id);
		}
		// An unknown or missing saved level falls back to the first level in content order.
		CurrentLevel = GetPlayerLevel(data.CurrentLevel) ?? Levels[0];
		CurrentSuit = GetPlayerSuit(data.Suit);
		if (CurrentSuit == null || !CurrentSuit.Unlocked)
		{
			// Falls back to the first unlocked suit in content order, and is null if no suit is
			// unlocked.
			CurrentSuit = Suits.Find(s => s.Unlocked);
		}
	}

	public void Save()
	{
		PlayerSaveData data = new PlayerSaveData();
		data.Crystals = Account.Crystals;
		data.CurrentLevel = CurrentLevel.Level.Id;
		// Save needs a worn suit, because CurrentSuit must not be null here.
		data.Suit = CurrentSuit.Suit.Id;
		data.Galaxies = unlockedGalaxies;
		foreach (PlayerLevel playerLevel in Levels)
		{
			string id = playerLevel.Level.Id;
			data.LevelCrystals[id] = playerLevel.Crystals;
			// LevelCrystals is written for every level, 0 included, but best entries are written
			// only for levels with a recorded run.
			if (playerLevel.BestScore != null)
			{
				data.BestScores[id] = playerLevel.BestScore;
				data.BestTMinus[id] = playerLevel.BestTMinus;
			}
		}
		foreach (PlayerSuit playerSuit in Suits)
		{
			if (playerSuit.Unlocked)
			{
				data.Suits.Add(playerSuit.Suit.Id);
			}
		}
		foreach (PlayerBadge playerBadge in PlayerBadges)
		{
			if (playerBadge.Unlocked)
			{
				data.Badges.Add(playerBadge.Badge.Id);
			}
			if (playerBadge.Redeemed)
			{
				data.RedeemedBadges.Add(playerBadge.Badge.Id);
			}
		}
		Singleton<SaveManager>.Instance.Save(SaveKey, data);
	}

	public PlayerLevel GetPlayerLevel(string levelId)
	{
		return Levels.Find(l => l.Level.Id == levelId);
	}

	public PlayerSuit GetPlayerSuit(string suitId)
	{
		return Suits.Find(s => s.Suit.Id == suitId);
	}

	public PlayerBadge GetPlayerBadge(string badgeId)
	{
		return PlayerBadges.Find(b => b.Badge.Id == badgeId);
	}

	public Galaxy GetGalaxy(string galaxyId)
	{
		return Galaxies.Find(g => g.Id == galaxyId);
	}

	public int GetLevelIndex(Level level)
	{
		// Matches by id, so any Level with a loaded id finds its slot. Returns -1 when no level
		// matches.
		return Levels.FindIndex(l => l.Level.Id == level.Id);
	}

	/// <summary>
	/// The level after the current one in content order, or null after the last level.
	/// </summary>
	public PlayerLevel GetNextLevel()
	{
		// If CurrentLevel is not in Levels, IndexOf gives -1 and this returns the first level.
		int index = Levels.IndexOf(CurrentLevel) + 1;
		return index < Levels.Count ? Levels[index] : null;
	}

	public bool IsLastLevel()
	{
		return GetNextLevel() == null;
	}

	public bool IsGalaxyUnlocked(string galaxyId)
	{
		return unlockedGalaxies.Contains(galaxyId);
	}

	/// <summary>
	/// Pays the galaxy's crystal cost from the account and unlocks it with its suit and the suit's
	/// badge; false when the account has too few crystals.
	/// </summary>
	public bool UnlockGalaxy(string galaxyId)
	{
		Galaxy galaxy = GetGalaxy(galaxyId);
		// A galaxy that is already unlocked returns true without any payment.
		if (IsGalaxyUnlocked(galaxyId))
		{
			return true;
		}
		if (galaxy == null || Account.Crystals < galaxy.CrystalCost)
		{
			return false;
		}
		// Example: 120 crystals and a cost of 50 leave 70. With 40 crystals the check above
		// returns false and nothing changes.
		Account.Crystals -= galaxy.CrystalCost;
		UnlockGalaxy(galaxy);
		Save();
		DispatchUnlock();
		return true;
	}

	private void UnlockGalaxy(Galaxy galaxy)
	{
		if (!unlockedGalaxies.Contains(galaxy.Id))
		{
			unlockedGalaxies.Add(galaxy.Id);
		}
		PlayerSuit playerSuit = GetPlayerSuit(galaxy.SuitId);
		if (playerSuit != null)
		{
			playerSuit.Unlocked = true;
			// The badge lookup relies on LoadContent adding each suit's badge to PlayerBadges.
			GetPlayerBadge(playerSuit.Suit.Badge.Id).Unlocked = true;
		}
	}

	public void UnlockEverything()
	{
		foreach (Galaxy galaxy in Galaxies)
		{
			UnlockGalaxy(galaxy);
		}
		// This also unlocks suits that have no galaxy, but not their badges, because only
		// UnlockGalaxy sets badges.
		foreach (PlayerSuit playerSuit in Suits)
		{
			playerSuit.Unlocked = true;
		}
		Save();
		DispatchUnlock();
	}

	public void CreditCrystals(int crystals)
	{
		Account.Crystals += crystals;
		Save();
	}

	public void DeleteSaved()
	{
		Singleton<SaveManager>.Instance.Delete(SaveKey);
		// Progress is read again after the delete, so the records in memory match what SaveManager
		// now holds.
		LoadProgress();
	}

	public void RedeemedBadge(PlayerBadge playerBadge)
	{
		playerBadge.Redeemed = true;
		Save();
	}

	public void WearSuit(string suitId)
	{
		PlayerSuit playerSuit = GetPlayerSuit(suitId);
		// An unknown or still-locked suit is ignored and nothing is saved.
		if (playerSuit != null && playerSuit.Unlocked)
		{
			CurrentSuit = playerSuit;
			Save();
		}
	}

	public void SelectLevel(string levelId)
	{
		PlayerLevel playerLevel = GetPlayerLevel(levelId);
		if (playerLevel != null)
		{
			CurrentLevel = playerLevel;
			Save();
		}
	}

	/// <summary>
	/// Starts loading the level's scene and asks for an interstitial to show after it.
	/// </summary>
	public void LoadLevel(string levelId)
	{
		SelectLevel(levelId);
		// This uses CurrentLevel, so for an unknown id it fetches the ad for, and reloads, the
		// previously selected level.
		Singleton<AdvertisingManager>.Instance.FetchInterstitial(CurrentLevel.Level);
		LoadScene(CurrentLevel.Level.Scene);
	}

	public void LoadNextLevel()
	{
		// Requires a next level to exist, because GetNextLevel returns null after the last level.
		LoadLevel(GetNextLevel().Level.Id);
	}

	public void RetryCurrentLevel()
	{
		LoadLevel(CurrentLevel.Level.Id);
	}

	public void LoadLevelMenu()
	{
		Singleton<PlaySession>.Instance.LevelMenu = true;
		LoadScene(MenuScene);
	}

	public void LoadMainMenu()
	{
		Singleton<PlaySession>.Instance.LevelMenu = false;
		LoadScene(MenuScene);
	}

	/// <summary>
	/// Leaves the level for the suit menu, which returns to the level when done.
	/// </summary>
	public void SuitMenu()
	{
		Singleton<PlaySession>.Instance.ReturnToGame = true;
		LoadMainMenu();
	}

	private void LoadScene(string scene)
	{
		if (Loading != null)
		{
			// Loading is raised before the async load starts.
			Loading(this, EventArgs.Empty);
		}
		IsLoading = true;
		loading = Application.LoadLevelAsync(scene);
	}

	public void StartLevel()
	{
		if (LevelStart != null)
		{
			LevelStart(this, EventArgs.Empty);
		}
	}

	/// <summary>
	/// Records the run. The account gains only the crystals above the level's best.
	/// </summary>
	public void CompleteLevel(LevelScore score)
	{
		// Example: with a level best of 2 crystals, a run with 3 adds 1 and a run with 1 adds 0.
		// This must run before AddScore, which raises CurrentLevel.Crystals.
		Account.Crystals += Math.Max(0, score.Crystals - CurrentLevel.Crystals);
		CurrentLevel.AddScore(score);
		// Progress is saved before LevelComplete is raised, so listeners see the stored state.
		Save();
		if (LevelComplete != null)
		{
			LevelComplete(this, new LevelScoreEventArgs(score));
		}
	}

	private void DispatchUnlock()
	{
		if (Unlock != null)
		{
			Unlock(this, EventArgs.Empty);
		}
	}
}

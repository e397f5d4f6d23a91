/*
 * Holds progress in the shape LevelManager saves it: id lists for unlocks and dictionaries keyed
 * by level id. It is mapped to and from JSON with LitJson.
 */
using System.Collections.Generic;
using LitJson;

/// <summary>
/// The player's progress as LevelManager saves it.
/// </summary>
public class PlayerSaveData : JsonSerializable
{
	public int Crystals;
	public string CurrentLevel;
	public string Suit;
	public List<string> Galaxies = new List<string>();
	public List<string> Suits = new List<string>();
	public List<string> Badges = new List<string>();
	public List<string> RedeemedBadges = new List<string>();
	public Dictionary<string, int> LevelCrystals = new Dictionary<string, int>();
	public Dictionary<string, LevelScore> BestScores = new Dictionary<string, LevelScore>();
	public Dictionary<string, LevelScore> BestTMinus = new Dictionary<string, LevelScore>();

	public string ToJson()
	{
		return JsonMapper.ToJson(this);
	}

	public void FromJson(string json)
	{
		// Parsing into a separate instance and copying each field lets the caller's existing
		// object be filled in place.
		PlayerSaveData saved = JsonMapper.ToObject<PlayerSaveData>(json);
		Crystals = saved.Crystals;
		CurrentLevel = saved.CurrentLevel;
		Suit = saved.Suit;
		Galaxies = saved.Galaxies;
		Suits = saved.Suits;
		Badges = saved.Badges;
		RedeemedBadges = saved.RedeemedBadges;
		LevelCrystals = saved.LevelCrystals;
		BestScores = saved.BestScores;
		BestTMinus = saved.BestTMinus;
	}
}

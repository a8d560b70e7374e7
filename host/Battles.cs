using UnityEngine;

// The battles the map's events name: "Battles/battle_{zone}_{event}" and its "_expert" variant,
// each a prefab holding a BattleDataController with its BattleData, and the assets they share
// (battle options, player levels, PlayerInfos prefabs).
public static class Battles
{
	public static BattleData Default;
	public static GameObject PlayerInfos;
	public static GameObject OpponentInfos;

	public static void Register()
	{
		BattleOptionsData options = ScriptableObject.CreateInstance<BattleOptionsData>();
		options.name = "BattleOptions";
		options.HandOptions = Hand();
		options.OpponentHandOptions = Hand();

		// The deck options keep the whole deck: the player's 30 cards, the opponent's 60 placeholders.
		PlayerInfos = Infos("PlayerInfos", Level(20, 30, true));
		OpponentInfos = Infos("OpponentInfos", Level(20, 60, false));
		GameObject expert_infos = Infos("ExpertOpponentInfos", Level(30, 60, false));

		for (int zone = 0; zone < 5; zone++)
		{
			for (int event_index = 0; event_index < 4; event_index++)
			{
				string name = string.Format("battle_{0}_{1}", zone, event_index);
				BattleData data = Battle(name, zone, event_index, options, OpponentInfos);
				Battle(name + "_expert", zone, event_index, options, expert_infos);
				if (Default == null)
				{
					Default = data;
				}
			}
		}
	}

	static HandOptions Hand()
	{
		return new HandOptions { MaxCardsCount = 7, InitialDraftCardCount = 4, DrawCardCount = 1 };
	}

	static PlayerLevelData Level(int health, int deck_size, bool shuffle)
	{
		PlayerLevelData level = ScriptableObject.CreateInstance<PlayerLevelData>();
		level.StartHealth = health;
		level.ManaMaximum = 10;
		level.ManaStep = 1;
		level.CompleteDeckOptions = new DeckOptions { Shuffle = shuffle, MaxCardCount = deck_size };
		return level;
	}

	static GameObject Infos(string name, PlayerLevelData level)
	{
		GameObject go = Engine.NewPrefab(name);
		PlayerInfos infos = Build.Add<PlayerInfos>(go);
		infos.LevelData = level;
		infos.HealEffect = Prefabs.TextEffect("HeroHealEffect", "Text");
		infos.DamageEffect = Prefabs.TextEffect("HeroDamageEffect", "Text");
		infos.ManaEffect = Prefabs.TextEffect("HeroManaEffect", "Text");
		return go;
	}

	// Winning a battle of zone z unlocks one of the three cards the next zone's reward deck brings
	// (card_012.. for zone 0, up to card_021..card_023 for zones 3 and 4).
	static BattleData Battle(string name, int zone, int event_index, BattleOptionsData options, GameObject opponent_infos)
	{
		BattleData data = ScriptableObject.CreateInstance<BattleData>();
		data.name = data.Name = name;
		data.CardToUnlockName = string.Format("card_{0:000}", 12 + 3 * Mathf.Min(zone, 3) + Mathf.Min(event_index, 2));
		data.OpponentCardPatternDeckFilename = new FilePath { Folder = "PatternDecks", Filepath = string.Format("pattern_deck_{0}.txt", zone) };
		data.BattleOptions = options;
		data.PlayerInfosPrefab = PlayerInfos;
		data.OpponentInfosPrefab = opponent_infos;

		GameObject go = Engine.NewPrefab("BattleData_" + name);
		Build.Add<BattleDataController>(go).BattleDataInstance = data;
		Resources.Register("Battles/" + name, go);
		return data;
	}
}

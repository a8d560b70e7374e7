using UnityEngine;

/// <summary>
/// Carries the battle chosen on the map into the battle scene. Null until a battle is chosen;
/// the battle scene then uses its own inspector data.
/// </summary>
public static class GameManager
{
	public static BattleData BattleData;

	/// <summary>
	/// file_path is a battle prefab path, possibly with its folders up to "Resources/" and its
	/// extension (e.g. "Assets/Resources/Battles/battle_0_0.prefab" gives "Battles/battle_0_0").
	/// </summary>
	public static void LoadBattleFromPrefab(string file_path)
	{
		string resource_name = file_path;

		int resources_index = resource_name.IndexOf("Resources/");
		if (resources_index >= 0)
		{
			resource_name = resource_name.Substring(resources_index + "Resources/".Length);
		}

		resource_name = System.IO.Path.ChangeExtension(resource_name, null);

		BattleData = Resources.Load<GameObject>(resource_name).GetComponent<BattleDataController>().BattleDataInstance;
	}
}

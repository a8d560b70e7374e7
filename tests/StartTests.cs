/*
 * Boots a new game and checks that it opens on the map with a save file written and five zone
 * buttons, numbered 0 to 4, the first one named in English.
 */
using System;
using System.IO;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class StartTests
{
	[Fact]
	public void ANewGameStartsOnTheMapWithItsFiveZones()
	{
		HostRun.Boot();

		Assert.Equal("01_Map", SceneManager.GetActiveScene().name);
		Assert.True(File.Exists(Path.Combine(Application.persistentDataPath, "fc_data.dat")));
		// The indices are sorted before comparing because FindGameObjectsWithTag returns objects
		// in no set order.
		Assert.Equal(new[] { 0, 1, 2, 3, 4 }, GameObject.FindGameObjectsWithTag("MAP_ZONE_BUTTON").Select(zone => zone.GetComponent<MapZone>().ZoneIndex).OrderBy(index => index));
		Assert.Equal("Green Valley", Commands.Find("Canvas/Map/Content/Zone_0/Name").GetComponent<TMP_Text>().text);
	}
}

/*
 * Copies one player's current health and deck card count into two UI texts every frame, choosing
 * the player by PlayerType through BattleManager and Board.
 */
using UnityEngine;
using UnityEngine.UI;

public class HUDPlayerInfos : MonoBehaviour {

	public PLAYER_TYPE PlayerType;

	private Text lifeText;	
	private Text deckCardCountText;	

	// Unity message
	void Awake() {
		// Both paths are relative to this object and must exist, or Awake throws.
		lifeText = transform.Find("LifePanel/Life").GetComponent<Text>();

		deckCardCountText = transform.Find("DeckPanel/DeckCardCount").GetComponent<Text>();
	}
	
	void Update() {
		PlayerInfos infos = BattleManager.Get.GetPlayerInfos(PlayerType);
		lifeText.text = infos.CurrentHealth.ToString();

		deckCardCountText.text = Board.Get.GetDeck(PlayerType).CardCount.ToString();
	}
}

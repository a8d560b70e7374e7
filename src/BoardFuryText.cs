using UnityEngine;

using TMPro;

public class BoardFuryText : MonoBehaviour
{
	private TextMeshPro textMeshPro;


	public void Awake()
	{
		this.textMeshPro = base.GetComponent< TextMeshPro >();
	}

	public void Initialize( PLAYER_TYPE player_type )
	{
		PlayerInfos player	= BattleManager.Get.GetPlayerInfos( player_type );

		// The text stays unset until the first fury change. Each call adds another handler.
		player.OnFuryValueChanged	+= this.OnPlayerFuryValueChanged;
	}

	void OnPlayerFuryValueChanged( int fury )
	{
		this.textMeshPro.text	= fury.ToString();
	}
}

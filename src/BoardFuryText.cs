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

		// Each call adds another handler; the current fury is shown at once.
		player.OnFuryValueChanged	+= this.OnPlayerFuryValueChanged;
		this.OnPlayerFuryValueChanged( player.Fury );
	}

	void OnPlayerFuryValueChanged( int fury )
	{
		this.textMeshPro.text	= fury.ToString();
	}
}

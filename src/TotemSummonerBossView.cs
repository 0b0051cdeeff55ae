/*
 * Boss view that adds nothing to BossView.
 */
using UnityEngine;

public class TotemSummonerBossView : BossView
{
	public TotemSummonerBossView() : base()
	{

	}
}

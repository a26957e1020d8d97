/*
 * Shows and hides the boss view; showing it starts an endless ping-pong pulse that scales the
 * character to 1.1 and back, and taking damage shakes it.
 */
using UnityEngine;
using UnityEngine.UI;
public class BossManager : MonoBehaviour
{
	public GameObject goBossBg;

	public GameObject goBossCharacter;

	public Text txtBossHp;

	public ShakeScr bossShake;

	public void HideBoss()
	{
		gameObject.SetActive(false);
	}

	public void ShowBoss()
	{
		gameObject.SetActive(true);
		LeanTween.scale(goBossCharacter, new Vector3(1.1f, 1.1f, 1.1f), 1f).setLoopPingPong();
	}

	public void BossGetDam()
	{
		bossShake.Shake();
	}
}

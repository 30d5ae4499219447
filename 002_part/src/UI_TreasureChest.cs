using UnityEngine;
using System.Collections;

/// <summary>
/// The treasure chest reward: StartRewards shows the chest panel and counts the score, gems and
/// coins it gives up from 0, then hides the panel after showTime.
/// </summary>
public class UI_TreasureChest : MonoBehaviour
{
	public static UI_TreasureChest Instance;
	public UI_TweenMenu chestTween;
	public UILabel scoreLabel;
	public UILabel gemsLabel;
	public UILabel coinsLabel;
	public float countTime = 1f;
	public float showTime = 3f;

	void Awake ()
	{
		Instance = this;
	}

	public void StartRewards (int score, int gems, int coins)
	{
		StopAllCoroutines();
		StartCoroutine(Rewards(score, gems, coins));
	}

	IEnumerator Rewards (int score, int gems, int coins)
	{
		if (chestTween)
		{
			chestTween.Enter();
		}
		for (float t = 0; t < countTime; t += Time.deltaTime)
		{
			Show(Mathf.Lerp(0, score, t / countTime), Mathf.Lerp(0, gems, t / countTime), Mathf.Lerp(0, coins, t / countTime));
			yield return null;
		}
		Show(score, gems, coins);
		yield return new WaitForSeconds(showTime);
		if (chestTween)
		{
			chestTween.Exit();
		}
	}

	void Show (float score, float gems, float coins)
	{
		if (scoreLabel) scoreLabel.text = Mathf.FloorToInt(score).ToString();
		if (gemsLabel) gemsLabel.text = Mathf.FloorToInt(gems).ToString();
		if (coinsLabel) coinsLabel.text = Mathf.FloorToInt(coins).ToString();
	}
}

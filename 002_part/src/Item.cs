/*
 * Base class that holds the ItemType enum shared by pickups and ItemManager.
 */
using UnityEngine;

public class Item : MonoBehaviour
{
	
	public enum ItemType
	{
		Coin,
		Gem,
		//Regular Powerups
		ScoreMulti,
		GemMulti,
		Crane,
		Speed,
		Shield,
		Magnet,
		Treasure,
		//Goal Powerups
		Goal
	}
	
}

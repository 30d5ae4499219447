/*
 * Plain record of one score entry; each JsonProperty attribute binds a field to the same-named
 * JSON key when Newtonsoft.Json serializes or deserializes it.
 */
using UnityEngine;

public class Score
{
	[Newtonsoft.Json.JsonProperty("_id")]
	public string _id;
	[Newtonsoft.Json.JsonProperty("highScore")]
	public int highScore;
	[Newtonsoft.Json.JsonProperty("playerCount")]
	public int playerCount;
	[Newtonsoft.Json.JsonProperty("totalScore")]
	public int totalScore;
	[Newtonsoft.Json.JsonProperty("username")]
	public string username;
	[Newtonsoft.Json.JsonProperty("averageScore")]
	public int averageScore;
}

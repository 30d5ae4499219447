/*
 * Binds an array of Score entries to the JSON key "scores".
 */
using UnityEngine;

public class scoreSet {
	[Newtonsoft.Json.JsonProperty ("scores")]
	public Score[] Score;
}

using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Newtonsoft.Json;

/// <summary>
/// The global leaderboard client. Requests go to serverAddress as JSON; replies come back in the
/// shapes of Score (a profile) and scoreSet (the top countries). A failed request leaves what was
/// shown, and the splash continues to load either way; a score that went through brings the board
/// up to date.
/// </summary>
public class UI_ScoreSumit : MonoBehaviour
{
	public static UI_ScoreSumit Instance;
	public string serverAddress = "";
	public UI_ValidUsername validUsername;
	public scoreSet topScores;
	public Score profile;

	void Awake ()
	{
		if (Instance != null && Instance != this)
		{
			Destroy(gameObject);
			return;
		}
		Instance = this;
		DontDestroyOnLoad(gameObject);
	}

	/// <summary>
	/// The typed name when there is one, else the saved one, else a new one that is saved.
	/// </summary>
	string UserName ()
	{
		if (validUsername != null && validUsername.UserName != null && validUsername.UserName.value.Trim() != "")
		{
			PlayerPrefs.SetString("UserName", validUsername.UserName.value.Trim());
		}
		if (PlayerPrefs.GetString("UserName") == "")
		{
			PlayerPrefs.SetString("UserName", "Player" + Random.Range(100000, 1000000));
		}
		return PlayerPrefs.GetString("UserName");
	}

	Dictionary<string, object> Player ()
	{
		Dictionary<string, object> p = new Dictionary<string, object>();
		p["username"] = UserName();
		p["country"] = PlayerPrefs.GetString("Country");
		p["region"] = PlayerPrefs.GetString("Region");
		p["flag"] = PlayerPrefs.GetString("FlagName");
		return p;
	}

	WWW Request (string path, object body)
	{
		string url = serverAddress.TrimEnd('/') + path;
		if (body == null)
		{
			return new WWW(url);
		}
		Dictionary<string, string> headers = new Dictionary<string, string>();
		headers["Content-Type"] = "application/json";
		return new WWW(url, System.Text.Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(body)), headers);
	}

	bool Failed (WWW www)
	{
		if (www.error != null)
		{
			Debug.LogWarning("Leaderboard: " + www.url + ": " + www.error);
		}
		return www.error != null;
	}

	public void InitialLogIn ()
	{
		StartCoroutine(LogIn());
	}

	IEnumerator LogIn ()
	{
		WWW www = Request("/login", Player());
		yield return www;
		Failed(www);
		UI_SplashTransfer.Instance.StartCoroutine("ContinueLoad");
	}

	public void GetTopScores ()
	{
		StartCoroutine(TopScores());
	}

	IEnumerator TopScores ()
	{
		WWW www = Request("/scores/top", null);
		yield return www;
		if (Failed(www))
		{
			yield break;
		}
		topScores = JsonConvert.DeserializeObject<scoreSet>(www.text);
		if (UI_MapParent.Instance && topScores.Score.Length >= 3)
		{
			UI_MapParent.Instance.UpdateScoreTabel();
		}
		if (UI_GlobalLeaderBoard.Instance)
		{
			UI_GlobalLeaderBoard.Instance.UpdateBoard(topScores);
		}
		if (UI_RewardsScreen.Instance)
		{
			UI_RewardsScreen.Instance.UpdateLeaderBoard(topScores);
		}
	}

	public void GetProfile ()
	{
		StartCoroutine(Profile());
	}

	IEnumerator Profile ()
	{
		WWW www = Request("/players/" + WWW.EscapeURL(UserName()), null);
		yield return www;
		if (!Failed(www))
		{
			profile = JsonConvert.DeserializeObject<Score>(www.text);
		}
	}

	public void SubmitScore ()
	{
		StartCoroutine(Submit());
	}

	IEnumerator Submit ()
	{
		Dictionary<string, object> body = Player();
		body["score"] = Mathf.FloorToInt(ScoreManager.Instance.score);
		body["distance"] = Mathf.FloorToInt(Distance.Instance.count);
		WWW www = Request("/scores", body);
		yield return www;
		if (!Failed(www))
		{
			yield return StartCoroutine(TopScores());
		}
	}
}

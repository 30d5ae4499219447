using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Downloads the song bundles listed in bundleUrls at start. progress runs from 0 to 1 over the
/// list; done when every bundle arrived. CheckAndDownloadAgain retries the ones that failed.
/// </summary>
public class AssetBundleDownloader : MonoBehaviour
{
	public static AssetBundleDownloader Instance;
	public string[] bundleUrls = new string[0];
	public bool done;
	public bool downloading;
	public float progress;
	public List<AssetBundle> bundles = new List<AssetBundle>();
	public List<string> failed = new List<string>();

	void Awake ()
	{
		if (Instance != null && Instance != this)
		{
			Destroy(gameObject);
			return;
		}
		Instance = this;
		DontDestroyOnLoad(gameObject);
		downloading = bundleUrls.Length > 0;
		done = bundleUrls.Length == 0;
	}

	void Start ()
	{
		if (bundleUrls.Length > 0)
		{
			StartCoroutine(Download(bundleUrls));
		}
	}

	IEnumerator Download (string[] urls)
	{
		downloading = true;
		done = false;
		progress = 0;
		for (int i = 0; i < urls.Length; i++)
		{
			WWW www = new WWW(urls[i]);
			while (!www.isDone)
			{
				progress = (i + www.progress) / urls.Length;
				yield return null;
			}
			if (www.error == null)
			{
				bundles.Add(www.assetBundle);
			}
			else
			{
				Debug.LogWarning("Download failed: " + urls[i] + ": " + www.error);
				failed.Add(urls[i]);
			}
			progress = (i + 1f) / urls.Length;
		}
		downloading = false;
		done = failed.Count == 0;
	}

	/// <summary>
	/// The downloaded bundle that holds this song, or null.
	/// </summary>
	public AssetBundle FindSongBundle (string clipName)
	{
		foreach (AssetBundle b in bundles)
		{
			if (b.Contains(clipName))
			{
				return b;
			}
		}
		return null;
	}

	public void CheckAndDownloadAgain ()
	{
		if (downloading || failed.Count == 0)
		{
			return;
		}
		string[] again = failed.ToArray();
		failed.Clear();
		StartCoroutine(Download(again));
	}
}

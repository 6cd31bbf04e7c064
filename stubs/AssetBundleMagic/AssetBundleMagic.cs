// Stand-in for AssetBundleMagic: fetches the bundles' versions file and the bundles over HTTP from BundlesBaseUrl, keeping downloaded bundles by version.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text.Json;
using UnityEngine;

public class AssetBundleMagic : MonoBehaviour
{
	public class Progress
	{
		/// <summary>Share of the download done, 0 to 1.</summary>
		public float percentage;
	}

	const string Platform = "Android";

	static AssetBundleMagic instance;

	/// <summary>Files are read from BundlesBaseUrl/Android/Versions.txt and BundlesBaseUrl/Android/&lt;bundle name&gt;.</summary>
	public string BundlesBaseUrl;

	readonly Dictionary<string, string> versions = new Dictionary<string, string>();
	readonly Dictionary<string, KeyValuePair<string, byte[]>> cache = new Dictionary<string, KeyValuePair<string, byte[]>>();
	readonly Dictionary<string, AssetBundle> loaded = new Dictionary<string, AssetBundle>();

	public static AssetBundleMagic Instance
	{
		get
		{
			if (instance == null)
				instance = new GameObject("AssetBundleMagic").AddComponent<AssetBundleMagic>();
			return instance;
		}
	}

	void Awake()
	{
		if (instance == null)
			instance = this;
	}

	/// <summary>Forgets every downloaded bundle, so the next request downloads again.</summary>
	public static void CleanBundlesCache()
	{
		Instance.cache.Clear();
	}

	/// <summary>Reads the versions file ({"bundles":[{"bundleName","version","crc"}]}) and passes its text on.</summary>
	public static void DownloadVersions(Action<string> onSuccess, Action<string> onError)
	{
		AssetBundleMagic m = Instance;
		m.StartCoroutine(m.Fetch("Versions.txt", www =>
		{
			try
			{
				using (JsonDocument doc = JsonDocument.Parse(www.text))
				{
					m.versions.Clear();
					foreach (JsonElement b in doc.RootElement.GetProperty("bundles").EnumerateArray())
						m.versions[b.GetProperty("bundleName").GetString()] = b.GetProperty("version").ToString();
				}
			}
			catch (Exception e)
			{
				onError("Invalid versions file: " + e.Message);
				return;
			}
			onSuccess(www.text);
		}, onError));
	}

	/// <summary>Gives the bundle, downloading it unless the same version was downloaded before.</summary>
	public static void DownloadUpdatedBundle(string bundleName, Action<Progress> progress, Action<AssetBundle> onSuccess, Action<string> onError)
	{
		AssetBundleMagic m = Instance;
		AssetBundle bundle;
		if (string.IsNullOrEmpty(bundleName))
		{
			onError("No bundle name");
			return;
		}
		if (m.loaded.TryGetValue(bundleName, out bundle))
		{
			onSuccess(bundle);
			return;
		}
		string version;
		m.versions.TryGetValue(bundleName, out version);
		KeyValuePair<string, byte[]> cached;
		if (version != null && m.cache.TryGetValue(bundleName, out cached) && cached.Key == version)
		{
			onSuccess(m.Load(bundleName, cached.Value));
			return;
		}
		m.StartCoroutine(m.Fetch(bundleName, www =>
		{
			byte[] bytes = www.bytes;
			m.cache[bundleName] = new KeyValuePair<string, byte[]>(version, bytes);
			if (progress != null)
				progress(new Progress { percentage = 1f });
			onSuccess(m.Load(bundleName, bytes));
		}, onError));
	}

	public static void UnloadBundle(string name, bool unloadAllLoadedObjects)
	{
		AssetBundleMagic m = Instance;
		AssetBundle bundle;
		if (name != null && m.loaded.TryGetValue(name, out bundle))
		{
			m.loaded.Remove(name);
			bundle.Unload(unloadAllLoadedObjects);
		}
	}

	AssetBundle Load(string name, byte[] bytes)
	{
		AssetBundle bundle = AssetBundle.LoadFromMemory(bytes);
		bundle.name = name;
		loaded[name] = bundle;
		return bundle;
	}

	IEnumerator Fetch(string file, Action<WWW> onLoaded, Action<string> onError)
	{
		if (string.IsNullOrEmpty(BundlesBaseUrl))
		{
			onError("No BundlesBaseUrl set");
			yield break;
		}
		WWW www = new WWW(BundlesBaseUrl.TrimEnd('/') + "/" + Platform + "/" + file);
		yield return www;
		if (!string.IsNullOrEmpty(www.error))
			onError(www.error);
		else
			onLoaded(www);
		www.Dispose();
	}
}

/*
 * Caches downloaded images under persistentDataPath/ImageCache, one file per URL named by its MD5.
 * Init must run first: before it, folder is null, so GetCachedFile returns null and FileOf would
 * pass null to Path.Combine, which throws. CacheImage skips an empty URL or a file already
 * present. A failed download is only logged and writes nothing. CacheImages runs the downloads one
 * after another by forwarding each inner coroutine's yields.
 */
using System.Collections;
using System.IO;
using UnityEngine;

public static class EzImageLoader {
	private static string folder;

	public static void Init() {
		folder = Path.Combine(Application.persistentDataPath, "ImageCache");
		Directory.CreateDirectory(folder);
	}

	private static string FileOf(string url) {
		return Path.Combine(folder, EzCrypto.MD5(url));
	}

	public static IEnumerator CacheImage(string url) {
		if (string.IsNullOrEmpty(url) || File.Exists(FileOf(url))) {
			yield break;
		}
		WWW www = new WWW(url);
		yield return www;
		if (string.IsNullOrEmpty(www.error)) {
			File.WriteAllBytes(FileOf(url), www.bytes);
		} else {
			Debug.LogWarning("Cache image failed: " + url + " " + www.error);
		}
	}

	public static IEnumerator CacheImages(string[] urls) {
		foreach (string url in urls) {
			IEnumerator e = CacheImage(url);
			while (e.MoveNext()) {
				yield return e.Current;
			}
		}
	}

	public static string GetCachedFile(string url) {
		if (string.IsNullOrEmpty(url) || folder == null) {
			return null;
		}
		string file = FileOf(url);
		return File.Exists(file) ? file : null;
	}
}

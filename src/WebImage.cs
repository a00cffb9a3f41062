/*
 * Shows an image from a URL on the Image of this object. Load tries the EzImageLoader cache file
 * first and otherwise downloads the image without saving it. Bytes that do not decode leave the
 * sprite unchanged, a failed download is only logged, and an empty URL with nothing cached does
 * nothing.
 */
using System.Collections;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

// Needs an Image on the same object.
public class WebImage : MonoBehaviour {
	public void Load(string url) {
		string file = EzImageLoader.GetCachedFile(url);
		if (file != null) {
			SetImage(File.ReadAllBytes(file));
		} else if (!string.IsNullOrEmpty(url)) {
			StartCoroutine(Download(url));
		}
	}

	private IEnumerator Download(string url) {
		WWW www = new WWW(url);
		yield return www;
		if (string.IsNullOrEmpty(www.error)) {
			SetImage(www.bytes);
		} else {
			Debug.LogWarning("Load image failed: " + url + " " + www.error);
		}
	}

	private void SetImage(byte[] bytes) {
		// LoadImage resizes the texture to the image, so the starting 2x2 size is replaced.
		Texture2D tex = new Texture2D(2, 2);
		if (tex.LoadImage(bytes)) {
			GetComponent<Image>().sprite = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f));
		}
	}
}

/*
 * Extension method that attaches a loader which fetches a URL into a RawImage.
 */
using UnityEngine.UI;
using UnityEngine;

	public static class RawImageExtension
	{
		public static void load_from_url(this RawImage rawimage, string url)
		{
            RawImageLoadFromUrl image = rawimage.gameObject.AddComponent<RawImageLoadFromUrl>();
            // The loader reads this later, when its Start runs.
            image.url = url;
		}
	}

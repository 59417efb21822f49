/*
 * Downloads the image at url, applies it and the tint colour to the sibling RawImage, then removes
 * itself.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
public class RawImageLoadFromUrl : MonoBehaviour
{
	public  string url = string.Empty;
    public Color color = Color.white;
	
	IEnumerator Start()
	{
        WWW www = new WWW(url);
        yield return www;
        gameObject.GetComponent<RawImage>().texture = www.texture;
        gameObject.GetComponent<RawImage>().color = color;
        Destroy(this);
	}
}

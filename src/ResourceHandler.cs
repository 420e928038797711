using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Loads the game's sprites and downloads players' pictures, keeping each picture in
/// PlayersSpriteManager so it is downloaded once.
/// </summary>
public class ResourceHandler : Singleton<ResourceHandler>
{
	protected ResourceHandler() { }

	public void init() {
	}

	public Sprite getSpriteResource(string path)
	{
		return Resources.Load<Sprite>(path);
	}

	public void loadPlayerPicture(string playerId, string url, Image img)
	{
		Sprite cached = Singleton<PlayersSpriteManager>.Instance.getPlayerSprite(playerId);
		if (cached != null)
		{
			img.sprite = cached;
		}
		else
		{
			StartCoroutine(downloadPicture(playerId, url, img));
		}
	}

	private IEnumerator downloadPicture(string playerId, string url, Image img)
	{
		WWW www = new WWW(url);
		yield return www;
		if (!string.IsNullOrEmpty(www.error))
		{
			Debug.Log("Picture of " + playerId + " not loaded: " + www.error);
			yield break;
		}
		Texture2D texture = www.texture;
		Sprite sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
		Singleton<PlayersSpriteManager>.Instance.addPlayerSprite(playerId, sprite);
		// The image may be gone by the time the picture arrives.
		if (img != null)
		{
			img.sprite = sprite;
		}
	}
}

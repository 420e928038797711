/*
 * Keeps one sprite per player id string. The first non-null sprite added for an id stays; later
 * ones are ignored.
 */
using System.Collections.Generic;
using UnityEngine;


/**
 * Singleton that stores player sprites per player id.
 */
public class PlayersSpriteManager: Singleton<PlayersSpriteManager> {

	private Dictionary<string, Sprite> _spritesDict;

	protected PlayersSpriteManager() {
		this._spritesDict = new Dictionary<string, Sprite>();
        
	}

	public void init() {
		
	}

	public Sprite getPlayerSprite(string playerId) {
		// Checks the key first, so an unknown id gives null instead of a KeyNotFoundException.
		return (this._spritesDict.ContainsKey(playerId))? this._spritesDict[playerId]: null;
	}

	public bool playerSpriteAvailable(string playerId) {
		return (this._spritesDict.ContainsKey(playerId))? true : false;
	}

	public void addPlayerSprite(string playerId, Sprite playerSprite) {
		if (!this._spritesDict.ContainsKey(playerId) &&  playerSprite!=null) {
			 this._spritesDict.Add(playerId, playerSprite);
		}
	}
}

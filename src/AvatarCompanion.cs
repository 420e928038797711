/*
 * Builds sprite resource paths under "avatars/" from an avatar id and a second number, and loads
 * those sprites through the ResourceHandler singleton. Callers either get the sprite back or have
 * it assigned straight to a UI Image. There are three path families: profile pictures keyed by a
 * set number, win companions under "wins/", and special companions under "specials/". A fixed
 * table from id to display name is filled in the constructor and read by getAvatarCharacterName.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class AvatarCompanion : Singleton<AvatarCompanion> {

    protected AvatarCompanion() { 
        // The name table is filled once per instance with ids 1 through 6; any other id has no
        // entry.
        _avatarCharacterNameDict = new Dictionary<int, string>();
        _avatarCharacterNameDict.Add(1, "Mike.Tornado");
        _avatarCharacterNameDict.Add(2, "Shark.King");
        _avatarCharacterNameDict.Add(3, "Destroyer");
        _avatarCharacterNameDict.Add(4, "Lord.Valdagus");
        _avatarCharacterNameDict.Add(5, "Mr.Robot");
        _avatarCharacterNameDict.Add(6, "Lady.Shadow");
    }
	
    private const string AVATAR_PATH = "avatars/";
    private Dictionary<int, string> _avatarCharacterNameDict;
    
	/// <summary>
	/// Method to do initialization stuffs when scene starts
	/// </summary>
	public void init () {
	
	}
    
    /// <summary>
    /// The set number picks one of the numbered variants of a profile picture; for example,
    /// avatarId 3 with the default set 1 resolves to "avatars/avatar3_1".
    /// </summary>
    public Sprite getAvatarProfile (int avatarId, int set = 1) {
        string avatarPath = getAvatarProfilePath(avatarId, set);
        return Singleton<ResourceHandler>.Instance.getSpriteResource(avatarPath);
    }

    public const int WIN_TYPE_NORMAL = 1;
    public const int WIN_TYPE_SPECIAL = 2;
    /// <summary>
    /// The win type is appended as the suffix; for example, avatarId 2 with WIN_TYPE_SPECIAL loads
    /// "avatars/wins/win2_2". Special companions use the separate "specials/" folder below, with
    /// the same suffix rule.
    /// </summary>
    public Sprite getAvatarCompanion (int avatarId, int wintype = WIN_TYPE_NORMAL) {
        string avatarPath = getAvatarCompanionPath(avatarId, wintype);
        return Singleton<ResourceHandler>.Instance.getSpriteResource(avatarPath);
    }

    public Sprite getAvatarCompanionSpecial (int avatarId, int wintype = WIN_TYPE_NORMAL) {
        string avatarPath = getAvatarCompanionSpecialPath(avatarId, wintype);
        return Singleton<ResourceHandler>.Instance.getSpriteResource(avatarPath);
    }

    /// <summary>
    /// The Image's sprite is overwritten with whatever the loader returns for the built path.
    /// </summary>
    public void setAvatarProfile(Image imgContainer, int avatarId, int set = 1)
    {
        imgContainer.sprite = getAvatarProfile(avatarId, set);
    }

    public void setAvatarCompanion(Image imgContainer, int avatarId, int wintype = WIN_TYPE_NORMAL)
    {
        imgContainer.sprite = getAvatarCompanion(avatarId, wintype);
    }

    public void setAvatarCompanionSpecial(Image imgContainer, int avatarId, int wintype = WIN_TYPE_NORMAL)
    {
        imgContainer.sprite = getAvatarCompanionSpecial(avatarId, wintype);
    }

    private string getAvatarProfilePath(int avatarId, int set)
    {
        return AVATAR_PATH + "avatar"+avatarId+"_"+set;
    }

    private string getAvatarCompanionPath(int avatarId, int wintype = WIN_TYPE_NORMAL) {
        // Win companion and special companion paths differ only in folder and prefix; avatarId 4
        // with wintype 1 gives "avatars/specials/special4_1" for the special variant.
        return AVATAR_PATH + "wins/win"+avatarId+"_"+wintype;
    }

    private string getAvatarCompanionSpecialPath(int avatarId, int wintype = WIN_TYPE_NORMAL) {
        return AVATAR_PATH + "specials/special"+avatarId+"_"+wintype;
    }

    public string getAvatarCharacterName(int avatarId)
    {
        // Unknown ids such as 0 or 7 return an empty string instead of throwing, so callers can
        // display the result directly.
        return _avatarCharacterNameDict.ContainsKey(avatarId) ? _avatarCharacterNameDict[avatarId] : string.Empty;
    }
}

/*
 * Shows one player's name, profile picture and avatar character inside a container that is shown
 * or hidden through CanvasGroup alpha. Init hides the container, and UpdateInfo shows it and
 * writes the widgets. Each update is compared with the previously shown player, so fields that did
 * not change are left untouched. That stored player survives Init, so the comparison carries over
 * from one showing to the next.
 */
using UnityEngine;
using UnityEngine.UI;

public class playerVsProfile : GameMonoBehaviour {
    public GameObject profileContainer;
    public Image avatarCharacterImg;
    public Image profileImg;
    public Text avatarCharacterNameTxt, playerNameTxt;
    /// <summary>
    /// Null until the first UpdateInfo; Init does not clear it.
    /// </summary>
    GamePlayerMdl prevPlayerInfo;
    protected override void Awake() {
        base.Awake();
        // The CanvasGroup is added here because showContainer reads it on every call.
        profileContainer.AddComponent<CanvasGroup>();
        showContainer(false);
        avatarCharacterImg.preserveAspect = true;
    }

    void showContainer(bool show) {
        if (show) {
            profileContainer.GetComponent<CanvasGroup>().alpha = 1;
        } else {
            profileContainer.GetComponent<CanvasGroup>().alpha = 0;
        }
    }

    public void Init() {
        showContainer(false);
    }

    public void UpdateInfo(GamePlayerMdl player, Sprite avatarSprite) {
        showContainer(true);
        // Widgets are only rewritten for fields that changed since the last player shown.
        if (prevPlayerInfo != null) {
            if (!string.Equals(prevPlayerInfo.playerName, player.playerName)) {
                playerNameTxt.text = player.playerName;
            }

            if (!string.Equals(prevPlayerInfo.profilePicUrl, player.profilePicUrl)) {
                // Without a picture the avatar replaces the previous player's picture, even when
                // the avatar id is the same.
                if (!string.IsNullOrEmpty(player.profilePicUrl)) {
                    // With a picture URL, the sprite passed in by the caller is used as is.
                    profileImg.sprite = avatarSprite;
                } else {
                    if (player.avatarId > 0) {
                        _avatarCompanion.setAvatarProfile(profileImg, player.avatarId, 1);
                    } else {
                        profileImg.sprite = null;
                    }
                }
            } else {
                // When the picture URL is unchanged, the profile image is only rewritten when the
                // avatar id changes.
                if (!prevPlayerInfo.avatarId.Equals(player.avatarId)) {
                    if (player.avatarId > 0) {
                        _avatarCompanion.setAvatarProfile(profileImg, player.avatarId, 1);
                    } else {
                        profileImg.sprite = null;
                    }
                }
            }
            // The character image and name only change with the avatar id; an id of 0 or below
            // clears the image and shows "-".
            if (!prevPlayerInfo.avatarId.Equals(player.avatarId)) {
                if (player.avatarId > 0) {
                    _avatarCompanion.setAvatarCompanion(avatarCharacterImg, player.avatarId, 2);
                    avatarCharacterNameTxt.text = _avatarCompanion.getAvatarCharacterName(player.avatarId);
                } else {
                    avatarCharacterImg.sprite = null;
                    avatarCharacterNameTxt.text = "-";
                }
            }

            
        } else {
            // First call: every field is written. A player with no picture and no positive avatar
            // id leaves the profile image as it was, and the character name is looked up even for
            // id 0.
            playerNameTxt.text = player.playerName;
            if (player.profilePicUrl != null && player.profilePicUrl != string.Empty) {
                profileImg.sprite = avatarSprite;
            } else if (player.avatarId > 0) {
                _avatarCompanion.setAvatarProfile(profileImg, player.avatarId, 1);
            }
            if (player.avatarId > 0) {
                _avatarCompanion.setAvatarCompanion(avatarCharacterImg, player.avatarId, 2);
            }
            avatarCharacterNameTxt.text = _avatarCompanion.getAvatarCharacterName(player.avatarId);
        }
        prevPlayerInfo = player;
    }
}

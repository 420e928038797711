/*
 * Shows one podium entry: a name, a score and a picture. Awake clears it through init. UpdateInfo
 * fills it from a TopPlayerMdl and loads a profile picture URL through the resource handler in
 * preference to a numbered avatar. It hides the container when the player has neither.
 */
using UnityEngine;
using UnityEngine.UI;
using Facebook.Unity;

public class PodiumPlayer : GameMonoBehaviour
{
    public GameObject container;
    public Image playerImg;
    public Text playerName;
    public Text playerScore;

    protected override void Awake()
    {
        base.Awake();
        init();
    }

    public void init()
    {
        playerName.text = string.Empty;
        playerScore.text = string.Empty;

        playerImg.sprite = null;

        container.SetActive(false);
    }
    public void UpdateInfo(TopPlayerMdl topPlayer)
    {
        // A null player leaves whatever the entry already shows.
        if (topPlayer != null)
        {
            playerName.text = topPlayer.playerName;
            playerScore.text = topPlayer.value;
            var hasAvatar = topPlayer.avatarId > 0;
            // The literal text "null" counts as no URL, just like null or empty.
            var hasPicture = (topPlayer.profilePicUrl != null && topPlayer.profilePicUrl != string.Empty && topPlayer.profilePicUrl != "null") ? true : false;
            var show = (hasAvatar || hasPicture) ? true : false;

            container.SetActive(show);

            // The URL wins over the avatar: a player with avatarId 3 and a usable URL gets the URL
            // picture.
            if (topPlayer.profilePicUrl != null && topPlayer.profilePicUrl != string.Empty && topPlayer.profilePicUrl != "null")
            {
                _resourceHandler.loadPlayerPicture(topPlayer.playerName, topPlayer.profilePicUrl, playerImg);
            }
            else if (topPlayer.avatarId > 0)
            {
                _avatarCompanion.setAvatarProfile(playerImg, topPlayer.avatarId, 1);
            }
            else
            {
                playerImg.sprite = null;
                container.SetActive(false);
            }

        }
    }
}

/*
 * Plays a hit reaction: hit sets the animator's "hit" integer to 1 and plays the hit sound, and
 * hitComplete sets it back to 0.
 */
using UnityEngine;
using UnityEngine.UI;

public class playerHitAnim : GameMonoBehaviour {

    Animator anim;
    void Start() {
        anim = gameObject.GetComponent<Animator>();
    }

    public void hit() {
        anim.SetInteger("hit", 1);
        _gameSndMgr.PlayFx(GameSoundManager.FX_PLAYER_HIT, 0f);
    }
    public void hitComplete() {
        anim.SetInteger("hit", 0);
    }
}

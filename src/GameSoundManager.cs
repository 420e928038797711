/*
 * Plays music and sound effects from two SoundClip lists supplied through setMusics and setFxs.
 * Clips are found by GameSoundId and handed to the EazyTools SoundManager. Each playback stores
 * the returned Audio on its SoundClip, and later pause, resume, stop and volume calls act on that
 * stored Audio. The lobby track keeps a remembered volume so it can be dimmed and restored, and
 * muting uses the library's global volume.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using EazyTools.SoundManager;

public class GameSoundManager : Singleton<GameSoundManager> {

    protected List<SoundClip> Musics;
    public const int SOUND_MAIN_INTRO = 1;
    public const int SOUND_LOBBY = 2;
    public const int SOUND_AVATAR_SELECT = 3;
    public const int SOUND_TABLE = 4;

    protected List<SoundClip> Fxs;
    public const int FX_CARD_SLIDE = 1;
    public const int FX_ANTE = 2;
    public const int FX_CONGRATULATION = 3;
    public const int FX_TIMES_OUT = 4;
    public const int FX_YOU_LOSE = 5;
    public const int FX_ADD_CHIPS = 6;
    public const int FX_CHAT_ARRIVED = 7;
    public const int FX_GO = 8;
    public const int FX_HURRY = 9;
    public const int FX_READY = 10;
    public const int FX_BEEP = 11;

	public const int FX_TABLE_ACTION_CLICK = 12;

    public const int FX_LOBBY_CLICK = 13;
    public const int FX_LOBBY_CLICK2 = 14;

	public const int FX_TABLE_PLAYER_JOINED = 15;
	public const int FX_TABLE_PLAYER_TURN = 16;
	public const int FX_TABLE_POT = 17;
	public const int FX_PLAYER_HIT = 18;
    
    /// <summary>
    /// Remembered lobby volume, restored by setLobbyMusicToFront and by unmuting.
    /// </summary>
    private float lobbyVolume = 1f;


	protected GameSoundManager() { 
    }
	
    public void init()
    {
		
	}

    public void setMusics (List<SoundClip> _musics) {
        Musics = _musics;
    }

    public void setFxs (List<SoundClip> _fxs) {
        Fxs = _fxs;
    }

    public void PlayFx (int id, float _delay = 0f) {

        float delay = _delay;
        // Some effects override the caller's delay: lose and congratulation always wait 2 s, and
        // card slide waits 0.2 s. For example, PlayFx(FX_CARD_SLIDE, 1f) still waits only 0.2 s;
        // every other id uses _delay.
        switch(id) {
            case GameSoundManager.FX_YOU_LOSE:
                delay = 2.0f;
                break;

            case GameSoundManager.FX_CONGRATULATION:
                delay = 2.0f;
                break;

            case GameSoundManager.FX_CARD_SLIDE:
                delay = 0.2f;
                break;
        }
        StartCoroutine( PlayFxClip(id, delay) );
    }

    private IEnumerator PlayFxClip(int id, float delay) {
        SoundClip fx = findFx(id);
        // A missing id or clip ends the coroutine at once. Each play overwrites Audio, so only the
        // latest instance of an effect is tracked.
        if( fx != null && fx.AudioClip != null) {
            if(delay > 0f) yield return new WaitForSeconds( delay );
            int audioID = SoundManager.PlaySound( fx.AudioClip, 1.0f );
            fx.Audio = SoundManager.GetAudio( audioID );
        }
    }

    public void PlayMusic (int id) {
        SoundClip music = findMusic(id);
        if(music != null && music.AudioClip != null) {
            // Music loops at volume 1, and the new Audio replaces any earlier reference for this
            // clip.
            int audioID = SoundManager.PlayMusic( music.AudioClip, 1.0f, true );
            music.Audio = SoundManager.GetAudio( audioID );
        }
    }

    public void PauseMusic (int id) {
        SoundClip music = findMusic(id);
        // Only a playing track is paused, so calling this before PlayMusic does nothing.
        if(music != null && music.Audio != null && music.Audio.playing == true) {
            music.Audio.Pause();
        }
    }

	public void ResumeMusic (int id) {
		SoundClip music = findMusic(id);
		if(music != null && music.Audio != null && music.Audio.paused == true) {
			music.Audio.Resume();
		}
	}

    public void StopMusic (int id) {
        SoundClip music = findMusic(id);
        if( music != null && music.Audio != null && music.Audio.playing == true) {
            music.Audio.Stop();
        }
    }

    private SoundClip findMusic (int id) {
        if(Musics != null && Musics.Count > 0) {
            // Find returns the first entry with the id, or null, so a later entry with the same id
            // is never used.
            return Musics.Find( x => x.GameSoundId == id );
        }
        return null;
    }

    private SoundClip findFx (int id) {
        if(Fxs != null && Fxs.Count > 0) {
            return Fxs.Find( x => x.GameSoundId == id );
        }
        return null;
    }

    public void setLobbyMusicToBackground () {
        // Dims the track to 0.03 without storing that value, so setLobbyMusicToFront brings back
        // the earlier level.
        setLobbyMusicVolume(0.03f, false);
    }

    /// <summary>
    /// With setVol false, only the playing audio changes. For example, setLobbyMusicVolume(0.5f),
    /// then background, then front ends at 0.5.
    /// </summary>
    public void setLobbyMusicVolume(float vol, bool setVol = true) {
        if(setVol)
        {
            lobbyVolume = vol;
        }

        SoundClip music = findMusic(GameSoundManager.SOUND_LOBBY);
        if(music != null && music.Audio != null && music.Audio.playing == true) {
            music.Audio.SetVolume(vol);
        }
    }

    public void setLobbyMusicToFront () {
        SoundClip music = findMusic(GameSoundManager.SOUND_LOBBY);
        if(music != null && music.Audio != null && music.Audio.playing == true) {
            music.Audio.SetVolume(lobbyVolume);
        }
    }

    public void muteSound(bool mute)
    {
        if(mute)
        {
            SoundManager.globalVolume = 0f;
        }
        else
        {
            SoundManager.globalVolume = 1f;
            // Unmuting reapplies the stored lobby volume, which undoes a background dim that was
            // still in effect.
            setLobbyMusicVolume(lobbyVolume);
        }
    }

    public bool isMute()
    {
        // Any positive global volume counts as not muted.
        return SoundManager.globalVolume > 0 ? false : true;
    }
}

/// <summary>
/// The attribute lets Unity serialize the clip lists, for example when they are filled in the
/// Inspector.
/// </summary>
[System.Serializable]
public class SoundClip {
    public AudioClip AudioClip;
    public int GameSoundId;
    public Audio Audio;

}

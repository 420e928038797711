using UnityEngine;
using System.Collections.Generic;
/// <summary>
/// Loads the effect clips once and hands them to the sound manager by numeric id.
/// </summary>
public class GameSounds : GameMonoBehaviour {

	private List<SoundClip> Musics;
	private List<SoundClip> Fxs;

	const string FXS_PATH 	= "Sounds/fx/";
	const string MUSIC_PATH = "Sounds/sounds/";

	protected override void Awake ()
	{
		base.Awake ();
		// The lists must be filled before they are handed to _gameSndMgr.
		preloadSoundClips ();
		_gameSndMgr.setMusics (Musics);
		_gameSndMgr.setFxs (Fxs);
	}

	private void preloadSoundClips(){
		// This list is never filled, so the music list passed on stays empty.
		List<string> musics = new List<string> ();
		Musics = new List<SoundClip> ();
		// List order does not matter; each clip is found by GameSoundId, and the ids 1 to 18 must
		// stay unique. A missing resource gives a null AudioClip with no error.
		Fxs = new List<SoundClip>{
			new SoundClip { AudioClip = Resources.Load<AudioClip> (FXS_PATH + "cardSlide6"), GameSoundId = 1 },
			new SoundClip { AudioClip = Resources.Load<AudioClip> (FXS_PATH + "handleCoins2"), GameSoundId = 6 },
			new SoundClip { AudioClip = Resources.Load<AudioClip> (FXS_PATH + "congratulations"), GameSoundId = 3 },
			new SoundClip { AudioClip = Resources.Load<AudioClip> (FXS_PATH + "time_over"), GameSoundId = 4 },
			new SoundClip { AudioClip = Resources.Load<AudioClip> (FXS_PATH + "you_lose"), GameSoundId = 5 },
			new SoundClip { AudioClip = Resources.Load<AudioClip> (FXS_PATH + "ChatMessage"), GameSoundId = 7 },
			new SoundClip { AudioClip = Resources.Load<AudioClip> (FXS_PATH + "beltHandle1"), GameSoundId = 2 },
			new SoundClip { AudioClip = Resources.Load<AudioClip> (FXS_PATH + "Beep1"), GameSoundId = 11 },
			new SoundClip { AudioClip = Resources.Load<AudioClip> (FXS_PATH + "chipLay1"), GameSoundId = 12 },
			new SoundClip { AudioClip = Resources.Load<AudioClip> (FXS_PATH + "go"), GameSoundId = 8 },
			new SoundClip { AudioClip = Resources.Load<AudioClip> (FXS_PATH + "hurry_up"), GameSoundId = 9 },
			new SoundClip { AudioClip = Resources.Load<AudioClip> (FXS_PATH + "ready"), GameSoundId = 10 },
			new SoundClip { AudioClip = Resources.Load<AudioClip> (FXS_PATH + "switch12"), GameSoundId = 13 },
			new SoundClip { AudioClip = Resources.Load<AudioClip> (FXS_PATH + "click4"), GameSoundId = 14 },
			new SoundClip { AudioClip = Resources.Load<AudioClip> (FXS_PATH + "bookOpen"), GameSoundId = 15 },
			new SoundClip { AudioClip = Resources.Load<AudioClip> (FXS_PATH + "Beep11"), GameSoundId = 16 },
			new SoundClip { AudioClip = Resources.Load<AudioClip> (FXS_PATH + "handleCoins"), GameSoundId = 17 },
			new SoundClip { AudioClip = Resources.Load<AudioClip> (FXS_PATH + "Impact3"), GameSoundId = 18 }
			
		};
	}
	
}

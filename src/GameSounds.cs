/*
 * Loads the game's sound effects from Unity Resources once, at Awake, and passes them to the
 * shared sound manager held in _gameSndMgr. Each effect pairs a loaded AudioClip with a
 * GameSoundManager id, so callers play a sound by its id rather than by asset path. The music list
 * is passed along empty. preloadSoundClips must run before the two setter calls, because both
 * lists are null until it builds them.
 */
using UnityEngine;
using System.Collections.Generic;
public class GameSounds : GameMonoBehaviour {

	/// <summary>
	/// Passed to the sound manager as it is; preloadSoundClips leaves it empty.
	/// </summary>
	private List<SoundClip> Musics;
	private List<SoundClip> Fxs;

	/// <summary>
	/// Paths are relative to a Resources folder, so a clip lives at
	/// Resources/Sounds/fx/&lt;name&gt;. Resources.Load returns null for a name it cannot find, and
	/// that null is stored in the clip entry.
	/// </summary>
	const string FXS_PATH 	= "Sounds/fx/";
	const string MUSIC_PATH = "Sounds/sounds/";

	protected override void Awake ()
	{
		base.Awake ();
		preloadSoundClips ();
		_gameSndMgr.setMusics (Musics);
		_gameSndMgr.setFxs (Fxs);
	}

	private void preloadSoundClips(){
		List<string> musics = new List<string> ();
		Musics = new List<SoundClip> ();
		// Eighteen entries with distinct ids; each file name is the asset name without its
		// extension.
		Fxs = new List<SoundClip>{
			new SoundClip { AudioClip = Resources.Load<AudioClip> (FXS_PATH + "cardSlide6"), GameSoundId = GameSoundManager.FX_CARD_SLIDE },
			new SoundClip { AudioClip = Resources.Load<AudioClip> (FXS_PATH + "handleCoins2"), GameSoundId = GameSoundManager.FX_ADD_CHIPS },
			new SoundClip { AudioClip = Resources.Load<AudioClip> (FXS_PATH + "congratulations"), GameSoundId = GameSoundManager.FX_CONGRATULATION },
			new SoundClip { AudioClip = Resources.Load<AudioClip> (FXS_PATH + "time_over"), GameSoundId = GameSoundManager.FX_TIMES_OUT },
			new SoundClip { AudioClip = Resources.Load<AudioClip> (FXS_PATH + "you_lose"), GameSoundId = GameSoundManager.FX_YOU_LOSE },
			new SoundClip { AudioClip = Resources.Load<AudioClip> (FXS_PATH + "ChatMessage"), GameSoundId = GameSoundManager.FX_CHAT_ARRIVED },
			new SoundClip { AudioClip = Resources.Load<AudioClip> (FXS_PATH + "beltHandle1"), GameSoundId = GameSoundManager.FX_ANTE },
			new SoundClip { AudioClip = Resources.Load<AudioClip> (FXS_PATH + "Beep1"), GameSoundId = GameSoundManager.FX_BEEP },
			new SoundClip { AudioClip = Resources.Load<AudioClip> (FXS_PATH + "chipLay1"), GameSoundId = GameSoundManager.FX_TABLE_ACTION_CLICK },
			new SoundClip { AudioClip = Resources.Load<AudioClip> (FXS_PATH + "go"), GameSoundId = GameSoundManager.FX_GO },
			new SoundClip { AudioClip = Resources.Load<AudioClip> (FXS_PATH + "hurry_up"), GameSoundId = GameSoundManager.FX_HURRY },
			new SoundClip { AudioClip = Resources.Load<AudioClip> (FXS_PATH + "ready"), GameSoundId = GameSoundManager.FX_READY },
			new SoundClip { AudioClip = Resources.Load<AudioClip> (FXS_PATH + "switch12"), GameSoundId = GameSoundManager.FX_LOBBY_CLICK },
			new SoundClip { AudioClip = Resources.Load<AudioClip> (FXS_PATH + "click4"), GameSoundId = GameSoundManager.FX_LOBBY_CLICK2 },
			new SoundClip { AudioClip = Resources.Load<AudioClip> (FXS_PATH + "bookOpen"), GameSoundId = GameSoundManager.FX_TABLE_PLAYER_JOINED },
			new SoundClip { AudioClip = Resources.Load<AudioClip> (FXS_PATH + "Beep11"), GameSoundId = GameSoundManager.FX_TABLE_PLAYER_TURN },
			new SoundClip { AudioClip = Resources.Load<AudioClip> (FXS_PATH + "handleCoins"), GameSoundId = GameSoundManager.FX_TABLE_POT },
			new SoundClip { AudioClip = Resources.Load<AudioClip> (FXS_PATH + "Impact3"), GameSoundId = GameSoundManager.FX_PLAYER_HIT }
			
		};
	}
	
}

/*
 * Moves a hitter icon between fixed local positions keyed by seat, with -1 as the spot used when
 * there is no hitter. UpdateInfo resolves the hitter's name to a seat through the game model, and
 * moveToPosition tweens on a change or snaps when the seat is unchanged.
 */
using UnityEngine;
using System.Collections.Generic;

public class hitter : GameMonoBehaviour
{
	public GameObject hitterIcon;

	/// <summary>
	/// Keys are -1 and seats 0 to 2; a seat outside these throws in moveToPosition.
	/// </summary>
	private Dictionary<int, Vector3> hitterPositionDict;
	private int currentHitterPos;

	private const int HITTER_DEFAULT_POSITION = -1;

	private bool initialized;


	protected override void Awake()
	{
		base.Awake();
		init();
	}

	private void init()
	{
		currentHitterPos = HITTER_DEFAULT_POSITION;
		hitterPositionDict = new Dictionary<int, Vector3>();
		hitterPositionDict.Add(HITTER_DEFAULT_POSITION, new Vector3(80.4f, 374.0f, 5.0f));	//--- default position
		hitterPositionDict.Add(0, new Vector3(-90f, 249.0f, 0f));
		hitterPositionDict.Add(1, new Vector3(594.5f, -107.5f, 0f));
		hitterPositionDict.Add(2, new Vector3(-585.9f, -107.5f, 0f));
		// Set before reset, so reset's guard lets the first placement run.
		initialized = true;
		reset();
	}

	public void reset()
	{
		if (initialized)
		{
			moveToPosition(HITTER_DEFAULT_POSITION);
		}
	}

	public void UpdateInfo(GameMdl _gm)
	{
		if(_gm != null)
		{
			if (_gm.hitter != null && _gm.hitter != string.Empty)
			{
				int _hitterPos = _gm.getPlayerPositionByName(_gm.hitter);
				moveToPosition(_hitterPos);
			}
			else
			{
				moveToPosition(HITTER_DEFAULT_POSITION);
			}
		}
	}

	private void moveToPosition(int pos)
	{
		// Tweens over 1.5 s only on a change; a repeated seat re-pins the icon to its stored
		// point.
		if (!pos.Equals(currentHitterPos))
		{
			iTween.MoveTo(hitterIcon, iTween.Hash("time", 1.5f, "islocal", true, "position", hitterPositionDict[pos]));
		}
		else
		{
			hitterIcon.transform.localPosition = hitterPositionDict[currentHitterPos];
		}

		currentHitterPos = pos;
	}
}

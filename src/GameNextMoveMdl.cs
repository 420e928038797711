/*
 * Parses one offered next move, "position|type|data", into typed fields. GameMdl builds one per
 * backtick-separated entry and keys them by move type.
 */
using System;
using System.Globalization;
using UnityEngine;

public class GameNextMoveMdl
{
	public const string MOVE_TYPE_ANTE = "ante";
	public const string MOVE_TYPE_OPTOUT = "opt-out";
	public const string MOVE_TYPE_DUMP = "dump";
	public const string MOVE_TYPE_PICK = "pick";
	public const string MOVE_TYPE_WAIT = "wait";
	public const string MOVE_TYPE_CALLSHOW = "call-show";
	public const string MOVE_TYPE_SHOW = "show";

	public GameNextMoveMdl () { }

	public int position { get; set; }
	public string moveType { get; set; }
	public double amount { get; set; } // for antes or fights
	public int wait_id { get; set; }

	public void processData( string dataStr )
	{
		string[] dataArr = dataStr.Split( '|' );
		int len = dataArr.Length;
		position = int.Parse( dataArr [ 0 ] );
		moveType = dataArr [ 1 ];
		string moveData = string.Empty;
		if ( len > 2 )
		{
			moveData = dataArr[ 2 ];
		}

		switch ( moveType )
		{
			case MOVE_TYPE_WAIT:
				// A wait move stores its data as an id and clears amount.
				wait_id = int.Parse( moveData );
				amount = 0;
				break;
			case MOVE_TYPE_ANTE:
			case MOVE_TYPE_CALLSHOW:
			case MOVE_TYPE_DUMP:
			case MOVE_TYPE_OPTOUT:
			case MOVE_TYPE_PICK:
			case MOVE_TYPE_SHOW:
				// These types need a third field holding a number in invariant format; an empty
				// one makes double.Parse throw.
				amount = double.Parse( moveData, CultureInfo.InvariantCulture );
				break;
			default:
				// Unknown types leave amount and wait_id unchanged.
				Debug.Log( "========== GameNextMoveMdl | Not handling: " + moveType + " ===========" );
				break;
		}
	}
}

/*
 * Builds the client's view of one table from a comma-separated list of key=value pairs sent by the
 * server. processData clears state with initData and passes each pair to setGamePair. setGamePair
 * either parses the value itself or hands it to the smaller models for moves, players, profiles,
 * deck, results and tournament entries. The local account's seat (tp) and the watcher flag decide
 * whether the private hand is attached to a player. The read-only properties then answer questions
 * such as which action comes next or which card was just picked.
 */
using System;
using System.Globalization;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class GameMdl : BasicGameMdl
{
	public const string PARAM_RESPONSE_ID = "rsp-id";
	public const string PARAM_MSG_ID = "msgGID";
	public const string PARAM_TABLE_ID = "id";
	public const string PARAM_HAND_ID = "grid";
	public const string PARAM_TABLE_NAME = "name";
	public const string PARAM_TABLE_TYPE = "type";
	public const string PARAM_TABLE_STATUS = "ts";
	public const string PARAM_MAX_PLAYERS = "mx-pls";
	public const string PARAM_MIN_PLAYERS = "mn-pls";
	public const string PARAM_GAME_DIRECTION = "GD";
	public const string PARAM_BONUS_CARD = "CD";
	public const string PARAM_MAX_BET = "mx-bet";
	public const string PARAM_MIN_BET = "mn-bet";
	public const string PARAM_LAST_MOVE = "l-mv";
	public const string PARAM_NEXT_MOVE = "n-mv";
	public const string PARAM_PLAYERS_DETAILS = "pl-dtls";
	public const string PARAM_PROFILE = "profile";
	public const string PARAM_RML = "rml";
	public const string PARAM_WIN_METHOD = "winmethod";
	public const string PARAM_WINNER = "winner";
	public const string PARAM_WIN_DETAILS = "wtd";
	public const string PARAM_TABLE_POSITION = "tp";
	public const string PARAM_ANTE = "ante";
	public const string PARAM_HAND_DETAIL = "hand";
	public const string PARAM_DECK_DATA = "deck";
	public const string PARAM_DUMP_DATA = "dump";
	public const string PARAM_TOTAL_WON = "ptw";
	public const string PARAM_TOTAL_RAKE = "ptr";
	public const string PARAM_TOTAL_NET = "ptt";
	public const string PARAM_MJP = "mjp";
	public const string PARAM_POTS_DATA = "pots";
	public const string PARAM_POT_INFO = "accPot";
	public const string PARAM_ANTE_OVER = "ante-over";
	public const string PARAM_ELAPSED_TIME = "rt";
	public const string PARAM_TOURNY_PLAYERS = "player";
	public const string PARAM_DATE = "date";

	/// <summary>
	/// The local player's own hand, read from the "hand" key; it replaces the hand parsed from that
	/// player's public details.
	/// </summary>
	public TongitsHandsMdl myHand;
	public int elapsedTime;
	public bool tableStatusPlaying;
	public GameMdl () { }

	//************************** PROPERTIES **************************
	//------------------- PUBLIC PROPERTIES -------------------
	public int responseId { get; private set; } // rsp-id
	public int msgGID { get; private set; } // msgGID
	public int maxPlayers { get; set; }
	public int minPlayers { get; set; }
	public double maxBet { get; private set; }
	public double minBet { get; private set; }
	public GameInfoMdl gameInfo { get; private set; }
	public GameLastMoveMdl lastMove { get; set; }
	public Dictionary<string, GameNextMoveMdl> nextMoves { get; set; }
	/// <summary>
	/// Stores the given dictionary itself, so later changes the caller makes to it show through
	/// nextMoves.
	/// </summary>
	public void SetNextMoveWhenOtherPlayerJoin( Dictionary<string, GameNextMoveMdl> nm )
	{
		nextMoves = nm;
	}



	public void SetNextMovePosWhenOtherPlayerJoin( int pos )
	{
		nextMovePos = pos;
	}
	public int nextMovePos { get; set; }
	public Dictionary<int, GamePlayerMdl> players { get; set; }
	public Dictionary<int, GamePlayerProfileMdl> playersProfile { get; set; }
	public GameResultMdl gameResult { get; set; }
	public int tp { get; set; }
	public bool watcher { get; set; }
	public Dictionary<string, double> gamePots { get; set; }
	public bool anteOver { get; set; }
	public List<TournyRegisteredPlayersMdl> tournyRegisteredPlayers{ get; private set; }
	public string gameDateStr{ get; private set; }
	public double jackpot { get; set; }
	public string hitter{ get; private set; }	
	public int tutorialId { get; set;}
	/// <summary>
	/// Only these members are reset. lastMove, nextMoves, gamePots, the bets, jackpot, elapsedTime
	/// and the other fields keep values from an earlier message unless the new one carries their
	/// key. Starting as a watcher with tp -1 means the account counts as unseated until a pl-dtls
	/// name match or a tp key says otherwise.
	/// </summary>
	public void initData()
	{
		gameInfo = new GameInfoMdl();
		players = new Dictionary<int, GamePlayerMdl>();
		playersProfile = new Dictionary<int, GamePlayerProfileMdl>();
		gameResult = new GameResultMdl
		{
			declared = false
		};
		watcher = true;
		myHand = null;
		tp = -1;
		anteOver = false;
		nextMovePos = -1;
		tutorialId = -1;
	}


	public void processData( string dataStr )
	{
		initData();

		// Values cannot contain commas but may contain '=', because only the first '=' separates
		// key from value. Pairs with no '=', or with an empty key or value, are skipped.
		string[] dataArr = dataStr.Split( ',' );
		int i = 0;
		int len = dataArr.Length;
		for ( i = 0; i < len; i++ )
		{
			string data = dataArr[ i ];
			if ( 
				data != null &&
				data != string.Empty
				)
			{
				int posEqual = data.IndexOf( "=" );
				if ( posEqual >= 0 )
				{
					int afterEqual = posEqual + 1;
					string game_key = data.Substring( 0, posEqual );
					string game_value = data.Substring( afterEqual );

					if ( 
						game_key != null && game_key != string.Empty &&
						game_value != null && game_value != string.Empty
						)
					{
						setGamePair( game_key, game_value );
					}
				}
			}
		}

	}

	protected void setGamePair( string game_key, string game_value )
	{
		switch ( game_key )
		{
			case PARAM_RESPONSE_ID:
				// Numbers are read with int.Parse or invariant-culture double.Parse. A malformed
				// number throws, and the pairs after it in the message are not applied.
				responseId = int.Parse( game_value );
				break;
			case PARAM_MSG_ID:
				msgGID = int.Parse( game_value );
				break;
			case PARAM_TABLE_ID:
				tableId = int.Parse( game_value );
				break;
			case PARAM_HAND_ID:
				handId = int.Parse( game_value );
				break;
			case PARAM_TABLE_NAME:
				gameInfo.tableName = game_value;
				break;
			case PARAM_TABLE_TYPE:
				gameInfo.type = int.Parse( game_value );
				break;
			case PARAM_TABLE_STATUS:
				// Any value other than 1 counts as not playing.
				tableStatusPlaying = ( int.Parse( game_value ) == 1 ) ? true : false;
				break;
			case PARAM_MAX_PLAYERS:
				maxPlayers = int.Parse( game_value );
				break;
			case PARAM_MIN_PLAYERS:
				minPlayers = int.Parse( game_value );
				break;
			case PARAM_GAME_DIRECTION:
				// Direction 1 is clockwise with bonus card "A"; any other number is
				// counter-clockwise with "K".
				gameInfo.gameDirection = ( int.Parse( game_value ) == 1 ) ? GameInfoMdl.GAME_DIRECTION_CLOCKWISE : GameInfoMdl.GAME_DIRECTION_COUNTER_CLOCKWISE;
				gameInfo.bonusCard = ( gameInfo.gameDirection == GameInfoMdl.GAME_DIRECTION_CLOCKWISE ) ? GameInfoMdl.BONUS_CARD_ACE : GameInfoMdl.BONUS_CARD_KING;
				break;
			case PARAM_BONUS_CARD:
				// validCardId accepts "__", so a facedown id still creates a direction card,
				// marked facedown.
				if ( 
					game_value != string.Empty &&
					game_value.Length == 2 && 
					CardMdl.validCardId( game_value ) 
				)
				{
					CardMdl bonusCard = new CardMdl();
					bonusCard.cardId = game_value;
					gameInfo.gameDirectionCard = bonusCard;
				}
				break;
			case PARAM_MAX_BET:
				maxBet = double.Parse( game_value, CultureInfo.InvariantCulture );
				break;
			case PARAM_MIN_BET:
				minBet = double.Parse( game_value, CultureInfo.InvariantCulture );
				break;
			case PARAM_LAST_MOVE:
				lastMove = new GameLastMoveMdl();
				lastMove.processData( game_value );
				break;
			case PARAM_NEXT_MOVE:
				// Entries are backtick-separated and keyed by move type, so two entries with the
				// same type make Add throw. nextMovePos ends as the position of the last entry.
				string[] nextMovesArr = game_value.Split( '`' );
				nextMoves = new Dictionary<string, GameNextMoveMdl>();
				nextMovePos = -1;
				foreach ( string nextMoveStr in nextMovesArr )
				{
					GameNextMoveMdl oNextMove = new GameNextMoveMdl();
					oNextMove.processData( nextMoveStr );
					nextMoves.Add( oNextMove.moveType, oNextMove );
					nextMovePos = oNextMove.position;
				}
				break;
			case PARAM_PLAYERS_DETAILS:
				string[] playerDetailArr = game_value.Split( '`' );
				players = new Dictionary<int, GamePlayerMdl>();
				foreach ( string playerDetailStr in playerDetailArr )
				{
					GamePlayerMdl oPlayer = new GamePlayerMdl();
					oPlayer.processData( playerDetailStr );
					players.Add( oPlayer.position, oPlayer );

					// The first player whose name matches the logged-in username, ignoring case,
					// becomes the local seat; a later tp key can still override it.
					if ( 
						tp == -1 && 
						Singleton<AccountProfile>.Instance.logged &&
						string.Equals( Singleton<AccountProfile>.Instance.username, oPlayer.playerName, StringComparison.OrdinalIgnoreCase )
					)
					{
						watcher = false;
						tp = oPlayer.position;
					}
				}

				// setMyHandOnReady is called after each of players, tp and hand is set, so the
				// private hand gets attached whatever order those keys arrive in.
				setMyHandOnReady();
				break;
			case PARAM_PROFILE:
				string[] profileDetailArr = game_value.Split( '`' );
				playersProfile = new Dictionary<int, GamePlayerProfileMdl>();
				foreach ( string profileDetailStr in profileDetailArr )
				{
					GamePlayerProfileMdl oProfile = new GamePlayerProfileMdl();
					oProfile.processData( profileDetailStr );
					playersProfile.Add( oProfile.position, oProfile );
				}
				break;
			case PARAM_RML:
				gameInfo.rml = double.Parse( game_value, CultureInfo.InvariantCulture );
				break;
			case PARAM_WIN_METHOD:
				gameResult.winMethod = int.Parse( game_value );
				break;
			case PARAM_WINNER:
				gameResult.processWinnerData( game_value );
				break;
			case PARAM_WIN_DETAILS:
				gameResult.processWtdData( game_value );
				break;
			case PARAM_TABLE_POSITION:
				tp = int.Parse( game_value );
				// Any negative tp makes the client a watcher.
				watcher = ( tp >= 0 ) ? false : true;

				setMyHandOnReady();

				break;
			case PARAM_ANTE:
				gameInfo.ante = double.Parse( game_value, CultureInfo.InvariantCulture );
				break;
			case PARAM_HAND_DETAIL:
				myHand = new TongitsHandsMdl();
				myHand.processData( game_value );
				myHand.SetMyHandSTR( game_value );
				setMyHandOnReady();
				break;
			case PARAM_DECK_DATA:
				gameInfo.deckInfo.processDeckData( game_value );
				break;
			case PARAM_DUMP_DATA:
				gameInfo.deckInfo.processDumpData( game_value );
				break;
			case PARAM_TOTAL_WON:
				gameResult.TotalWon =  double.Parse( game_value, CultureInfo.InvariantCulture );
				break;
			case PARAM_TOTAL_RAKE:
				gameResult.TotalRake =  double.Parse( game_value, CultureInfo.InvariantCulture );
				break;
			case PARAM_TOTAL_NET:
				gameResult.TotalNet = double.Parse( game_value, CultureInfo.InvariantCulture );
				break;
			case PARAM_MJP:
				gameInfo.mjp_fee = double.Parse( game_value, CultureInfo.InvariantCulture );
				break;
			case PARAM_POTS_DATA:
				// Pots are apostrophe-separated "name|amount" entries keyed by name; empty entries
				// between separators are skipped.
				string[] potArr = game_value.Split( '\'' );
				gamePots = new Dictionary<string, double>();
				foreach ( string potStr in potArr )
				{
					if ( potStr != string.Empty )
					{
						string[] potData = potStr.Split( '|' );
						double dPotAmount = double.Parse( potData[ 1 ], CultureInfo.InvariantCulture );
						gamePots.Add( potData[ 0 ], dPotAmount );
					}
				}
				break;
			case PARAM_POT_INFO:
				// The value is "amount|hitter". The amount is also copied into
				// gameInfo.game_jackpot, and hitter is empty when there is no second field.
				string[] gameJContri_hitter = game_value.Split( '|' );
				jackpot = gameJContri_hitter.Length >0 ? System.Convert.ToDouble(gameJContri_hitter[0], CultureInfo.InvariantCulture) : 0;
				hitter = gameJContri_hitter.Length > 1 ? gameJContri_hitter[1] : string.Empty;
				gameInfo.game_jackpot = jackpot;
				break;
			case PARAM_ANTE_OVER:
				anteOver = ( game_value == "yes" ) ? true : false;
				break;
			case PARAM_ELAPSED_TIME:
				// The value is floored, divided by 1000, then reduced by 2 with a floor of 0.
				// Convert.ToInt32 rounds halves to even, so "12500" gives 12.5, then 10.5, then
				// 10.
				double elapsedTimeFloor = Math.Floor (double.Parse (game_value, CultureInfo.InvariantCulture)) / 1000;
				elapsedTimeFloor = elapsedTimeFloor >2 ? elapsedTimeFloor - 2 : 0;
				elapsedTime = System.Convert.ToInt32( elapsedTimeFloor );
					break;
			case PARAM_TOURNY_PLAYERS:
				// Registered players are pipe-separated; empty entries are skipped.
				string[] tournyPlayerArr = game_value.Split( '|' );
				tournyRegisteredPlayers = new List<TournyRegisteredPlayersMdl>();
				foreach ( string tournyPlayerStr in tournyPlayerArr )
				{
					if ( tournyPlayerStr != string.Empty )
					{
						TournyRegisteredPlayersMdl oTournyPlayer = new TournyRegisteredPlayersMdl();
						oTournyPlayer.processData( tournyPlayerStr );
						tournyRegisteredPlayers.Add( oTournyPlayer );
					}
				}

				break;
			case PARAM_DATE:
				gameDateStr = game_value;
				break;
			default:
				break;
		}
	}

	public string gameDateFormated
	{
		get
		{
			string tourneyDateTimeFormat = "MMM,dd yyyy hh:mm tt";
			DateTime tourneyDateTime;
			// Parsing uses the current culture. When it fails, tourneyDateTime is
			// DateTime.MinValue, so the result is the short time string for midnight.
			DateTime.TryParseExact ( gameDateStr, tourneyDateTimeFormat, null, System.Globalization.DateTimeStyles.None, out tourneyDateTime );
			return tourneyDateTime.ToShortTimeString ();
		}
	}

	public DateTime gameDatetime
	{
		get
		{
			string tourneyDateTimeFormat = "MMM,dd yyyy hh:mm tt";
			DateTime tourneyDateTime;
			// Returns DateTime.MinValue when gameDateStr does not match the format.
			DateTime.TryParseExact ( gameDateStr, tourneyDateTimeFormat, null, System.Globalization.DateTimeStyles.None, out tourneyDateTime );
			return tourneyDateTime;
		}
	}

	protected void setMyHandOnReady() // only set my hand when tp>=0 & players & myHand
	{
		if (
			!watcher &&
			tp >= 0 &&
			players != null &&
			players.ContainsKey( tp ) &&
				myHand != null
			)
		{
			// Replaces the hand parsed from pl-dtls with myHand.
			players[ tp ].setTongitsHand( myHand );
		}
	}

	public int nextMoveType
	{
		get
		{
			// Keys are checked in a fixed priority: ante 1, pick 2, dump 3, call-show or show 4,
			// otherwise -1. PARAM_ANTE and PARAM_DUMP_DATA hold the same strings as the ante and
			// dump move types. When both pick and dump are offered, the result is 2.
			int moveType = -1;
			if ( nextMoves != null && nextMoves.Count > 0 )
			{
				if ( nextMoves.ContainsKey( PARAM_ANTE ) )
				{
					moveType = 1;
				}
				else if ( nextMoves.ContainsKey( GameNextMoveMdl.MOVE_TYPE_PICK ) )
				{
					moveType = 2;
				}
				else if ( nextMoves.ContainsKey( PARAM_DUMP_DATA ) )
				{
					moveType = 3;
				}
				else if ( 
					nextMoves.ContainsKey( GameNextMoveMdl.MOVE_TYPE_CALLSHOW ) || 
					nextMoves.ContainsKey( GameNextMoveMdl.MOVE_TYPE_SHOW ) 
				)
				{
					moveType = 4;
				}
			}

			return moveType;
		}
	}

	public string nextMoveAction
	{
		get
		{
			// Uses the same priority as nextMoveType; offers that hold only wait or opt-out give
			// "WAIT".
			string moveAction = "WAIT";
			if ( nextMoves != null && nextMoves.Count > 0 )
			{
				if ( nextMoves.ContainsKey( PARAM_ANTE ) )
				{
					moveAction = "ANTE";
				}
				else if ( nextMoves.ContainsKey( GameNextMoveMdl.MOVE_TYPE_PICK ) )
				{
					moveAction = "PICK CARD";
				}
				else if ( nextMoves.ContainsKey( PARAM_DUMP_DATA ) )
				{
					moveAction = "DUMP CARD";
				}
				else if ( 
					nextMoves.ContainsKey( GameNextMoveMdl.MOVE_TYPE_CALLSHOW ) || 
					nextMoves.ContainsKey( GameNextMoveMdl.MOVE_TYPE_SHOW ) 
				)
				{
					moveAction = "FIGHT/FOLD";
				}
			}

			return moveAction;
		}
	}

	public GamePlayerMdl MyPlayerInstance{
		get {
			// For a seated player, tp must be a key in players, otherwise the indexer throws
			// KeyNotFoundException.
			return watcher?null:players[tp];}

	}
	public GamePlayerProfileMdl MyPlayerProfileInstance{
		get {
			// The same rule applies to playersProfile: a seat without a profile entry throws.
			return watcher?null:playersProfile[tp];}
	}
	public GamePlayerMdl getPlayerInstance( int seatPos )
	{
		// Returns null instead of throwing when the seat has no player.
		if ( players.ContainsKey( seatPos ) )
		{
			return players[ seatPos ];
		}
		return null;
	}

	public GamePlayerProfileMdl getPlayerProfileInstance( int seatPos )
	{
		if ( playersProfile.ContainsKey( seatPos ) )
		{
			return playersProfile[ seatPos ];
		}
		return null;
	}

	public string gridRowPlayers
	{
		get
		{
			// Formats occupancy such as "2/4"; a null player map counts as 0.
			return ( players == null ) ? "0/" + maxPlayers.ToString() : players.Count.ToString() + "/" + maxPlayers.ToString();
		}
	}

	public int getPlayerPositionByName( string plyrName )
	{
		int position = -1;
		if ( 
			plyrName != null && 
			plyrName != string.Empty && 
			players.Count > 0 )
		{
			// The match ignores case and takes the first hit in dictionary enumeration order. With
			// no match, the default pair has a null Value, giving -1.
			GamePlayerMdl mdl = players.FirstOrDefault( x =>
			{
				return string.Equals(x.Value.playerName, plyrName, StringComparison.OrdinalIgnoreCase);
			}).Value;
			position = ( mdl != null ) ? mdl.position : -1;
		}

		return position;
	}

	public CardMdl pickedDeckCard
	{
		get
		{
			CardMdl picked_deck_card = null;
			// Reports the card picked in the last move. lastMove must be non-null here. A
			// dump-pile pick is read from the move record. A deck pick is returned only when the
			// local seat is the one due to move next.
			if ( 
				!watcher &&
				lastMove.moveType == GameLastMoveMdl.MOVE_TYPE_PICK 
				)
			{
				if ( 
					lastMove.picked_from == GameLastMoveMdl.PICK_DECK 
				)
				{
					if ( 
						MyPlayerInstance != null &&
						tp == nextMovePos &&
						MyPlayerInstance.tongits_hand != null && 
						MyPlayerInstance.tongits_hand.playerPlayHand.cards.Count > 0 
						)
					{
						// since last card in connects is the picked card from deck we need to get it back
						picked_deck_card = new CardMdl();
						picked_deck_card.cardId = MyPlayerInstance.tongits_hand.playerPlayHand.lastCardId;
					}
				}
				else if ( 
					lastMove.picked_from == GameLastMoveMdl.PICK_DUMP
				)
				{
					picked_deck_card = new CardMdl();
					picked_deck_card.cardId = lastMove.picked_card;
				}
			}
			return picked_deck_card;
		}
	}
}

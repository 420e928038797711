/*
 * Keeps the table's info panel in step with the latest game model: ante, remaining deck count,
 * table name, hand id, jackpot, play direction, bonus card and the discard pile. UpdateInfo is the
 * single entry point. It writes text through setter-only properties, picks sprites from
 * _infoSprites, and animates one shared card, _gameCard, between the deck, the discard slot and a
 * seat to replay the last pick or dump. A coroutine holds back the new top discard until that
 * flight ends, and Delete clears the button listeners added in Awake and initDumpcards.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class GameInfo : GameMonoBehaviour
{

	/// <summary>
	/// Indices into _infoSprites; bonus and direction sprites share the one array, so it needs at
	/// least four entries in this order.
	/// </summary>
	private const int GAME_BONUS_ACE = 0;
	private const int GAME_BONUS_KING = 1;

	private const int GAME_DIRECTION_CLOCKWISE = 2;
	private const int GAME_DIRECTION_COUNTERCLOCKWISE = 3;

	public Image _gameDirection;
	public Image _gameBonus;
	public Text _deckCardsTxt;
	public Text _anteTxt;
	public Text _handIdTxt;
	public Text _tableNameTxt;
	public Text _jackpotTxt;
	public Button _leaveBtn;
	public Button _lobbyBtn;
	public Card _lastDumpCard;
	public Card _gameCard;
	public Sprite[] _infoSprites;
	public UnityAction leaveBtnEvent;
	public UnityAction lobbyBtnEvent;

	public Card[] _dumpedCards;
	public GameObject _dumpedCardsContainer;
	/// <summary>
	/// Local y of the discard pile overlay when slid off screen and when shown; both tweens in
	/// initDumpcards move between these two values.
	/// </summary>
	const float _dumpContainerHidePosY = 420f; 
	const float _dumpContainerShowPosY = 0f; 


	Vector3 DUMP_CARD_POS = new Vector3(-514.7f, 345.3f, 0);
	Vector3 DECK_CARD_POS = new Vector3(-437.9f, 345.3f, 0);
	/// <summary>
	/// Local position each seat's card flies to or from, keyed by seat 0, 1 and 2 and filled in
	/// init, so a last move from any other seat throws KeyNotFoundException.
	/// </summary>
	Dictionary<int, Vector3> PLAYER_CARD_POS = new Dictionary<int, Vector3>(3);
	float dealCardAnimationTime = 1f;
	float dealCardAnimationDelay = 0.3f;

	protected override void Awake()
	{
		base.Awake();
		_lobbyBtn.onClick.AddListener (() => {
			if (lobbyBtnEvent != null) {
				lobbyBtnEvent ();
			}
		});

		_leaveBtn.onClick.AddListener (() => {
			if (leaveBtnEvent != null) {
				leaveBtnEvent ();
			}
		});

		init ();
	}

	/// <summary>
	/// Must run only once, because Dictionary.Add throws on a seat key that is already present.
	/// </summary>
	void init ()
	{
		_gameDirection.sprite = _infoSprites [GAME_DIRECTION_CLOCKWISE];
		_gameBonus.sprite = _infoSprites [GAME_BONUS_ACE];

		anteTxt = 0;
		handId = "-";
		deckCardsTxt = 0;
		tableName = "-";
		jackpot = 0;

		initDumpcards ();

		PLAYER_CARD_POS.Add (0, new Vector3 (83.5f, 265.2f, 0));
		PLAYER_CARD_POS.Add (1, new Vector3 (412f, -93f, 0));
		PLAYER_CARD_POS.Add (2, new Vector3 (-411f, -93f, 0));

		initDeckPickCard ();
	}

	void initDeckPickCard ()
	{
		// Hides the shared card face down at the deck; both move tweens name this method as their
		// oncomplete, so iTween reaches it by name and renaming it would leave the card showing
		// after a move.
		_gameCard.gameObject.SetActive (false);
		_gameCard.transform.localPosition = DECK_CARD_POS;
		_gameCard.setCard = "__";

	}

	void initDumpcards ()
	{
		Vector3 posOffset = _dumpedCardsContainer.transform.localPosition;

		_dumpedCardsContainer.transform.localPosition = new Vector3 (posOffset.x, _dumpContainerHidePosY, posOffset.z);

		// Clicking the top discard activates the overlay and slides it to y 0 over half a second;
		// clicking the overlay slides it back to 420 but leaves it active.
		_lastDumpCard.GetComponent<Button> ().onClick.AddListener (() => {
			_dumpedCardsContainer.SetActive (true);
			iTween.MoveTo (_dumpedCardsContainer, iTween.Hash ("y", _dumpContainerShowPosY, "time", .5f, "islocal", true));
		});

		_dumpedCardsContainer.GetComponent<Button> ().onClick.AddListener (() => {
			iTween.MoveTo (_dumpedCardsContainer, iTween.Hash ("y", _dumpContainerHidePosY, "time", .5f, "islocal", true));
		});

		hideAllDumpCards ();
	}

	void hideAllDumpCards ()
	{
		for (int i = 0; i < _dumpedCards.Length; i++) {
			_dumpedCards [i].setCard = "__";
			_dumpedCards [i].gameObject.SetActive (false);
		}
	}

	/// <summary>
	/// Hides every slot first so cards from a longer earlier pile do not linger; assumes
	/// dumpedCards.Count never exceeds _dumpedCards.Length. No list shows an empty pile.
	/// </summary>
	void updateDumpedCards (List<CardMdl> dumpedCards)
	{
		hideAllDumpCards ();

		int cardCount = (dumpedCards != null) ? dumpedCards.Count : 0;

		for (int i = 0; i < cardCount; i++) {
			CardMdl dc = dumpedCards [i];
			_dumpedCards [i].setCard = dc.cardId;
			_dumpedCards [i].gameObject.SetActive (true);
		}
	}

	int deckCardsTxt {
		set {
			_deckCardsTxt.text = (value > 0) ? value.ToString () : "--";
		}
	}

	double anteTxt {
		set {
			_anteTxt.text = (value > 0) ? toCurrencyFormat (value) : "Free Arena";
		}
	}

	string handId {
		set {
			_handIdTxt.text = value;
		}
	}

	double jackpot {
		set {
			// Any value at or below zero is shown as a formatted zero.
			_jackpotTxt.text = (value > 0) ? toCurrencyFormat (value) : toCurrencyFormat (0);
		}
	}

	string tableName {

		set {
			_tableNameTxt.text = value;
		}
	}

	public void UpdateInfo (GameMdl gmMdl)
	{
		anteTxt = gmMdl.gameInfo.ante;
		// Falls back to 0, which the setter shows as "--", when deck info is missing or the deck
		// is empty.
		deckCardsTxt = ((gmMdl.gameInfo != null) && (gmMdl.gameInfo.deckInfo != null) && (gmMdl.gameInfo.deckInfo.deck_remains > 0)) ? gmMdl.gameInfo.deckInfo.deck_remains : 0;
		tableName = gmMdl.gameInfo.tableName;
		handId = gmMdl.handIdStr;
		jackpot = gmMdl.gameInfo.game_jackpot;

		// Any direction other than clockwise shows counterclockwise.
		_gameDirection.sprite = (gmMdl.gameInfo.gameDirection == GameInfoMdl.GAME_DIRECTION_CLOCKWISE) ? _infoSprites [GAME_DIRECTION_CLOCKWISE] : _infoSprites [GAME_DIRECTION_COUNTERCLOCKWISE];

		// Only "A" picks the ace sprite; any other value shows the king.
		_gameBonus.sprite = (gmMdl.gameInfo.bonusCard == "A") ? _infoSprites [GAME_BONUS_ACE] : _infoSprites [GAME_BONUS_KING];

		if (gmMdl.lastMove != null) {
			// A discard still flying gives way to this newer state.
			StopCoroutine ("setLastDumpCard");
			// For any move other than a dump, the top discard is set at once from the last element
			// of dumped_cards, or face down when the pile is empty; a dump waits for the flying
			// card to land.
			if (gmMdl.lastMove.moveType != "dump") {
				_lastDumpCard.setCard = ((gmMdl.gameInfo.deckInfo.dumped_cards != null) && (gmMdl.gameInfo.deckInfo.dumped_cards.Count > 0)) ? gmMdl.gameInfo.deckInfo.dumped_cards [gmMdl.gameInfo.deckInfo.dumped_cards.Count - 1].cardId : "__";
			} else {
				StartCoroutine ("setLastDumpCard", gmMdl.gameInfo.deckInfo.dumped_card);
			}
		}

		updateDumpedCards (gmMdl.gameInfo.deckInfo.dumped_cards); 

		updatePickCard (gmMdl.lastMove);
	}

	void updatePickCard (GameLastMoveMdl lmv)
	{
		initDeckPickCard ();

		if (lmv != null) {
			if (lmv.moveType == "pick") {
				_gameSndMgr.PlayFx (GameSoundManager.FX_CARD_SLIDE);
				// A card from the deck is shown face down; one from the discard pile face up.
				if (lmv.picked_from == GameLastMoveMdl.PICK_DECK) {
					_gameCard.transform.localPosition = DECK_CARD_POS;
					_gameCard.setCard = "__";
				} else if (lmv.picked_from == GameLastMoveMdl.PICK_DUMP) {
					_gameCard.transform.localPosition = DUMP_CARD_POS;
					_gameCard.setCard = lmv.picked_card;
				}
				_gameCard.gameObject.SetActive (true);

				// Example: a pick from the deck by seat 1 starts face down at DECK_CARD_POS and,
				// after 0.3 s, moves over 1 s to (412, -93).
				iTween.MoveTo (_gameCard.gameObject, iTween.Hash ("position", PLAYER_CARD_POS [lmv.position], "time", 
					dealCardAnimationTime, "islocal", true, 
					"oncomplete", "initDeckPickCard", "oncompletetarget", gameObject, "delay", dealCardAnimationDelay));
			} else if (lmv.moveType == "dump") {
				_gameSndMgr.PlayFx (GameSoundManager.FX_CARD_SLIDE);
				// A dump runs the same flight in reverse, from the seat to the discard slot, with
				// the dumped card face up.
				_gameCard.transform.localPosition = PLAYER_CARD_POS [lmv.position];
				_gameCard.setCard = lmv.dump_card;
				_gameCard.gameObject.SetActive (true);

				iTween.MoveTo (_gameCard.gameObject, iTween.Hash ("position", DUMP_CARD_POS, "time", 
					dealCardAnimationTime, "islocal", true, 
					"oncomplete", "initDeckPickCard", "oncompletetarget", gameObject, "delay", dealCardAnimationDelay));
			}
		}
	}

	IEnumerator setLastDumpCard (string dumped_card)
	{
		// Waits 0.3 + 1 = 1.3 s, so the new top discard appears as the tweened card arrives;
		// UpdateInfo can stop it by name only because it is started by name.
		float delayTime = dealCardAnimationDelay + dealCardAnimationTime;
		yield return new WaitForSeconds (delayTime);
		_lastDumpCard.setCard = dumped_card;
	}

	public override void Delete ()
	{
		base.Delete ();
		_lobbyBtn.onClick.RemoveAllListeners ();
		_leaveBtn.onClick.RemoveAllListeners ();
		_lastDumpCard.GetComponent<Button> ().onClick.RemoveAllListeners ();
		_dumpedCardsContainer.GetComponent<Button> ().onClick.RemoveAllListeners ();
	}
}

/*
 * Draws a hand model as pooled card objects under a panel. UpdateInfo clears the panel, sorts the
 * model by orderType, and then builds one of two views. A display hand uses small cards that the
 * panel's layout group arranges. A playing hand uses full interactive cards placed by hand in a
 * row. Each interactive card reports selection to onCardSelected, which forwards the whole
 * selected set through onCardSelectedEvent. A Button on the panel, when present, forwards the
 * stored hand model through onHandClickEvent; highlightHand switches it on and off for display
 * hands.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using EZ_Pooling;
using UnityEngine.Events;

public class hand : GameMonoBehaviour
{

	public GameObject handPanel;
	/// <summary>
	/// Compared against TongitsHandMdl.SORT_ORDER_RANK, so any other value sorts by suit; Awake
	/// sets it to 1.
	/// </summary>
	public int orderType; //1 - order by rank; 0 - order by suit

	/// <summary>
	/// Last model passed to UpdateInfo, read by the panel click handler, curHand and orderHand.
	/// </summary>
	private TongitsHandMdl _hand;
	public Transform _card;
	public Transform _cardSmall;

	/// <summary>
	/// Chooses between interactive full-size cards laid out manually and small display cards.
	/// </summary>
	public bool isPlayingHand;
	/// <summary>
	/// Together with isPlayingHand, makes cards start 200 units lower and rise into place;
	/// UpdateInfo clears it, so only one render animates.
	/// </summary>
	public bool handStart;

	public bool isNewMeld;
	public UnityAction<List<Card>> onCardSelectedEvent;
	public UnityAction<TongitsHandMdl> onHandClickEvent;

	/// <summary>
	/// Holds only the interactive cards, so onCardSelected can filter them for the selected ones.
	/// </summary>
	private List<Card> _cardsList;

	protected override void Awake()
	{
		base.Awake();
		orderType = 1;
		_cardsList = new List<Card>();

		initClickEvent();
	}

	private void initClickEvent()
	{
		if (handPanel.GetComponent<Button>() != null)
		{
			handPanel.GetComponent<Button>().onClick.AddListener(() => {
				// Clicks before the first UpdateInfo do nothing, because _hand is still null.
				if (onHandClickEvent != null && _hand != null)
				{
					onHandClickEvent.Invoke(_hand);
				}
			});
		}
	}

	void Start()
	{

	}

	public void UpdateInfo(TongitsHandMdl hand, Dictionary<string, CardMdl> connectsDict = null, bool isNewHand = false)
	{
		// Pooled children from the previous render are despawned first; without this, old and new
		// cards would pile up in the panel.
		emptygridPanel();

		_hand = hand;
		// Dropped even when the new hand is empty, since these cards were just despawned.
		if (_cardsList != null && _cardsList.Count > 0)
		{
			_cardsList.Clear();
		}

		if (_hand != null && _hand.cards != null && _hand.cards.Count > 0)
		{
			if (_hand != null && _hand.cards.Count > 0)
			{
				// Sorting changes the model itself, so curHand also exposes the sorted order.
				if (orderType == TongitsHandMdl.SORT_ORDER_RANK)
					_hand.sortCards(TongitsHandMdl.SORT_ORDER_RANK);
				else
					_hand.sortCards(TongitsHandMdl.SORT_ORDER_SUIT);
			}

			float cardsStartPosX = 0f;
			float cardsStartPosY = !handStart ? 0f :-200f;
			float stackOffsetX = 60f;

			if (isPlayingHand)
			{
				// Disabled so the layout group does not override the localPosition values set
				// below.
				handPanel.GetComponent<HorizontalLayoutGroup>().enabled = false;
			}

			if (handPanel.GetComponent<Button>() != null)
			{
				handPanel.GetComponent<Button>().interactable = !isPlayingHand;
				handPanel.GetComponent<Button>().enabled = false;
			}

			foreach (CardMdl cardObj in _hand.cards)
			{
				if(!isPlayingHand)
				{
					Transform tr = EZ_PoolManager.Spawn(_cardSmall, Vector3.zero, Quaternion.identity);
					Card cardComponent = tr.GetComponent<Card>();
					cardComponent.setCard = cardObj.cardId;
					tr.localScale = new Vector3(0.6f, 0.6f, 0f);
					tr.SetParent(handPanel.transform);

					// Small cards animate in either for a whole new hand or only for cards whose
					// id is a key in connectsDict.
					if(isNewHand)
					{
						cardComponent.animateToHandSet();
					}
					else if (connectsDict != null && connectsDict.ContainsKey(cardObj.cardId))
					{
						cardComponent.animateToHandSet();
					}
				}
				else
				{
					Transform tr = EZ_PoolManager.Spawn(_card, Vector3.zero, Quaternion.identity);
					Card cardComponent = tr.GetComponent<Card>();
					cardComponent.setCard = cardObj.cardId;
					tr.localScale = new Vector3(0.6f, 0.6f, 0f);
					tr.SetParent(handPanel.transform);
					tr.localPosition = new Vector3(cardsStartPosX, cardsStartPosY, 0f);

					// Cards sit 60 apart: x = 0, 60, 120, and so on.
					cardsStartPosX += stackOffsetX;

					cardComponent.setAsInteractive = true;
					cardComponent.onCardSelectedEvent = onCardSelected;

					_cardsList.Add(cardComponent);
				}
			}

			if(isPlayingHand && handStart)
			{
				float _time = 0.1f;
				float _delay = 0f;
				for(int i = 0; i < handPanel.transform.childCount; i++)
				{
					// Staggered rise to y 0: card i starts after 0.1 × i seconds, so the fifth
					// card (i = 4) starts at 0.4 s and each takes 0.2 s.
					_delay = 0.1f * i; 
					_time = 0.2f;
					iTween.MoveTo(handPanel.transform.GetChild(i).gameObject, 
					              iTween.Hash("y",0f,
					            		"delay", _delay, "time", _time,
					            		"islocal", true, "easetype", iTween.EaseType.easeOutBack));
				}
				handStart = false;
			}

		}
	}

	public void focusPickedCard(CardMdl pickedCrd)
	{
		for (int i = 0; i < handPanel.transform.childCount; i++)
		{
			GameObject cardGO = handPanel.transform.GetChild(i).gameObject;
			// Matched by cardId; the break means only the first match animates, jumping 30 up
			// after 0.5 s and easing back down.
			if(cardGO.GetComponent<Card>().cardId == pickedCrd.cardId)
			{
				iTween.MoveFrom(handPanel.transform.GetChild(i).gameObject, 
				                iTween.Hash("y", 30f,"delay", .5f,
				            		"time", 0.1f,
				            		"islocal", true, "easetype", iTween.EaseType.easeOutBack));
				break;
			}
		}
	}

	private void onCardSelected(CardMdl crdMdl)
	{
		if (onCardSelectedEvent != null && _hand != null && _hand.cards != null)
		{
			// The full set of selected cards is sent, not just the card that changed.
			List<Card> selectedCardList = _cardsList.FindAll(x => x.selected);
			onCardSelectedEvent.Invoke(selectedCardList);
		}
	}

	public TongitsHandMdl curHand
	{
		get {return _hand;}
	}

	public override void Delete()
	{
		base.Delete();
	}

	private void emptygridPanel()
	{
		despawnChildren(handPanel.transform);
	}

	public void orderHand(int _orderType)
	{
		orderType = _orderType;
		// Re-renders from the stored model with default arguments, so small cards get no entry
		// animation.
		UpdateInfo(_hand);
	}

	public void highlightHand(bool h = true)
	{
		// Only display hands with a Button can be highlighted.
		if (!isPlayingHand && handPanel.GetComponent<Button>() != null)
		{
			if (h)
			{
				handPanel.GetComponent<Button>().interactable = true;
				handPanel.GetComponent<Button>().enabled = true;
			}
			else
			{
				handPanel.GetComponent<Button>().interactable = false;
				handPanel.GetComponent<Button>().enabled = false;
			}
		}
	}
}

/*
 * Tracks the draw deck and the discard pile from pipe-separated server strings. It keeps the top
 * discard id and the parsed pile of cards.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DeckInfoMdl
{
	public string dumped_card;
	public DeckInfoMdl()
	{
		deck_card = string.Empty;
		deck_remains = 0;
		dumped_cards = new List<CardMdl>();
		dumped_card = CardMdl.FACEDOWN_CARD;
	}

	public string deck_card { get; private set; }
	public int deck_remains { get; private set; }
	public List<CardMdl> dumped_cards { get; private set; }

	public void processDeckData( string dataStr )
	{
		// Expects "card|count"; for example, "__|24" sets deck_card to "__" and deck_remains to
		// 24.
		string[] dataArr = dataStr.Split( '|' );
		deck_card = dataArr[ 0 ];
		deck_remains = int.Parse( dataArr[ 1 ] );
	}

	public void processDumpData( string dataStr )
	{
		if ( 
			dataStr != null && 
			dataStr.Substring( 0, 4 ) != "null" 
		)
		{
			string[] dataArr = dataStr.Split( '|' );
			if ( 
				dataArr[ 0 ] != null && 
				dataArr[ 0 ] != "null" 
			)
			{
				// An id that fails validCardId is stored as facedown instead.
				dumped_card = CardMdl.validCardId( dataArr[ 0 ] ) ? dataArr[ 0 ] : CardMdl.FACEDOWN_CARD;
			}

			Debug.Log( "**************** DUMPED CARD: " + dumped_card );
			Debug.Log( "**************** STRING: " + dataStr );

			if ( 
				dataArr[ 1 ] != null && 
				dataArr[ 1 ] != "null"
			)
			{
				// Pile ids are apostrophe-separated. The list is replaced rather than appended to,
				// and empty, facedown, "null" or invalid ids are dropped.
				string[] dumpedCardsArr = dataArr[ 1 ].Split( '\'' );
				dumped_cards = new List<CardMdl>();
				foreach ( string cardId in dumpedCardsArr )
				{
					if ( 
						cardId != string.Empty &&
						cardId != CardMdl.FACEDOWN_CARD &&
						cardId != "null" &&
						CardMdl.validCardId( cardId )
					)
					{
						CardMdl card = new CardMdl();
						card.cardId = cardId;
						dumped_cards.Add( card );
					}
				}
			}
		}
	}
}

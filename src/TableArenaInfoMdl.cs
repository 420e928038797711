/*
 * Plain holder for one table's view state: ids, the viewer's points and turn timer, the opponents'
 * avatar sprites and card counts. watcher starts as true.
 */
using UnityEngine;

public class TableArenaInfoMdl 
{
	public int tableId;
	public string tableName;
	public bool watcher = true;
	public int myPoints;
	public int myTurnTimer;
	public Sprite vs1AvatarProfileSprite;
	public Sprite vs2AvatarProfileSprite;
	public Sprite vs3AvatarProfileSprite;
	public int vs1ttlCards;
	public int vs2ttlCards;

	public bool timedOut;
}

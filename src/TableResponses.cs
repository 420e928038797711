/// <summary>
/// One queued table response of TableManager. A result or an ante-over response holds the queue
/// (_yield) for as long as the table shows it (_time seconds), so the next one waits.
/// </summary>
public class TableResponses
{
	/// <summary>The table's versus display (Animator state) and its result pause plus summary.</summary>
	public const float ANTE_OVER_SECONDS = 1f;
	public const float RESULT_SECONDS = 6.5f;

	public ResponseCommand resp;
	public GameMdl gm;
	public GameMessage GameMessage;
	public int cmdResult;
	public int cmdProperty;
	public bool _yield;
	public bool _yieldStatus;
	public float _time;

	public void setTableResponse(ResponseCommand resp)
	{
		this.resp = resp;
		this.gm = resp.gameMdlProperty;
		this.GameMessage = resp.gameMdlMessage;
		this.cmdResult = resp.commandRst;
		this.cmdProperty = resp.commandProperty;
		if (gm.gameResult != null && gm.gameResult.declared)
		{
			this._yield = true;
			this._time = RESULT_SECONDS;
		}
		else if (gm.anteOver)
		{
			this._yield = true;
			this._time = ANTE_OVER_SECONDS;
		}
	}
}

/// <summary>
/// Holds a table id and a hand id; a negative hand id becomes -1, and handIdStr shows positive ids,
/// a start text at 0, otherwise dots.
/// </summary>
public class BasicGameMdl {
	
	public int	tableId;

	private int _handId;	


	public BasicGameMdl() {

	}


	public int handId {
		get { return _handId; }
		set {
			if (value >= 0) {
				_handId = value;
			} else {
				_handId = -1;
			}
		}
	}
	
	public string handIdStr {
		get { return (_handId > 0? _handId.ToString() : (_handId == 0? "Let's go!" : "...")); }
	}
}

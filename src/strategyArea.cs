/*
 * Lays out card groups in a row inside strategyGrid. addHand spawns a pooled hand view, fills it
 * and scales it like the player's groups, then repositions every group. emptyStrategyArea despawns
 * them all.
 */
using UnityEngine;
using UnityEngine.UI;
using EZ_Pooling;

public class strategyArea : GameMonoBehaviour {
	public GameObject strategyGrid;
	public Transform _hand;
    float percentScale = 90;
	protected override void Awake(){
		base.Awake();
	}

	void Start () {
	
	}

    public void emptyStrategyArea(){
        // Despawning is skipped when the grid is already empty.
        if(strategyGrid.transform.childCount>0){
            despawnChildren(strategyGrid.transform);
        }
    }
    
	public void addHand(TongitsHandMdl handMdl){
		Transform handTrans = EZ_PoolManager.Spawn(this._hand, Vector3.zero, default(Quaternion));
		hand handComp = handTrans.GetComponent<hand>();
        handComp.UpdateInfo(handMdl, null, false);
		
		handTrans.SetParent(strategyGrid.transform);
        float scalePerc = percentScale / 100;
        handTrans.localScale = new Vector3(scalePerc + .05f, scalePerc, 1);
		handTrans.GetComponent<RectTransform>().SetOffsets(Vector2.zero);
		
		distribuitePositions();
	}
	
	private void distribuitePositions(){
		float xVal = 30;
		float gap = 30;
		
		// Spacing comes from the first card of the first group, so at least one group with a card
		// must be in the grid.
		Transform trans = strategyGrid.transform.GetChild (0).GetChild (0);
		float minWidth = trans.GetComponent<LayoutElement>().minWidth;
		float padding = (minWidth / 100) * percentScale;
		foreach (Transform hand in strategyGrid.transform) {
			// Offsets accumulate from x = 30. With minWidth 20 the padding is 18, so a 3-card
			// group is 3 * 18 + 20 + 30 = 104 wide: it sits at 30 and the next group at 134.
			float _individualHandWidth = hand.childCount * padding + minWidth + gap;
			hand.GetComponent<RectTransform>().SetOffsets(new Vector2(xVal, 0));
			xVal += _individualHandWidth;
		}
    }

    public override void Delete() {
        base.Delete();
    }
}

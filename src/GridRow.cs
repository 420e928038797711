/*
 * Clickable table row: on click it plays the button sound and raises onRowClickEvent with its
 * tableId, but only when something is subscribed.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class GridRow : MonoBehaviour
{
    public int tableId;

    public delegate void rowClickEvent(int tid);
    public static event rowClickEvent onRowClickEvent;

    // Use this for initialization
    void Start()
    {
        // The listener is added in Start, so the GameObject needs a Button component.
        gameObject.GetComponent<Button>().onClick.AddListener(() => {
            if(onRowClickEvent != null)
            {
                // play row sfx here
                Singleton<GameSoundManager>.Instance.PlayFx((int)fx_sounds.btn_click, 0);
                onRowClickEvent(tableId);
            }
        });
    }
}

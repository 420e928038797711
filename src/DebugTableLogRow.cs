using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Row of the debug table log that reports its message on click.
/// </summary>
public class DebugTableLogRow : MonoBehaviour
{
	public string message;
	public bool isServerMessage;

	public delegate void DebugTableLogRowClickEvent(string msg, bool isSrvMsg);
	public static event DebugTableLogRowClickEvent onLogRowClickEvent;

	void Start()
	{
		gameObject.GetComponent<Button>().onClick.AddListener(() => {
			if (onLogRowClickEvent != null)
			{
				onLogRowClickEvent(message, isServerMessage);
			}
		});
	}
}

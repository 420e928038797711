/*
 * Shows and hides a debug log panel through two buttons, and removes any rows already placed under
 * the grid panel when the scene starts. It also listens to a static row-click event that writes
 * the clicked message and its server flag to the Unity console.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class DebugTableLogs : GameMonoBehaviour
{
	public Button closeBtn;
	public Button logsBtn;
	public GameObject gridPanel;
	public Transform logRowPref;
	public GameObject logsGridContainer;

	private Dictionary<int, Transform> gridRowsDict;

	protected override void Awake()
	{
		base.Awake();
		initGridGamesList();
		this.gridRowsDict = new Dictionary<int, Transform>();
		// The event is static, so this handler is removed again in Delete to keep the event from
		// calling a destroyed panel.
		DebugTableLogRow.onLogRowClickEvent += new DebugTableLogRow.DebugTableLogRowClickEvent(onRowClickEvent);
	}

	private void Start()
	{
		logsBtn.onClick.AddListener(() =>
		{
			logsGridContainer.SetActive(true);
		});

		closeBtn.onClick.AddListener(() =>
		{
			logsGridContainer.SetActive(false);
		});

		emptygridPanel();
	}

	void emptygridPanel()
	{
		if (gridPanel != null)
		{
			// Destroy takes effect at the end of the frame, so destroying children while iterating
			// the transform does not disturb the loop.
			foreach(Transform t in gridPanel.transform)
			{
				Destroy(t.gameObject);
			}
		}
	}

	/**
	 * Init list game grid
	 **/
	void initGridGamesList()
	{
		if(gridRowsDict == null)
		{
			gridRowsDict = new Dictionary<int, Transform>();
		}
		if(gridRowsDict.Count > 0)
		{
			for (int j = 0; j < gridRowsDict.Count; j++)
			{
				gridRowsDict.Remove(j);
			}
		}

		gridRowsDict = new Dictionary<int, Transform>();
	}

	public override void Delete()
	{
		DebugTableLogRow.onLogRowClickEvent -= new DebugTableLogRow.DebugTableLogRowClickEvent(onRowClickEvent);
	}

	private void onRowClickEvent(string msg, bool isSrvMsg)
	{
		Debug.Log("IS SVR MSG: " + isSrvMsg);
		Debug.Log("MSG: " + msg);
	}
}

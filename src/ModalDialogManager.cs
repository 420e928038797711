/*
 * Shows dialogs taken from the EZ_Pooling pool. Each of the three calls spawns an instance of the
 * given prefab and lets its ModalDialog fill in the text, buttons and callback. It then activates
 * the instance, moves it under the parent and scales it by 1.5 on x and y.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using EZ_Pooling;

public class ModalDialogManager : Singleton<ModalDialogManager> {
	protected ModalDialogManager(){}

	/// <summary>
	/// Applied to x and y of every spawned dialog; z stays 1.
	/// </summary>
	private float scaleFactor = 1.5f;

	public void init() {
	}

	public Transform Alert(Transform modalObj, Transform parent, string title, string msg, UnityAction<int> fn, bool modal = false) {

		Transform tmpl = EZ_PoolManager.Spawn(modalObj);
		
		ModalDialog dialog = tmpl.GetComponent<ModalDialog>();
		dialog.Alert(title, msg, fn, modal);

		tmpl.gameObject.SetActive(true);

		// SetParent with its default keeps the world position, so the dialog stays where it was
		// spawned.
		tmpl.SetParent(parent);

		// Set after parenting, so the local scale is exactly 1.5 whatever the parent's scale.
		tmpl.localScale = new Vector3(this.scaleFactor, this.scaleFactor, 1);

		return tmpl;
	}

	public Transform Confirm(Transform modalObj, Transform parent, string title, string msg, UnityAction<int> fn, string yesTxt="", string noTxt="", bool modal=true) {
				
		Transform tmpl = EZ_PoolManager.Spawn(modalObj);

		ModalDialog dialog = tmpl.GetComponent<ModalDialog>();
		dialog.Confirm(title, msg, fn, yesTxt, noTxt, modal);

		tmpl.gameObject.SetActive(true);

		tmpl.SetParent(parent);

		tmpl.localScale = new Vector3(this.scaleFactor, this.scaleFactor, 1);

		return tmpl;
	}

	public Transform Info(Transform modalObj, Transform parent, string title, string msg, bool modal=false, int delay=0) {

		Transform tmpl = EZ_PoolManager.Spawn(modalObj);

		ModalDialog dialog = tmpl.GetComponent<ModalDialog>();
		dialog.Info(title, msg, modal, delay);

		tmpl.gameObject.SetActive(true);

		tmpl.SetParent(parent);

		tmpl.localScale = new Vector3(this.scaleFactor, this.scaleFactor, 1);

		return tmpl;
	}
}

/*
 * Pooled dialog with three modes. Alert shows an OK button, Confirm shows yes/no buttons with
 * optional custom labels, and Info shows text and can close itself after a delay. Each mode calls
 * init, which restores the default labels, rewires the buttons, centres the dialog and brings it
 * to the front. Each choice button passes OPTION_YES (1), OPTION_NO (-1) or OPTION_OK (0) to the
 * stored callback and then invokes closeBtn, whose listener hides the dialog and despawns it to
 * the pool.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using EZ_Pooling;

public class ModalDialog : PoolMonoBehaviour
{
    public const int OPTION_YES = 1;
    public const int OPTION_NO = -1;
    public const int OPTION_OK = 0;

    public GameObject modalBg;
    public GameObject modalScrollBar;
    public Button closeBtn;

    public Text infoTxt;
    public Text headerTxt;

    public Button yesBTN;
    public Button noBTN;
    public Text yesTXT;
    public Text noTXT;

    public Button okBTN;

    /// <summary>
    /// Set by Alert and Confirm; Info does not set it.
    /// </summary>
    private UnityAction<int> _actionFn;

    private string _defaultYesTxt;
    private string _defaultNoTxt;

    void Awake()
    {
        // Captures the prefab labels once so init can restore them on every reuse.
        _defaultYesTxt = yesTXT.text;
        _defaultNoTxt = noTXT.text;
    }

    /// <summary>
    /// Hides the dialog, clears its listeners and despawns it after delay whole seconds.
    /// </summary>
    private IEnumerator DestroySelf(int delay = 0)
    {
        yield return new WaitForSeconds(delay);
        gameObject.SetActive(false);

        closeBtn.onClick.RemoveAllListeners();
        yesBTN.onClick.RemoveAllListeners();
        noBTN.onClick.RemoveAllListeners();
        okBTN.onClick.RemoveAllListeners();

        EZ_PoolManager.Despawn(gameObject.transform);
    }

    private void init()
    {
        // A reused dialog gets the prefab's labels back before a Confirm may replace them.
        if (this.yesTXT)
            this.yesTXT.text = _defaultYesTxt;
        if (this.noTXT)
            this.noTXT.text = _defaultNoTxt;

        // Clearing before adding stops a reused dialog from firing the previous caller's handlers.
        closeBtn.onClick.RemoveAllListeners();
        yesBTN.onClick.RemoveAllListeners();
        noBTN.onClick.RemoveAllListeners();
        okBTN.onClick.RemoveAllListeners();

        yesBTN.onClick.AddListener(()=> {
            if(_actionFn != null)
            {
                _actionFn(ModalDialog.OPTION_YES);
            }

            closeBtn.onClick.Invoke();
        });

        noBTN.onClick.AddListener(()=> {
            if(_actionFn != null)
            {
                _actionFn(ModalDialog.OPTION_NO);
            }

            closeBtn.onClick.Invoke();
        });

        okBTN.onClick.AddListener(()=> {
            if(_actionFn != null)
            {
                _actionFn(ModalDialog.OPTION_OK);
            }

            closeBtn.onClick.Invoke();
        });

        closeBtn.onClick.AddListener(()=> {
            this.gameObject.SetActive (false);
            // An inactive dialog can start no coroutine, so DestroySelf's body runs here at once:
            // listeners cleared and the dialog returned to the pool.
            IEnumerator destroySelf = this.DestroySelf(0);
            while (destroySelf.MoveNext()) { }
        });

        // Integer division centres it in screen pixels, e.g. 1920×1080 gives (960, 540, 0).
        this.gameObject.transform.position = new Vector3(Screen.width / 2, Screen.height / 2, 0);

        this.yesBTN.gameObject.SetActive (false);
        this.noBTN.gameObject.SetActive (false);
        this.okBTN.gameObject.SetActive (false);

        this.closeBtn.gameObject.SetActive (true);

        this.modalBg.SetActive (true);
        this.headerTxt.text = string.Empty;
        this.infoTxt.text = string.Empty;

        this.infoTxt.SetNativeSize ();

        // As last sibling it draws over the other children of its parent.
        this.transform.SetAsLastSibling ();
    }

    public void Alert(string title, string msg, UnityAction<int> fn, bool modal)
    {
        this._actionFn = fn;
        this.init ();
        // Alert and Confirm hide the close button so the user must pick an option; Info leaves it
        // showing.
        this.closeBtn.gameObject.SetActive (false);

        if (!modal) {
            this.modalBg.SetActive (false);
        }
            
        this.okBTN.gameObject.SetActive (true);
        this.headerTxt.text = title;
        this.infoTxt.text = msg;
        // Scrollbar clamps its value to 0..1, so Infinity sets it to 1, the end of its range.
        this.modalScrollBar.GetComponent<Scrollbar> ().value = Mathf.Infinity;
    }

    public void Confirm(string title, string msg, UnityAction<int> fn, string yesTxt, string noTxt, bool modal)
    {
        this._actionFn = fn;
        this.init ();
        this.closeBtn.gameObject.SetActive (false);

        if (!modal) {
            this.modalBg.SetActive (false);
        }

        // Passing string.Empty keeps the default label that init restored.
        if (yesTxt != string.Empty) {
            this.yesTXT.text = yesTxt;
        }

        if (noTxt != string.Empty) {
            this.noTXT.text = noTxt;
        }

        this.yesBTN.gameObject.SetActive (true);
        this.noBTN.gameObject.SetActive (true);
        this.headerTxt.text = title;
        this.infoTxt.text = msg;
        this.modalScrollBar.GetComponent<Scrollbar> ().value = Mathf.Infinity;
    }

    public void Info(string title, string msg, bool modal, int delay)
    {
        this.init ();

        if (!modal) {
            this.modalBg.SetActive (false);
        }

        this.headerTxt.text = title;
        this.infoTxt.text = msg;
        this.modalScrollBar.GetComponent<Scrollbar> ().value = Mathf.Infinity;

        // With a delay of 0 or less the dialog stays until closeBtn is pressed.
        if (delay > 0) {
            // Started by name, so StopCoroutine("DestroySelf") can cancel it.
            this.StartCoroutine ("DestroySelf", delay);
        }
    }
}

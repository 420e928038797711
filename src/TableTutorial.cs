/*
 * Tutorial overlay with a text panel, an avatar and a hint panel toggled by buttons. Awake hides
 * everything and draws the account's avatar, using id 1 when the profile holds none above zero.
 * The hint button swaps the tutorial panel for the hint panel, and the close button swaps back.
 * show opens the main container with the tutorial panel. processGame fills the text from the
 * game's tutorial id and shows the hint button only for a nonzero id.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class TableTutorial : GameMonoBehaviour {

	public GameObject MainContainer;

	public GameObject TutorialContainer;
    public GameObject HintContainer;

	public Button NextButton;
    public Button HintButton;
    public Button HintCloseButton;

	public Image Avatar;
    public Text TutorialTxt;

	protected override void Awake () {
		base.Awake();

		this.reset();

        int _avatarId = _accProfile.avatar;
		if (_avatarId < 1) {
			_avatarId = 1;
		}
		this._avatarCompanion.setAvatarCompanion(Avatar, _avatarId, 1);
	}

	void Start() {
        NextButton.onClick.AddListener(delegate {
        });

        // The hint panel and the tutorial panel are never shown together; each button hides one
        // and shows the other.
        HintButton.onClick.AddListener(delegate {
            showHintSection(true);
            showTutorial(false);
        });

        HintCloseButton.onClick.AddListener(delegate {
            showHintSection(false);
            showTutorial(true);
        });
	}
	#region show
	public void show() {
		this.showMain(true);
	}

	/// <summary>
	/// The hint panel starts closed whether the main container is being shown or hidden.
	/// </summary>
	private void showMain(bool _show) {
		MainContainer.SetActive(_show);
        this.showTutorial(_show);
		showHintSection(false);
    }

    private void showTutorial(bool _show)
    {
        TutorialContainer.SetActive(_show);
    }

    private void showHintSection(bool show) {
        HintContainer.SetActive(show);
    }
	#endregion

	/// <summary>
	/// Hides the Next and Hint buttons as well as every panel. show does not turn the buttons back
	/// on; processGame decides the Hint button.
	/// </summary>
	public void reset() {
		this.NextButton.gameObject.SetActive(false);
		this.HintButton.gameObject.SetActive(false);

		this.showMain(false);
        this.showTutorial(false);
        this.showHintSection(false);
	}

	public void processGame(GameMdl gm) {
		int tutId = gm.tutorialId;
        TutorialTxt.text = Tutorial.Instance.getHintStepTxt(tutId);
        if(tutId != 0)
            this.HintButton.gameObject.SetActive(true);
        else
            this.HintButton.gameObject.SetActive(false);
    }

    static UnityAction hr = null;

}

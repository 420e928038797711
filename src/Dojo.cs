/*
 * Wires the tutorial and rules buttons of a panel. Start hides the panel, and the tutorial button
 * restarts the tutorial and closes it again.
 */
using UnityEngine;
using UnityEngine.UI;

public class Dojo : GameMonoBehaviour
{
    protected Tutorial _tutorial;

    //===============
    public Button tutorialBtn;
    public Button rulesBtn;
    public GameObject DojoContainer;
    public GameObject RulesContainer;

    //==================================================================
    
    private void Start()
    {
        _tutorial = Singleton<Tutorial>.Instance;
        _tutorial.init();

        RulesContainer.SetActive(false);


        // Replaces any assigned container with this script's own GameObject.
        DojoContainer = gameObject;
        DojoContainer.SetActive(false);
        
        tutorialBtn.onClick.AddListener(() => {
            
            _tutorial.init();
            _tutorial.initTutorial();
            DojoContainer.SetActive(false);
        });

        rulesBtn.onClick.AddListener(() => {

            RulesContainer.SetActive(true);
        });

    }   
}

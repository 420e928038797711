/*
 * Runs the lobby welcome panel. Awake shows the header and options and wires a hints button to
 * open a lobby info view. A tap on that view closes it. The welcome panel is revealed only on the
 * first run, which is recorded in PlayerPrefs.
 */
using UnityEngine;
using UnityEngine.UI;

public class Welcome : GameMonoBehaviour
{
    private static string BAT_WELCOME = "BAT_welcome";

    //==================
    // Components 
    public GameObject WelcomeContainer;
    public GameObject headerContainer;
    public GameObject optionsContainer;
    public GameObject lobbyInfoContainer;


    //======================================================================
    
    protected override void Awake()
    {
        base.Awake();
        
        lobbyInfoContainer.SetActive(false);
        headerContainer.SetActive(true);
        optionsContainer.SetActive(true);
        
        // Needs a direct child named "hintsBtn" with a Button component; the lookup is by name.
        optionsContainer.transform.Find("hintsBtn").GetComponent<Button>().onClick.AddListener(() =>
        {   
            showLobbyInfo(true);
        });
        lobbyInfoContainer.GetComponent<Button>().onClick.AddListener(() =>
        {   
            showLobbyInfo(false);
        });



        WelcomeContainer.SetActive(false);
        // The flag is saved at once, so the panel appears only until PlayerPrefs are cleared.
        if (!PlayerPrefs.HasKey(BAT_WELCOME) && PlayerPrefs.GetInt(BAT_WELCOME) != 1)
        {
            WelcomeContainer.SetActive(true);

            PlayerPrefs.SetInt(BAT_WELCOME, 1);
            PlayerPrefs.Save();
        }
    }

    public void showLobbyInfo(bool show)
    {
        lobbyInfoContainer.SetActive(show);
        headerContainer.SetActive(!show);
        optionsContainer.SetActive(!show);

        // The info view and the header, options and bar background are shown exclusively: one
        // group is active while the other is hidden.
        WelcomeContainer.transform.Find("bg").Find("barBg").gameObject.SetActive(!show);
    }
    
}

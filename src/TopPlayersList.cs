/*
 * Shows the top three players for one of three arena levels. Start and openTopPlayersList(true)
 * reset the podiums, show the loader and request data from ServiceManager. The reply arrives in
 * onTopPlayersEvent, which caches it, picks the highest non-empty level and calls showLevel.
 * showArenaLevelTopPlayers switches level from the cached data without a new request. Delete
 * removes the subscription made in Awake.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class TopPlayersList : GameMonoBehaviour
{
    //==============
    private const int CONST_LOW     = 0;
    private const int CONST_MEDIUM  = 1;
    private const int CONST_HIGH    = 2;
    //==============

    public Text headerHdr;

    public Text arenaLevelTxt;

    public GameObject loaderObj;

    public Text gridRspMsgTxt;


    public GameObject topPlayer1stGmObj;
    public GameObject topPlayer2ndGmObj;
    public GameObject topPlayer3rdGmObj;


    //------------------------------------------------
    
    private PodiumPlayer topPlayer1stScript;
    private PodiumPlayer topPlayer2ndScript;
    private PodiumPlayer topPlayer3rdScript;


    /// <summary>
    /// Starts as 0 (CONST_LOW) until the first reply picks a level.
    /// </summary>
    private int currentSelection;


    //------------------------------------------------
    private TopPlayersMdl TopPlayersData;



    protected override void Awake()
    {
        base.Awake();

        ServiceManager.onTopPlayersEvent += onTopPlayersEvent;


        // Each podium object must carry a PodiumPlayer component, because init and showLevel use
        // these references.
        topPlayer1stScript = topPlayer1stGmObj.GetComponent<PodiumPlayer>();
        topPlayer2ndScript = topPlayer2ndGmObj.GetComponent<PodiumPlayer>();
        topPlayer3rdScript = topPlayer3rdGmObj.GetComponent<PodiumPlayer>();

    }
    private void Start()
    {
        // First place is drawn 15% larger than the other two.
        topPlayer1stGmObj.transform.localScale = new Vector3(1.15f, 1.15f, 1f);
        init();

        requestTopList();
    }

    private void init()
    {
        showLoading();
        setRspMsg();

        arenaLevelTxt.text = string.Empty;
        

        topPlayer1stScript.init();
        topPlayer2ndScript.init();
        topPlayer3rdScript.init();

    }
   
    public void openTopPlayersList(bool open)
    {
        if (open)
        {
            init();
            requestTopList();

        }else{
            
        }
        
    }
    /// <summary>
    /// With no argument it hides the loader; the loader is switched off first and turned back on
    /// only when show is true.
    /// </summary>
    private void showLoading(bool show = false)
    {
        loaderObj.SetActive(false);
        if (show) loaderObj.SetActive(true);
    }

    private void onTopPlayersEvent(TopPlayersMdl topPlayers)
    {
        // The loader and message are cleared even for a null reply, so a failed request leaves
        // empty podiums and no text.
        showLoading();
        setRspMsg();

        if (topPlayers != null)
        {
           
            TopPlayersData = topPlayers;


            // Example: High is empty and Medium has two entries, so CONST_MEDIUM is chosen; when
            // all three are null or empty it falls to CONST_LOW, and showLevel then shows the "be
            // the first" message.
            currentSelection = (topPlayers.LevelHigh != null && topPlayers.LevelHigh.Count > 0) ? CONST_HIGH : 
                               (topPlayers.LevelMedium != null && topPlayers.LevelMedium.Count > 0) ? CONST_MEDIUM : CONST_LOW;

            headerHdr.text = topPlayers.HeaderTxt;

            showLevel();
        }

    }

    private void showLevel()
    {
        if (TopPlayersData != null)
        {
            // Resetting first stops a level with fewer than three entries from keeping players
            // left over from the previously shown level.
            init();

            List<TopPlayerMdl> currentList = (currentSelection == CONST_HIGH)   ? TopPlayersData.LevelHigh :
                                             (currentSelection == CONST_MEDIUM) ? TopPlayersData.LevelMedium :
                                              TopPlayersData.LevelLow;

            setArenaLevelHeader();

            if (currentList != null && currentList.Count > 0)
            { 
                // Entries are matched by their position field, not by list order; a missing
                // position leaves that podium hidden by init.
                TopPlayerMdl first  = currentList.Find(x => x.position == 1);
                TopPlayerMdl second = currentList.Find(x => x.position == 2);
                TopPlayerMdl third  = currentList.Find(x => x.position == 3);

                if (first != null)
                {                    
                    topPlayer1stScript.UpdateInfo(first);

                }
                if (second != null)
                {
                    topPlayer2ndScript.UpdateInfo(second);

                }
                if (third != null)
                {
                    topPlayer3rdScript.UpdateInfo(third);
                }
            }else{
                setRspMsg("Be the first to rank on this level");
            }
        }
    }
    private void setArenaLevelHeader(){
        arenaLevelTxt.text = string.Empty;
        switch(currentSelection){
            case CONST_LOW:
                arenaLevelTxt.text = "Level Low";
            break;
            case CONST_MEDIUM:
                arenaLevelTxt.text = "Level Medium";
            break;
            case CONST_HIGH:
                arenaLevelTxt.text = "Level HIGH";
            break;
        }
        // The header starts at 130% scale and springs back to 100% over 0.5 s each time the level
        // changes.
        arenaLevelTxt.transform.localScale = new Vector3(1.3f, 1.3f, 1f);
        iTween.ScaleTo(arenaLevelTxt.gameObject, iTween.Hash("time", 0.5f, "islocal", true, "scale", new Vector3(1f, 1f, 1f), "easetype", iTween.EaseType.easeOutElastic));
    }

    public void showArenaLevelTopPlayers(int level)
    {
        // Choosing the level already shown does nothing; before any data arrives the choice is
        // still stored, but showLevel changes nothing.
        if (currentSelection != level)
        {
            currentSelection = level;
            showLevel();
        }
        
    }

    /// <summary>
    /// A null or empty message hides the text object instead of showing blank text.
    /// </summary>
    private void setRspMsg(string msg = "")
    {
        gridRspMsgTxt.text = string.Empty;
        gridRspMsgTxt.gameObject.SetActive(false);

        if (msg != null && msg != string.Empty) {
            gridRspMsgTxt.text = msg;
            gridRspMsgTxt.gameObject.SetActive(true);
        }
    }

    private void requestTopList()
    {
        showLoading(true);
        Singleton<ServiceManager>.Instance.GETTopPlayers();
    }

    public override void Delete()
    {
        ServiceManager.onTopPlayersEvent -= onTopPlayersEvent;
    }
}

/*
 * Lobby card for one table. Its write-only properties store a value and update the linked Text,
 * Image or GameObject at once, so the card is set up by assignment alone. Clicking the card raises
 * onShowTableEvent with the table id. A watcher panel mirrors up to three player avatars; it is on
 * by default, and each avatar slot shows only while its sprite is non-null.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class ArenaInfoBox : MonoBehaviour
{
    protected int _tableId;
    protected string _tableName;
    protected int _myCurrentPoints;
    protected int _TimerVal;

    protected Sprite _playerAAvatar;
    protected Sprite _playerBAvatar;
    protected Sprite _playerCAvatar;

    protected int _playerARemainCards;
    protected int _playerBRemainCards;

    public Text tableNameTxt;
    public Text myCurrentPointsTxt;
    public Text TimerValTxt;

    public Image playerAAvatarImg;
    public Image playerBAvatarImg;

    public Text playerARemainCardsTxt;
    public Text playerBRemainCardsTxt;

    public GameObject timeoutObj;

    public GameObject watcherContainer;
    public GameObject watcherPlayerAvatarAContainer;
    public GameObject watcherPlayerAvatarBContainer;
    public GameObject watcherPlayerAvatarCContainer;

    /// <summary>
    /// Starts true, so the avatar setters fill watcher slots until isWatcher is set to false.
    /// </summary>
    private bool _watcher = true;

    public delegate void showTableEvent(int tableId);
    public static event showTableEvent onShowTableEvent;

    void Awake()
    {
        // Needs a Button on the same GameObject; without one GetComponent returns null and
        // AddListener throws.
        gameObject.GetComponent<Button>().onClick.AddListener(() => {
            // Only positive ids or the tutorial and practice ids raise the event, so zero or other
            // negative ids leave the card inert.
            if(onShowTableEvent != null && (_tableId > 0 || (_tableId == Tables.TABLE_TUTORIAL_ID || _tableId == Tables.TABLE_PRACTICE_ID)))
            {
                onShowTableEvent(_tableId);
            }
        });

        // The slots start hidden and appear once a sprite is assigned.
        watcherPlayerAvatarAContainer.SetActive(false);
        watcherPlayerAvatarBContainer.SetActive(false);
        watcherPlayerAvatarCContainer.SetActive(false);

        timeoutObj.SetActive(false);
    }

    void Delete()
    {
        // Removes every click listener, including the one added in Awake.
        gameObject.GetComponent<Button>().onClick.RemoveAllListeners(); 
    }

    public int tableId
    {
        set
        {
            _tableId = value;
        }
    }

    public string tableName
    {
        set
        {
            _tableName = value;
            tableNameTxt.text = this._tableName;
        }
    }

    public int myCurrentPoints
    {
        set
        {
            _myCurrentPoints = value;
            // Zero or negative shows "--": 0 gives "--", 12 gives "12".
            myCurrentPointsTxt.text = _myCurrentPoints > 0 ? _myCurrentPoints.ToString() : "--";
        }
    }

    public int timerVal
    {
        set
        {
            _TimerVal = value;
            // 0 or more shows the number, -2 shows nothing, and -1 or anything below -2 shows
            // "--". Example: 15 gives "15", -1 gives "--", -2 gives "".
            TimerValTxt.text = _TimerVal > -1 ? _TimerVal.ToString() :  _TimerVal == -2 ? string.Empty : "--";
        }
    }

    public Sprite playerAAvatar
    {
        set
        {
            _playerAAvatar = value;
            playerAAvatarImg.sprite = _playerAAvatar;

            // In watcher mode the sprite is copied to the slot's child named "playerImg"; Find
            // returns null if that child is missing.
            if(_watcher)
            {
                if(_playerAAvatar != null)
                {
                    watcherPlayerAvatarAContainer.SetActive(true);
                    watcherPlayerAvatarAContainer.transform.Find("playerImg").GetComponent<Image>().sprite = this._playerAAvatar;
                }
                else
                {
                    watcherPlayerAvatarAContainer.SetActive(false);
                }
            }
        }
    }

    public Sprite playerBAvatar
    {
        set
        {
            _playerBAvatar = value;
            playerBAvatarImg.sprite = _playerBAvatar;

            if(_watcher)
            {
                if(_playerBAvatar != null)
                {
                    watcherPlayerAvatarBContainer.SetActive(true);
                    watcherPlayerAvatarBContainer.transform.Find("playerImg").GetComponent<Image>().sprite = this._playerBAvatar;
                }
                else
                {
                    watcherPlayerAvatarBContainer.SetActive(false);
                }
            }
        }
    }

    /// <summary>
    /// Player C has no main Image; its sprite appears only in the watcher slot.
    /// </summary>
    public Sprite playerCAvatar
    {
        set
        {
            _playerCAvatar = value;

            // When not a watcher, the slot keeps whatever visibility it had.
            if(_watcher)
            {
                if(_playerCAvatar != null)
                {
                    watcherPlayerAvatarCContainer.SetActive(true);
                    watcherPlayerAvatarCContainer.transform.Find("playerImg").GetComponent<Image>().sprite = this._playerCAvatar;
                }
                else
                {
                    watcherPlayerAvatarCContainer.SetActive(false);
                }
            }
        }
    }

    public int playerARemainCards
    {
        set
        {
            _playerARemainCards = value;
            playerARemainCardsTxt.text = this._playerARemainCards.ToString();
        }
    }

    public int playerBRemainCards
    {
        set
        {
            _playerBRemainCards = value;
            playerBRemainCardsTxt.text = this._playerBRemainCards.ToString();
        }
    }

    public bool timedOut
    {
        set
        {
            timeoutObj.SetActive(value);
        }
    }

    public bool isWatcher
    {
        set
        {
            _watcher = value;
            // Toggles only the panel; each slot keeps its own active state.
            watcherContainer.SetActive(_watcher);
        }
    }
}

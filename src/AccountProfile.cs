/*
 * Holds the signed-in account's state (username, balance, gender, avatar, profile picture, daily
 * bonus) as a singleton and raises static events when balance, avatar or profile picture change.
 * Awake subscribes to the companion-select event, so choosing a companion sets avatar, and that
 * raises onAvatarUpdateEvent; OnDestroy unsubscribes again. onLogout clears the fields through
 * their setters, so listeners hear each change, and blanks the analytics username.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class AccountProfile : Singleton<AccountProfile>
{
    public static int GENDER_MALE = 1;
    /// <summary>
    /// Has no initializer, so it is 0; onLogout resets gender to it.
    /// </summary>
    public static int GENDER_FEMALE;

    public string username;
    private double _balance;
    public int gender;
    private int _avatar;
    private string _profilePic;

    public DailyBonusMdl dailyBonus;

    public delegate void balanceUpdateEvent();
    public static event balanceUpdateEvent onBalanceUpdateEvent;

    public delegate void avatarUpdateEvent();
    public static event avatarUpdateEvent onAvatarUpdateEvent;

    public delegate void profilePicUpdateEvent();
    public static event profilePicUpdateEvent onProfilePicUpdateEvent;

    protected AccountProfile()
    {
    }

    public void init()
    {

    }

    void Awake()
    {
        // The companion chosen on a tile becomes the account's avatar.
        GameCompanion.onCompanionSelectEvent += onCompanionSelect;
    }

    void OnDestroy()
    {
        GameCompanion.onCompanionSelectEvent -= onCompanionSelect;
    }

    private void onCompanionSelect(int avatarId)
    {
        avatar = avatarId;
    }

    public bool logged
    {
        get
        {
            // True only when username is neither null nor empty.
            return username != null && username != string.Empty ? true : false;
        }
    }

    public void onLogout ()
    {
        username = null;
        // These three go through the setters, so each raises its event only if the old value
        // differed.
        balance = 0;
        avatar = 0;
        profilePic = null;
        gender = GENDER_FEMALE;

        Singleton<AnalyticsService>.Instance.setLoggedUsername(string.Empty);
    }

    public double balance
    {
        get
        {
            return _balance;
        }
        set
        {
            // Equals on the boxed values suppresses repeats: with balance 100, setting 100 again
            // raises nothing, while setting 90 raises onBalanceUpdateEvent once.
            if (!System.Object.Equals(this._balance, value))
            {
                _balance = value;
                if (onBalanceUpdateEvent != null)
                {
                    onBalanceUpdateEvent();
                }
            }
        }
    }

    public int avatar
    {
        get
        {
            return _avatar;
        }
        set
        {
            if (!System.Object.Equals(this._avatar, value))
            {
                _avatar = value;
                if (onAvatarUpdateEvent != null)
                {
                    onAvatarUpdateEvent();
                }

            }
        }
    }

    public string profilePic
    {
        get
        {
            return _profilePic;
        }
        set
        {
            if (!System.Object.Equals(this._profilePic, value))
            {
                _profilePic = value;
                if(onProfilePicUpdateEvent != null)
                {
                    onProfilePicUpdateEvent();
                }

            }
        }
    }
}

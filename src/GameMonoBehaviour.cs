/*
 * Base class for game components. Awake fetches the shared singletons, calls init on each and
 * keeps them in protected fields for subclasses, so an overriding Awake must call base.Awake
 * first. OnDestroy logs and then calls the virtual Delete, where subclasses remove their event
 * handlers. It also offers helpers for currency text, returning pooled children, cloning
 * dictionaries and finding a Shadow that is not an Outline.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using EZ_Pooling;

public class GameMonoBehaviour : MonoBehaviour, IGameMonoBehaviour
{
    protected GameEventManager _gameEvntMgr;
    protected TableManager _tableManager;
    protected AccountProfile _accProfile;
    protected ResourceHandler _resourceHandler;
    protected AvatarCompanion _avatarCompanion;
    protected ServiceManager _serviceManager;
    protected GameSoundManager _gameSndMgr;
    protected AnalyticsService _analyticService;

    protected virtual void Awake ()
	{
        _gameEvntMgr = Singleton<GameEventManager>.Instance;
        _gameEvntMgr.init ();

        _accProfile = Singleton<AccountProfile>.Instance;
        _accProfile.init ();

        _tableManager = Singleton<TableManager>.Instance;
        _tableManager.init ();

        _resourceHandler = Singleton<ResourceHandler>.Instance;
        _resourceHandler.init ();

        _avatarCompanion = Singleton<AvatarCompanion>.Instance;
        _avatarCompanion.init();

        _serviceManager = Singleton<ServiceManager>.Instance;
        _serviceManager.init ();

        _gameSndMgr = Singleton<GameSoundManager>.Instance;
        // Only the sound manager is null-checked; the others are used directly.
        if (_gameSndMgr != null)
        {
            _gameSndMgr.init ();
        }

        _analyticService = Singleton<AnalyticsService>.Instance;
        // Passes the username as it stands at this Awake, which may be null before login.
        _analyticService.init (Application.version, Singleton<AccountProfile>.Instance.username);
	}

    public virtual void Delete(){
	}

    public void OnDestroy(){
        Debug.Log ("OnDestroy " + this.gameObject.name);
        Delete ();
	}

    protected string toCurrencyFormat(double val)
    {
        // N2 gives group separators and two decimals in the current culture, e.g. 1234.5 becomes
        // "1,234.50" under an English culture.
        string retVal = string.Format("{0:N2}",val);
        return retVal;
    }

    /// <summary>
    /// Returns every child of parent to its pool, detached first so parent holds only what is shown
    /// next.
    /// </summary>
    protected void despawnChildren(Transform parent)
    {
        // The children are copied to a list first, because SetParent(null) changes the parent's
        // children while the loop runs.
        foreach (Transform child in parent.Cast<Transform>().ToList())
        {
            child.SetParent(null);
            EZ_PoolManager.Despawn(child);
        }
    }

    /// <summary>
    /// Shallow copy: values are shared, and the new dictionary uses the default comparer, not the
    /// original's.
    /// </summary>
    public Dictionary<TKey, TValue> CloneDictionaryGeneric<TKey, TValue>(Dictionary<TKey, TValue> original)
    {
        Dictionary<TKey, TValue> newDict = new Dictionary<TKey, TValue>();
        foreach (KeyValuePair<TKey, TValue> entry in original)
        {
            newDict.Add(entry.Key, entry.Value);
        }
        return newDict;
    }

    public Dictionary<TKey, TValue> CloneDictionaryCloningValues<TKey, TValue>(Dictionary<TKey, TValue> original)
        where TValue : ICloneable
    {
        // Keeps the original's capacity and comparer and clones each value; a null value throws on
        // Clone.
        Dictionary<TKey, TValue> newDict = new Dictionary<TKey, TValue>(original.Count, original.Comparer);
        foreach (KeyValuePair<TKey, TValue> entry in original)
        {
            newDict.Add(entry.Key, (TValue)entry.Value.Clone());
        }
        return newDict;
    }

    /// <summary>
    /// Outline derives from Shadow, so GetComponents&lt;Shadow&gt; also returns the Outline, and it
    /// is skipped by instance id. If several Shadows remain the last one wins; returns null if none
    /// do.
    /// </summary>
    public Shadow ReturnTrueShadow(GameObject gmObj)
    {
        var outline = gmObj.GetComponent<Outline>();
        var shadows = gmObj.GetComponents<Shadow>();
        Shadow trueShadow = null;
        for (int i = 0; i < shadows.Length; ++i)
        {
            if (outline != null && shadows[i].GetInstanceID() == outline.GetInstanceID())
                continue;
            trueShadow = shadows[i];
        }
        return trueShadow;
    }

}

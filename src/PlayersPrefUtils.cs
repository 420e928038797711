/*
 * Holds PlayerPrefs key names and loads a JSON object of type T stored under a key, using
 * JsonUtility.
 */
using UnityEngine;
using System;

public class PlayersPrefUtils
{
    public static string PURCHASE_RECEIPT = "PURCHASE_RECEIPT_BAT";
    public static T LoadPendingObject<T>(String key)
    {
        String json = PlayerPrefs.GetString(key);
        if (json != null)
        {
            return JsonUtility.FromJson<T>(json);
        } else
        {
            return default(T);
        }
    }
    public static string SUPPORT_REQUEST = "SUPPORT_REQUEST";
}

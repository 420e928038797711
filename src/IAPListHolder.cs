/*
 * Wraps a purchase list in an object, because JsonUtility cannot serialize a top-level list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


[Serializable]
public class IAPListHolder
{
    [SerializeField]
    public List<IAPPurchase> list;


    public IAPListHolder(List<IAPPurchase> list)
    {
        this.list = list;
    }
}

/*
 * A saved receipt with its hash key and millisecond timestamp.
 */
using System;

[Serializable]
public class IAPPurchase
{
    public string IAPKey;
    public string Receipt;
    public long Timestamp;

}

/*
 * Lists store products as key suffixes that UnityIap appends to Application.identifier. Coins are
 * consumables whose number is the coin amount added, while Ship and NonConsumableItems are
 * non-consumable. UnityIap treats NonConsumableItems[0] as remove-ads, so keep it first.
 */
using System;
using System.Collections.Generic;
using Object = UnityEngine.Object;

public class UnityIapKey {
    
    public static List<IapInfor> Coins = new List<IapInfor>() {
        new IapInfor(".coin5000", 5000, String.Empty),
        new IapInfor(".coin30000", 30000, String.Empty),
        new IapInfor(".coin72000", 72000, String.Empty),
        new IapInfor(".coin180000", 180000, String.Empty),
    };

    public static List<IapInfor> Ship = new List<IapInfor>() {
        new IapInfor(".manicrider", 1, String.Empty),
        new IapInfor(".golddigger", 1, String.Empty),
    };

    public static List<IapInfor> NonConsumableItems = new List<IapInfor>() {
        new IapInfor(".removeads", 1, String.Empty),
    };
}

/*
 * Keeps each costume's metadata in a CostumeAttribute placed on the Costume enum member, and
 * exposes one static getter per field. Every getter fetches the attribute through
 * EnumHelper.GetAttributeOfType on each call and returns a single field, so nothing is cached, and
 * changing the attribute arguments is all it takes to change a costume's price, tab or unlock
 * rules. CostumeItem.Setup is the main reader, combining these values with saved progress.
 */
using System;
using Career.Data.Chase;
using Career.Data.Costumes;
using UnityEngine;
using Career.Managers.Data.Data;

public class CostumeAttribute : Attribute
{
    public string m_spriteLookupName;
    public string m_displayLocalisationID;
    public int m_purchasePrice;
    /// <summary>
    /// Pineapple total the player needs before an unbought costume stops showing as locked.
    /// </summary>
    public int m_pineapplesToUnlock;
    public CostumeTab m_tab;
    public string m_VOLanguage;
    public string m_unlockedAfterScene;
    public string m_unlockLocalisation;

    /// <summary>
    /// The last three arguments default to empty strings; CostumeItem treats a null or empty
    /// unlockedAfterScene as no scene gate, so such costumes are locked only by pineapples.
    /// </summary>
    public CostumeAttribute(string spriteLookupName, string displayLocalisationID, int price, int pineapplesToUnlock, CostumeTab tab, string VOLanguage = "",string unlockedAfterScene = "",string unlockLocalisation = "")
    {
        m_spriteLookupName = spriteLookupName;
        m_displayLocalisationID = displayLocalisationID;
        m_purchasePrice = price;
        m_pineapplesToUnlock = pineapplesToUnlock;
        m_tab = tab;
        m_VOLanguage = VOLanguage;
        m_unlockedAfterScene = unlockedAfterScene;
        m_unlockLocalisation = unlockLocalisation;
    }
}

public class CostumeKing
{


    public static string GetSpriteLookupName(Costume costume)
    {
        CostumeAttribute attribute = EnumHelper.GetAttributeOfType<CostumeAttribute>(costume);
        return attribute.m_spriteLookupName;
    }

    public static string GetDisplayLocalisationID(Costume costume)
    {
        CostumeAttribute attribute = EnumHelper.GetAttributeOfType<CostumeAttribute>(costume);
        return attribute.m_displayLocalisationID;
    }

    public static int GetPurchasePrice(Costume costume)
    {
        CostumeAttribute attribute = EnumHelper.GetAttributeOfType<CostumeAttribute>(costume);
        return attribute.m_purchasePrice;
    }

    public static int GetPineapplesToUnlock(Costume costume)
    {
        CostumeAttribute attribute = EnumHelper.GetAttributeOfType<CostumeAttribute>(costume);
        return attribute.m_pineapplesToUnlock;
    }

    public static CostumeTab GetTab(Costume costume)
    {
        CostumeAttribute attribute = EnumHelper.GetAttributeOfType<CostumeAttribute>(costume);
        return attribute.m_tab;
    }

    public static string GetVOLanguage(Costume costume)
    {
        CostumeAttribute attribute = EnumHelper.GetAttributeOfType<CostumeAttribute>(costume);
        return attribute.m_VOLanguage;
    }

    /// <summary>
    /// The scene whose completion grants the costume; CostumeItem passes it to GetLevelDataForScene.
    /// </summary>
    public static string GetUnlockedAfterScene(Costume costume)
    {
        CostumeAttribute attribute = EnumHelper.GetAttributeOfType<CostumeAttribute>(costume);
        return attribute.m_unlockedAfterScene;
    }

    /// <summary>
    /// Text key passed with the costume to the unlock screen when a scene-gated costume is first
    /// granted.
    /// </summary>
    public static string GetUnlockLocalisation(Costume costume)
    {
        CostumeAttribute attribute = EnumHelper.GetAttributeOfType<CostumeAttribute>(costume);
        return attribute.m_unlockLocalisation;
    }

}

/*
 * Drives one costume tile in the character select grid. Setup must be called with the costume and
 * the player's pineapple total; it pulls metadata from CostumeKing and the saved purchase state
 * from GameDataManager, then decides the lock, tick and silhouette look. A scene-gated costume
 * overrides the pineapple rule: an unfinished scene hides it and a finished one grants it. Clicked
 * forwards the sprite lookup name to the CharacterSelectController found in Start, and only for
 * tiles that are unlocked and purchased.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using Career.Data.Levels;
using Career.Managers.Data;
using Career.Managers.Data.Audio;
using Career.Managers.Data.Data;

public class CostumeItem : MonoBehaviour {

    /// <summary>
    /// Holds the sprite lookup name, not the enum value; this string is what Clicked sends to the
    /// controller.
    /// </summary>
    public string m_costume;
    public Image m_headImage;
    public Image m_bodyImage;
    public GameObject m_lockedIcon;
    public Costume m_costumeEnum;
    public GameObject m_tickIcon;
    public CharacterSelectController m_characterSelectController;
    
    private string m_name;
    private int m_price;
    private int m_index;
    private int m_requiredPineapples;
    private bool m_locked;
    private bool m_purchased;
    private bool m_lockedTillWorldCompleted;

    private void Start () {
        m_characterSelectController = GameObject.FindObjectOfType<CharacterSelectController>();
	}

    public string Name
    {
        get { return m_name; }
    }

    public int Price
    {
        get { return m_price; }
    }

    public int Index
    {
        get { return m_index; }
    }

    public int RequiredPineapples
    {
        get { return m_requiredPineapples; }
    }

    public bool Locked
    {
        get { return m_locked; }
    }

    public bool Purchased
    {
        set { m_purchased = true; }
        get { return m_purchased; }
    }

    public bool LockedtillWorldCompleted
    {
        get{return m_lockedTillWorldCompleted;}
    }

    public void Clicked()
    {
        if (Locked == false && m_purchased == true)
        {
            m_characterSelectController.SetCostumeClicked(m_costume);
        }
    }

    public void Setup(Costume costume,int index,Sprite head, Sprite body,int totalPineapples)
    {     
        m_costumeEnum = costume;
        m_costume = CostumeKing.GetSpriteLookupName(costume);

        m_headImage.sprite = head;
        m_bodyImage.sprite = body;

        m_index = index;

        //Fetch our data
        m_name = LocalisationSystem.Instance.GetText(CostumeKing.GetDisplayLocalisationID(costume));
        m_price = CostumeKing.GetPurchasePrice(costume);
        m_requiredPineapples = CostumeKing.GetPineapplesToUnlock(costume);
        m_purchased = GameDataManager.instance.GetCostumePurchased(costume);

        // The pineapple lock applies only to unbought costumes: with 10 required and 7 collected,
        // an unbought tile is locked and shows the lock icon, while a bought one is never locked
        // here.
        if (totalPineapples < m_requiredPineapples && m_purchased == false)
        {
            m_locked = true;
            m_lockedIcon.SetActive(true);
        }

        if (m_purchased == true)
        {
            m_tickIcon.SetActive(true);
        }
        string unlockScene = CostumeKing.GetUnlockedAfterScene(costume);
        if (string.IsNullOrEmpty(unlockScene) == false)
        {
            LevelData? levelData = LevelDatabase.instance.GetLevelDataForScene(unlockScene);
            // Scene not completed: the tile is drawn as a black silhouette with its name and price
            // hidden, and is locked whatever the pineapple count.
            if (levelData.Value.PlayerProfileData.LevelCompleted == false)
            {
                m_lockedTillWorldCompleted = true;

                m_headImage.color = Color.black;
                m_bodyImage.color = Color.black;
                m_locked = true;

                m_name = "???";
                m_price = 0;

            }
            else
            {

                // Scene completed: the costume counts as owned and unlocked, clearing any
                // pineapple lock set above.
                SetPurchased();
                m_locked = false;
                // The saved flag is read before it is written, so the unlock screen appears only
                // the first time the completed scene is seen.
                if (GameDataManager.instance.GetCostumePurchased(costume) == false)
                {
                    GameDataManager.instance.SetCostumePurchased(costume, true);
                    ScreenManager.instance.m_characterUnlockedController.ShowScreen(costume,CostumeKing.GetUnlockLocalisation(costume));
                }
            }

        }

    }
    public void SetPurchased()
    {
        m_purchased = true;
        m_tickIcon.SetActive(true);
    }

}

/*
 * Locks or unlocks the lobby's quest button depending on the player's quest list. Init must run
 * first to store the lobby transform and find the user and quest-give managers; LockButton does
 * nothing until both are found. The button is unlocked when any of the player's quests matches a
 * quest-give entry of type PassRankUp that is in progress or complete; otherwise it is greyed out
 * and its lock sprite is shown. IsLockButton reads this state back from the button's default
 * color.
 */
using System.Collections.Generic;

using UnityEngine;

public class LobbyButtonLockSetter
{
    const string ButtonNameQuest              = "ButtonQuest";
    const string GameObjectNameSpriteLock    = "SpriteLock";

    Transform transformLobby;
    /// <summary>
    /// Label color used only in the unlocked state.
    /// </summary>
    Color buttonColor = new Color(0.803f, 0.8f, 0.796f);
    UserManager      userManager;
    QuestGiveManager questGiveManager;

    public void Init(Transform theTransform)
    {
        transformLobby = theTransform;
        userManager = UtilManager.Instance.FindComponent<UserManager>("UserManager");        
        if(userManager == null)
        {
            CLog.Instance.ErrorLog(1);
            return;
        }               
        
        questGiveManager = UtilManager.Instance.FindComponent<QuestGiveManager>("QuestGiveManager");
        if (questGiveManager == null)
        {
            CLog.Instance.ErrorLog(2);
            return;
        }
    }

    public void LockButton()
    {               
        if (userManager == null || questGiveManager == null)
        {
            return;
        }
        
        SetQuest();        
    }    

    private void SetQuest()
    {                
        if (!IsFirstJoin())
        {
            SetActiveButton(ButtonNameQuest, false);
        }
        else
        {
            SetActiveButton(ButtonNameQuest, true);
        }
    }

    private bool IsFirstJoin()
    {
        // Only the quests of the signed-in user's own account are checked.
        IList<QuestData> questDatas = userManager.Quest.GetDatas(userManager.MyAccount);
                
        if(questDatas == null)
        {
            CLog.Instance.ErrorLog();
            return false;
        }

        foreach (QuestData data in questDatas)
        {
            // Quests with no matching quest-give entry are skipped.
            XmlQuestGive.QuestGive questGive = questGiveManager.Get(data.Type, data.SubType);

            if(questGive == null)
            {
                continue;
            }
            
            if(questGive.type != (int)QuestGive.PassRankUp)
            {
                continue;
            }

            // A rank-up quest counts only while it is in progress or complete; any other state is
            // skipped.
            if( data.State != (int)QuestState.InProgress && data.State != (int)QuestState.Complete)
            {
                continue;
            }
            return true;
        }
        return false;
    }

    private void SetActiveButton(string buttonName, bool active)
    {
        // A missing button returns silently, while the later lookups log an error.
        UIButton button = UtilManager.Instance.GetChild<UIButton>(buttonName, transformLobby);

        if (button == null)
        {
            return;
        }
        UILabel label = button.GetComponentInChildren<UILabel>();

        if(label == null)
        {
            CLog.Instance.ErrorLog(1);
            return;
        }
        UISprite uiSprite = button.GetComponent<UISprite>();

        if(uiSprite == null)
        {
            CLog.Instance.ErrorLog(2);
            return;
        }
        UISprite sprite = UtilManager.Instance.GetChild<UISprite>(GameObjectNameSpriteLock, button.transform);
        if (sprite == null)
        {
            CLog.Instance.ErrorLog(3);
            return;
        }

        // Unlocked hides the lock sprite and tints the button white; locked shows the lock and
        // greys the button and its label.
        if (active)
        {
            sprite.gameObject.SetActive(false);
            uiSprite.color = Color.white;
            label.color = buttonColor;
            SetColor(button, Color.white);
        }
        else
        {            
            sprite.gameObject.SetActive(true);
            uiSprite.color = Color.gray;
            label.color = Color.gray;
            SetColor(button, Color.gray);
        }
    }

    /// <summary>
    /// Every state gets the same color, so hover and press do not change the tint, and defaultColor
    /// can serve as the lock marker.
    /// </summary>
    private void SetColor(UIButton button, Color color)
    {
        button.hover         = color;
        button.pressed       = color;
        button.disabledColor = color;
        button.defaultColor  = color;        
    }

    public bool IsLockButton(GameObject theGameObject)
    {
        UIButton button = theGameObject.GetComponent<UIButton>();

        if(button == null)
        {
            return false;
        }

        // A button counts as locked only when its default color is Color.gray, which
        // SetActiveButton sets only for the locked state.
        if(button.defaultColor != Color.gray)
        {
            return false;            
        }
        return true;
    }
}

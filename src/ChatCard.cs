/*
 * One row of a chat list. It is filled from ChatController by its Index, taken from the global,
 * country or clan feed depending on isGeneral and isCountryChat. UpdateInfo writes the message
 * text, the sender and an hours:minutes time, resets the background, highlights the player's own
 * messages and picks the league or clan icon. ScaleSize then sets the row height from the message
 * text. All cards share one ChatAdditionalPanel, which OpenAdditionalPanel moves under this card's
 * bottom object and configures through SwitchView. The message type codes 0 to 3 drive the Is*
 * checks.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using System;

public class ChatCard : ListMember
{
    public bool isGeneral;
    public bool isCountryChat;
    private ChatAdditionalPanel additionalPanel;
    public Transform additionalPoint;
    public Image leagueIcon;
    public Text clanPosition;
    public Text message;
    public Text time;
    public Text userName;
    public GameObject bottom;
    private Transform originalTransform;
    /// <summary>
    /// Captured in Start. ScaleSize restores this width each time while the height follows the
    /// text.
    /// </summary>
    Vector2 originalSize;

    private RectTransform AdditionalPanelTransform;

    private ChatMessage currentMessage;

    public ChatMessage CurrentMessage
    {
        get { return currentMessage; }
    }

    private bool Loaded;

    private ButtonState Button_State;
    private Image BackgroundImage;
    private RectTransform ThisTransform;
    private TimeSpan messageTime;
    /// <summary>
    /// Holds the zero-padded minutes for the time text.
    /// </summary>
    private string minutesTxt = "00";

    /// <summary>
    /// Needs ChatAdditionalSystem.Instance, which that component sets in its Awake.
    /// </summary>
    void Start()
    {
        additionalPanel = ChatAdditionalSystem.Instance.panel;
        ThisTransform = gameObject.GetComponent<RectTransform>();
        AdditionalPanelTransform = additionalPanel.GetComponent<RectTransform>();
        originalSize = new Vector2(ThisTransform.GetWidth(), ThisTransform.GetHeight());
        originalTransform = additionalPanel.transform;
    }

    private void OnEnable()
    {
        // Caches the ButtonState and the background Image and starts the row on the alternative
        // sprite.
        if (!Loaded)
        {
            Button_State = GetComponent<ButtonState>();
            BackgroundImage = gameObject.GetComponent<Image>();
            BackgroundImage.sprite = Button_State.normalAlternative;
        }
    }
    void ChangeColor()
    {
        if (BackgroundImage != null)
        {
            BackgroundImage.sprite = Button_State.normalSprite;
        }
    }
    public override void SetType(int i)
    {
    }

    public override void MakeSelected()
    {
    }

    public override void MakeReset()
    {
    }

    public override void UpdateInfo()
    {
        if (ChatController.Instance == null)
            return;
        if (isGeneral)
        {
            currentMessage = ChatController.Instance.GetGlobalMessageAtIndex(Index);
            if (currentMessage != null)
            {
                message.text = currentMessage.message;
                clanPosition.text = currentMessage.ClanName;
                userName.text = currentMessage.userName;
                messageTime = Interface.GetTimeSpan((int)currentMessage.sendTime);
                // For example, a span of 9 hours 5 minutes shows "9:05". Hours are not padded.
                if (messageTime.Minutes < 10)
                {
                    minutesTxt = "0" + messageTime.Minutes;
                }
                else
                {
                    minutesTxt = string.Empty + messageTime.Minutes;
                }
                time.text = string.Empty+messageTime.Hours + ":" + minutesTxt;
            }
        }
        else if (isCountryChat)
        {
            currentMessage = ChatController.Instance.GetCountryMessageAtIndex(Index);
            if (currentMessage != null)
            {
                message.text = currentMessage.message;
                clanPosition.text = currentMessage.ClanName;
                userName.text = currentMessage.userName;
                messageTime = Interface.GetTimeSpan((int)currentMessage.sendTime);
                if (messageTime.Minutes < 10)
                {
                    minutesTxt = "0" + messageTime.Minutes;
                }
                else
                {
                    minutesTxt = string.Empty + messageTime.Minutes;
                }
                time.text = string.Empty + messageTime.Hours + ":" + minutesTxt;
            }
        }
        else
        {
            currentMessage = ChatController.Instance.GetClanMessageAtIndex(Index);
            if (currentMessage != null)
            {
                message.text = currentMessage.message;
                // Type 2 must be a ClanInvite, and types 1 and 3 must be a ClanRequest, or the
                // cast throws. The name line reads, for example, "Name    lvl 3    glory 120".
                if (currentMessage.type == 2)
                {
                    ClanInvite inv = (ClanInvite)currentMessage;
                    string str = inv.ClanName + "    lvl " + inv.ClanLevel + "    glory " + inv.ClanGlory;
                    userName.text = str;
                }
                else if (currentMessage.type == 1 || currentMessage.type==3)
                {
                    ClanRequest inv = (ClanRequest)currentMessage;
                    string str = inv.userName + "    lvl " + inv.Level + "    glory " + inv.Glory;
                    userName.text = str;
                }
                else
                {
                    userName.text = currentMessage.userName;
                }
                // Clan rows show the sender's rank name where the other feeds show the clan name.
                clanPosition.text = ClanController.Instance.getClanRankName(currentMessage.ClanRank);
                messageTime = Interface.GetTimeSpan((int)currentMessage.sendTime);
                if (messageTime.Minutes < 10)
                {
                    minutesTxt = "0" + messageTime.Minutes;
                }
                else
                {
                    minutesTxt = string.Empty + messageTime.Minutes;
                }
                time.text = string.Empty+messageTime.Hours + ":" + minutesTxt;
            }
        }

        // With no message for this index the card keeps what it showed.
        if (currentMessage == null)
            return;
        // A reused card starts from the plain background; the player's own messages then take theirs.
        if (BackgroundImage != null)
        {
            BackgroundImage.sprite = Button_State.normalAlternative;
        }
        // Rows of type 2 or 3 get the clan icon at 0.8 scale. They skip the league icon and the
        // own-message highlight.
        if (!IsInviteMessage() && !IsMyInviteMessage())
        {
            // A message counts as the player's own when its userID equals ServerController.UserID.
            if (currentMessage.userID == ServerController.UserID)
            {
                ChangeColor();
            }
            leagueIcon.sprite = Storage.Instance.GetLeagueIcon(currentMessage.leadgueID);
        
            if (isGeneral || isCountryChat || IsMessage())
            {
                // Chat messages get a fixed 40 by 50 league icon at full scale; the other rows use
                // the native size at 0.3 scale.
                leagueIcon.rectTransform.sizeDelta = new Vector2(40, 50);
                leagueIcon.transform.localScale = Vector3.one;
            }
            else
            {
                leagueIcon.SetNativeSize();
                leagueIcon.transform.localScale = new Vector3(0.3f, 0.3f, 1f);
            }
        }
        else
        {
            leagueIcon.sprite = ChatController.Instance.ClanIcon;
            leagueIcon.SetNativeSize();
            leagueIcon.transform.localScale = new Vector3(0.8f, 0.8f, 1f);
        }
        ScaleSize();
    }

    /// <summary>
    /// The height is the message's preferred height plus 35; for example, 60 gives a row of 95.
    /// Nothing happens before Start has cached the RectTransform. A type 1 row opens the shared
    /// panel on each resize, so refreshing it pulls the panel onto that row.
    /// </summary>
    public void ScaleSize()
    {
        if (ThisTransform != null)
        {
            ThisTransform.SetHeight(message.preferredHeight + 35f);
            ThisTransform.SetWidth(originalSize.x);
            if (IsRequestMessage())
            {
                OpenAdditionalPanel();
            }
        }
    }

    /// <summary>
    /// Hides the shared panel, whichever card last opened it.
    /// </summary>
    public void CloseAdditionalPanel()
    {
        additionalPanel.gameObject.SetActive(false);
    }

    /// <summary>
    /// Request, invite and country rows always force the panel open on this card. The other rows
    /// toggle it. SwitchView gives a shown panel the buttons that fit the message; the panel then
    /// moves to the bottom point and takes this card's size.
    /// </summary>
    public void OpenAdditionalPanel()
    {
        // Type 1 or 3 gives the request view and type 2 the invite view. Otherwise global and
        // country rows get the message view, and clan messages get the member request view.
        ChatAdditionalPanel.TypeAdditional view = IsRequestMessage() || IsMyInviteMessage() ? ChatAdditionalPanel.TypeAdditional.ToRequestPanel : IsInviteMessage() ? ChatAdditionalPanel.TypeAdditional.ToInvitePanel : isGeneral || isCountryChat ? ChatAdditionalPanel.TypeAdditional.ToMessagePanel : ChatAdditionalPanel.TypeAdditional.ToRequestMemberPanel;
        if (IsRequestMessage() || IsInviteMessage() || IsMyInviteMessage() || isCountryChat)
        {
            // SwitchView moves the panel onto the card's own position. The bottom position is
            // therefore set again after it, and the earlier placement at additionalPoint is
            // overwritten.
            additionalPanel.transform.position = additionalPoint.position;
            additionalPanel.transform.parent = bottom.transform;
            additionalPanel.gameObject.SetActive(true);
            // The clan flag comes from clanID above 0, and the ban-exemption flag is always false
            // here.
            additionalPanel.SwitchView(view, new ChatMessageNew { AllMessageInfo = currentMessage }, currentMessage.clanID > 0, false, ThisTransform);
            additionalPanel.transform.position = bottom.transform.position;
        }
        else if (additionalPanel.gameObject.activeSelf)
        {
            additionalPanel.gameObject.SetActive(false);
        }
        else
        {
            additionalPanel.gameObject.SetActive(true);
            additionalPanel.transform.parent = bottom.transform;
            additionalPanel.SwitchView(view, new ChatMessageNew { AllMessageInfo = currentMessage }, currentMessage.clanID > 0, false, ThisTransform);
            additionalPanel.transform.position = bottom.transform.position;
        }
        // The panel takes this card's size on every path, including the one that hides it.
        AdditionalPanelTransform.sizeDelta = ThisTransform.sizeDelta;
    }

    /// <summary>
    /// Keeps the panel's horizontal position and takes the bottom object's height.
    /// </summary>
    private void MovePanelToBottom()
    {
        Vector3 newPos = new Vector3(additionalPanel.transform.position.x, bottom.transform.position.y);
        additionalPanel.transform.position = newPos;
        newPos.x = time.transform.localPosition.x;
        newPos.y = userName.transform.localPosition.y;
    }

    /// <summary>
    /// The Is* checks read currentMessage.type, so they need a message. UpdateInfo returns before
    /// reaching them when there is none.
    /// </summary>
    bool IsRequestMessage()
    {
        return (currentMessage.type == 1);
    }

    public bool IsInviteMessage()
    {
        return (currentMessage.type == 2);
    }

    public bool IsMyInviteMessage()
    {
        return (currentMessage.type == 3);
    }
    public bool IsMessage()
    {
        return (currentMessage.type == 0);
    }
}

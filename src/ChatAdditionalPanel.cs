/*
 * Action panel laid over a chat row, showing the buttons that fit the kind of message. SwitchView
 * stores the message, activates the panel, and sizes and places it over the owner's rect. It then
 * hides all six buttons and turns on the set that belongs to the view type. Some views also slide
 * the clan profile button into the accept or the profile column. The button handlers act on the
 * stored message: they open a user profile, load clan members and open the clan window when they
 * arrive, or send a clan invite.
 */
using UnityEngine;
using UnityEngine.UI;

public class ChatAdditionalPanel : MonoBehaviour
{
    public enum TypeAdditional
    {
        ToMessagePanel = 0,
        ToMessagePanelSimple = 1,
        ToRequestPanel = 2,
        ToInvitePanel = 3,
        ToRequestMemberPanel = 4,
    }
    public Button acceptButton;
    public Button profileButton;
    public Button refuseButton;
    public Button clanProfileButton;
    public Button inviteButton;
    public Button BanButton;
    /// <summary>
    /// Set by SwitchView. The handlers do nothing while it is null.
    /// </summary>
    ChatMessageNew LastMessageInfo;
    private RectTransform MyRect;
    /// <summary>
    /// The RectTransform is cached here. SwitchView activates the panel before sizing it, which
    /// runs OnEnable on an inactive panel, so MyRect is ready by then.
    /// </summary>
    public void OnEnable()
    {
        if (MyRect == null)
            MyRect = gameObject.GetComponent<RectTransform>();
    }
    /// <summary>
    /// OwnerRect is needed even though it defaults to null, because its size and position are read
    /// right away.
    /// </summary>
    public void SwitchView(TypeAdditional TypeView, ChatMessageNew CurrentMessage, bool isHasClan = false, bool UserInBan = false, RectTransform OwnerRect = null)
    {
        LastMessageInfo = CurrentMessage;
        
        gameObject.SetActive(true);

        MyRect.SetWidth(OwnerRect.GetWidth());
        MyRect.SetHeight(OwnerRect.GetHeight());
        MyRect.position = OwnerRect.position;

        // The ban button appears only for chat moderators, and only when UserInBan is false.
        bool UserIsMod = OnlineBuffer.Instance.CurrentUserData.IsChatModerator && !UserInBan;
        
        // Every call starts with all six buttons hidden, so no button from an earlier view is left
        // showing.
        acceptButton.gameObject.SetActive(false);
        refuseButton.gameObject.SetActive(false);
        profileButton.gameObject.SetActive(false);
        clanProfileButton.gameObject.SetActive(false);
        inviteButton.gameObject.SetActive(false);
        BanButton.gameObject.SetActive(false);

        // Message view: profile, plus clan profile if the sender has a clan or invite if not, plus
        // ban for moderators. The simple message view is the same without invite. Request view:
        // profile, accept and refuse. Invite view: accept, refuse and clan profile. Member request
        // view: profile and ban.
        switch (TypeView)
        {
            case TypeAdditional.ToMessagePanel:
                {
                    profileButton.gameObject.SetActive(true);
                    clanProfileButton.gameObject.SetActive(isHasClan);
                    inviteButton.gameObject.SetActive(!isHasClan);
                    BanButton.gameObject.SetActive(UserIsMod);
                    MoveButtonToAccept();
                    break;
                }
            case TypeAdditional.ToMessagePanelSimple:
                {
                    profileButton.gameObject.SetActive(true);
                    clanProfileButton.gameObject.SetActive(isHasClan);
                    BanButton.gameObject.SetActive(UserIsMod);
                    MoveButtonToAccept();
                    break;
                }
            case TypeAdditional.ToRequestPanel:
                {
                    profileButton.gameObject.SetActive(true);
                    acceptButton.gameObject.SetActive(true);
                    refuseButton.gameObject.SetActive(true);
                    MoveButtonToProfile();
                    break;
                }
            case TypeAdditional.ToInvitePanel:
                {
                    acceptButton.gameObject.SetActive(true);
                    refuseButton.gameObject.SetActive(true);
                    clanProfileButton.gameObject.SetActive(true);
                    break;
                }
            case TypeAdditional.ToRequestMemberPanel:
                {
                    profileButton.gameObject.SetActive(true);
                    BanButton.gameObject.SetActive(UserIsMod);
                    break;
                }
        }

    }
    /// <summary>
    /// Keeps the clan profile button's height and takes the accept button's horizontal position, in
    /// world space.
    /// </summary>
    private void MoveButtonToAccept()
    {
        Vector3 acceptPos = new Vector3(acceptButton.transform.position.x, clanProfileButton.transform.position.y);
        clanProfileButton.transform.position = acceptPos;
    }
    private void MoveButtonToProfile()
    {
        Vector3 profileUp = new Vector3(profileButton.transform.position.x, clanProfileButton.transform.position.y);
        clanProfileButton.transform.position = profileUp;
    }

    public void GetUserProfile()
    {
        if (LastMessageInfo != null)
        {
            Interface.Instance.HideChat();
            Player.Instance.OpenMemberProfile(LastMessageInfo.AllMessageInfo.userID);
        }
    }

    public void GetClanProfile()
    {
        // A missing message or a clan ID of 0 or less leaves the chat open and sends nothing.
        int clanID = LastMessageInfo != null ? LastMessageInfo.AllMessageInfo.clanID : 0;
        if (LastMessageInfo != null && clanID>0) 
        {
            Interface.Instance.HideChat();
            // The handler is attached before the request is sent. ClanUpdate detaches itself, so
            // each request opens the clan window once.
            OnlineBuffer.OnClanMembersUpdate += ClanUpdate;
            ServerController.Instance.GetClanMembers(clanID);
        }

    }

    private void ClanUpdate()
    {
        OnlineBuffer.OnClanMembersUpdate -= ClanUpdate;
        ClanController.Instance.SetVievMode(ClanViewType.Preview);
        Interface.Instance.OpenClanWindow();
    }

    public void AcceptRequest()
    {
        if (LastMessageInfo != null)
        {
        }
    }
    public void RefuseRequest()
    {
        if (LastMessageInfo != null)
        {
        }
    }
    public void InviteRequest()
    {
        if (LastMessageInfo != null)
        {
            Interface.Instance.HideChat();
            // The invite text is the localized Label_InviteMeToClan label, a space, and the
            // current clan's name. The chat is hidden during the send and shown again after it.
            ServerController.Instance.SendClanInvite(LastMessageInfo.AllMessageInfo.userID, TextController.Instance.getText("Label_InviteMeToClan") + " " + ClanController.Instance.CurrentClan.Name);
            Interface.Instance.ShowChat();
        }
    }

}

/*
 * Vertical MemberList that gets its member count from the getMemberCount delegate and passes
 * selections to onMemberPress.
 */
using UnityEngine;

public class TextList : MemberList {
    public Vector3 Top = new Vector3(0,40,0);
    public float CardOffset = 20;
    public int VisibleMembers = 3;
    public delegate int GetMemberCount();
	public delegate void OnMemberPress(object obj);

    public GetMemberCount getMemberCount;
	public OnMemberPress onMemberPress;
    ListMember LastMember;
    void Start()
    {
        OnSelect += OnMemberSelect;
		
        SetParametersVertical(Top, CardOffset, VisibleMembers);
        UpdateList();
    }

    /// <summary>
    /// The first OnEnable runs before Start, while Load still ignores calls because no parameters
    /// are set.
    /// </summary>
    void OnEnable()
    {
        UpdateList();
    }
    bool AllowSelect = true;
    public void OnScroll(Vector2 dir)
    {
        if (getMemberCount != null)
        {
            OnScroll(dir, getMemberCount());
            // The next selection after a scroll is swallowed; OnMemberSelect sets the flag back to
            // true either way.
            AllowSelect = false;
        }
    }

    void UpdateList()
    {
        if (getMemberCount != null)
        {
            Load(getMemberCount());
        }
    }

    public void OnMemberSelect(ListMember member)
    {		
        if (AllowSelect)
        {
            Debug.Log ("Type Select");
            if (onMemberPress != null)
            {
				onMemberPress(member);
            }
        }
        AllowSelect = true;
    }
}

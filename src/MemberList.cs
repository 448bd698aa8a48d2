/*
 * Base scrolling list of ListMember cards laid out inside SlideObject, either vertically or
 * horizontally. A caller first sets the layout with SetParametersVertical or
 * SetParametersHorizontal and then calls Load. Load grows the card pool in LoadList, fills cards
 * and shows or hides them in UpdateCards, and derives the scroll limits in UpdateList. OnScroll
 * keeps SlideObject within those limits and blocks presses while the list moves fast. OnPress
 * raycasts under the pointer, presses the hit card and resets the rest, raises OnSelect, and
 * prepares rating or inventory drag state for the selected card.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using UnityEngine.EventSystems;

public class MemberList : MonoBehaviour
{
    protected enum ListType { Vertical, Horizontal, Mixed }

    protected Vector3 TopPosition;
    protected Vector3 LeftPosition;
    protected Vector3 SlideObjMin;
    protected float offset;
    protected float offsetRight;
    protected float offsetBottom;
    protected int VisibleCount;
    protected Vector3 InitPos;
    public GameObject CardPrefab;
    protected float DefaultBottom;
    protected float MaxBottom;
    protected float DefaultX;
    protected float MaxX;
    /// <summary>
    /// Count stored by the last UpdateList; the scroll clamps compare it with VisibleCount.
    /// </summary>
    protected int member_count;
    public GameObject SlideObject;
	public ScrollRect SlideArea;
    [HideInInspector]
    public List<ListMember> CardList = new List<ListMember>();
    public GameObject SelectedMember;
    protected bool Initialized;
    protected int MemberCount;
    protected bool UseMathClamp;
    Vector2 ScrollSpeed = Vector2.zero;
    /// <summary>
    /// OnScroll clears this when scroll speed exceeds MainController.ScrollSencity, and Update sets
    /// it again on the next left mouse press, so a drag does not end in a selection.
    /// </summary>
    protected bool AllowPress = true;
    public bool FixedSize = true;

    protected ListType Type;

    public System.Action<ListMember> OnSelect;

    public bool IsAllowPress()
    {
        return AllowPress;
    }
    public void SetAllowPress(bool value)
    {
        AllowPress = value;
    }
    public void SetRightOffset(float dist)
    {
        offsetRight = dist;
    }

    public void SetBottomOffset(float dist)
    {
        offsetBottom = dist;
    }

    public void SetParametersVertical(Vector3 Top, float card_offset, int visible_members)
    {
        Type = ListType.Vertical;
        // The slide object's current local position becomes the rest position used for scroll
        // clamping and resets.
        InitPos = SlideObject.transform.localPosition;
        TopPosition = Top;
        offset = card_offset;
        VisibleCount = visible_members;
        // Load does nothing until one of the two SetParameters methods has set this flag.
        Initialized = true;
    }
    public void SetParametersHorizontal(Vector3 Left, float card_offset, int visible_members)
    {
        Type = ListType.Horizontal;
        InitPos = SlideObject.transform.localPosition;
        LeftPosition = Left;
        offset = card_offset;
        VisibleCount = visible_members;
        Initialized = true;
    }

    public virtual void Load(int memberCount)
    {
        if (Initialized)
        {
            MemberCount = memberCount;
            // LoadList runs first so that CardList holds at least memberCount cards before
            // UpdateList fills them.
            LoadList(memberCount);
            UpdateList(memberCount);
        }
    }

    public void ClearAllSelects()
    {
        foreach (ListMember member in CardList)
        {
            // Restores each card's normal sprite, then clears the drag zones and resets every
            // card.
            member.GetComponent<Image>().sprite = member.GetComponent<ButtonState>().normalSprite;
        }
		UIDRAGGER.Instance.SetZones(AddItemInCellType.Clear);
        ResetAll();
    }

    public virtual void OnPress()
    {
        if (AllowPress)
        {
            GameObject ob = GetSelectedObject();
            if (ob != null)
            {
                SelectedMember = ob;
                // The instance ID identifies the hit card inside Select.
                Select(ob.GetInstanceID());

                if (OnSelect != null)
                    OnSelect(SelectedMember.GetComponent<ListMember>());

                if (SelectedMember.GetComponent<RatingCard>())
                {
                    RatingWindow.Instance.additonalPanelActive(SelectedMember.transform);
                }

                if (SelectedMember.GetComponent<ItemSlot>())
                {
					// An item that may be worn opens all drop zones; otherwise only one zone is
					// opened.
					if (CanDress()) {
						UIDRAGGER.Instance.CanDress = true;
						UIDRAGGER.Instance.SetZones (AddItemInCellType.All);
					}else{
						UIDRAGGER.Instance.CanDress = false;
						UIDRAGGER.Instance.SetZones (AddItemInCellType.One);
					}

					InventoryItems.Instance.OpenHelpWindow(false);
                }
            }
        }
    }
	/// <summary>
	/// Returns false when the hero selected in ProfileItems already wears, per
	/// OnlineBuffer.ClothAtUnit, an item in the same group as the selected inventory item, meaning
	/// both are in the head list or both are in the body list. Groups are matched on itemID + 1. An
	/// item in neither list, or a hero with no such match, yields true.
	/// </summary>
	public bool CanDress()
	{
		int curHeroID = ProfileItems.Instance.SelectedMember.GetComponent<MiniProfile>().HeroID;
		int curClothID = InventoryItems.Instance.SelectedMember.GetComponent<ItemSlot>().MyItem.itemID+1;
		List<int> HeadCloth = new List<int> {10,20,30,40,50,60,70,80,90,100,110,120};
		List<int> BodyCloth = new List<int> {8,9,18,19,28,29,38,39,48,49,58,59,68,69,78,79,88,89,98,99,108,109,118,119};
		foreach(KeyValuePair<int,Item> item in OnlineBuffer.Instance.ClothAtUnit)
		{
			foreach(KeyValuePair<int,Item.ItemOnHero> item1 in item.Value.itemsOnHero)
			{
				if(curHeroID ==item1.Value.heroID)
				{
					if(HeadCloth.Contains(curClothID))
					{
						if(HeadCloth.Contains(item.Value.itemID+1)) return false;
					}else{
						// A non-head item blocks only when both it and the worn item are in the
						// body list.
						if(BodyCloth.Contains(curClothID)&&BodyCloth.Contains(item.Value.itemID+1)) return false;
					}
				}
			}
		}
		return true;
	}
    public void ResetAll()
    {
        // Select with -1 resets each card whose instance ID is not -1, which clears the selection.
        Select(-1);
    }

    void Select(int id)
    {
        foreach (ListMember card in CardList)
        {
            // The matching card is pressed and every other card is reset, so only one card stays
            // pressed.
            if (card.gameObject.GetInstanceID() == id)
            {
                card.Press();
            }
            else card.Reset();
        }
    }

    void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            AllowPress = true;
        }
    }

    GameObject GetSelectedObject()
    {
        PointerEventData pointer = new PointerEventData(EventSystem.current);
        pointer.position = Input.mousePosition;
        List<RaycastResult> hits = new List<RaycastResult>();
        // Returns the first hit in EventSystem raycast order that carries a ListMember or
        // RatingCard, or null if none does.
        EventSystem.current.RaycastAll(pointer, hits);
        foreach (RaycastResult hit in hits)
        {

            if (hit.gameObject.GetComponent<ListMember>() ||
                hit.gameObject.GetComponent<RatingCard>())
                return hit.gameObject;
        }
        return null;
    }
    public float GetEndRightPosition()
    {
        // Local x of the last card; CardList must not be empty.
        return CardList[CardList.Count - 1].transform.localPosition.x;
    }
    protected virtual void VerticalScroll(Vector2 dir, int memberCount)
    {
        // The dir argument is replaced by the ScrollRect velocity, so the value callers pass has
        // no effect.
        dir = SlideArea.velocity;

        if (member_count > VisibleCount)
        {
            if (dir.y > 0)
            {
                // Moving up to or past MaxBottom stops the scroll and pins y there; moving down to
                // or below DefaultBottom snaps the list back to InitPos.
                if (SlideObject.transform.localPosition.y >= MaxBottom)
                {
                    SlideArea.StopMovement();
                    Vector3 v3 = SlideObject.transform.localPosition;
                    v3.y = MaxBottom;
                    SlideObject.transform.localPosition = v3;
                }
            }
            else if (dir.y < 0)
            {
                if (SlideObject.transform.localPosition.y <= DefaultBottom)
                {
                    SlideArea.StopMovement();
                    SlideObject.transform.localPosition = InitPos;
                }
            }
        }
			
    }

    public void HorizontalScroll(Vector2 dir, int memberCount)
    {
        if (!UseMathClamp)
        {
            dir = SlideArea.velocity;
            if (member_count > VisibleCount)
            {
                if (dir.x > 0)
                {
                    // Positive x velocity clamps at DefaultX and negative at MaxX; for example,
                    // DefaultX 0, 8 members, 3 visible, offset 20 and offsetRight 0 give MaxX
                    // -100.
                    if (SlideObject.transform.localPosition.x >= DefaultX)
                    {
                        SlideArea.StopMovement();
                        Vector3 v3 = SlideObject.transform.localPosition;
                        v3.x = DefaultX;
                        SlideObject.transform.localPosition = v3;
                    }
                }
                else if (dir.x < 0)
                {
                    if (SlideObject.transform.localPosition.x <= MaxX)
                    {
                        SlideArea.StopMovement();
                        Vector3 v3 = SlideObject.transform.localPosition;
                        v3.x = MaxX;
                        SlideObject.transform.localPosition = v3;
                    }
                }
            }
        }
        else
        {
            float EndPosition = GetEndRightPosition();
            Vector3 v3 = SlideObject.transform.localPosition;
            // Keeps x between SlideObjMin.x - EndPosition and SlideObjMin.x; with SlideObjMin.x 0
            // and the last card at 300, x stays in -300..0.
            v3.x = Mathf.Clamp(SlideObject.transform.localPosition.x,
                SlideObjMin.x - EndPosition, SlideObjMin.x);
            SlideObject.transform.localPosition = v3;
        }
    }

    public void OnScroll(Vector2 dir, int memberCount)
    {
		if (SlideArea.velocity.magnitude > MainController.ScrollSencity) {
			AllowPress = false;
		}

        // When all members fit in view, the list is held at InitPos and does not scroll.
        if (memberCount <= VisibleCount)
        {
            SlideArea.StopMovement();
            SlideObject.transform.localPosition = InitPos;
        }
        else
        {
            if (Type == ListType.Vertical)
            VerticalScroll(dir, memberCount);
            else if (Type == ListType.Horizontal)
                HorizontalScroll(dir, memberCount);
        }
    }
   
    protected virtual void LoadList(int memberCount)
    {
        int card_count = CardList.Count;
        int needed_count = memberCount;
        Vector3 pos;
        if (Type == ListType.Vertical)
            pos = TopPosition;
        else
            pos = LeftPosition;
        for (int i = 0; i < needed_count; i++)
        {
            // Existing cards are reused, and a new one is instantiated only when i is past the
            // pool size, so the pool never shrinks.
            if (i + 1 > card_count)
            {
                GameObject ob = Instantiate(CardPrefab, pos, Quaternion.identity) as GameObject;
				ob.transform.SetParent(SlideObject.transform);
				if (FixedSize)
					ob.transform.localScale = Vector3.one;
				else
					ob.transform.localScale = CardPrefab.transform.localScale;
				ob.transform.localPosition = pos;
                ListMember card = ob.GetComponent<ListMember>();
                if (Type == ListType.Vertical)
                {
                    // Vertical cards alternate type: even indices get 1 and odd indices get 0.
                    if (i % 2 == 0)
                        card.SetType(1);
                    else card.SetType(0);
                }
                else
                    card.SetType(0);

                CardList.Add(card);
            }
            // Pool cards beyond memberCount are not touched here; UpdateCards hides them.
            CardList[i].gameObject.SetActive(true);
			

            if (Type == ListType.Vertical)
            {
                // Each card sits offset below the previous one (vertical) or to its right
                // (horizontal), starting at TopPosition or LeftPosition.
                pos.y -= offset;
            }
            else if (Type == ListType.Horizontal)
                pos.x += offset;
        }

    }

    public virtual void UpdateCards(int member_count)
    {
        int i = 0;
        foreach (ListMember card in CardList)
        {
            if (i < member_count)
            {
                // The card's position in the pool is passed as its data index; cards past
                // member_count are hidden only if still active.
                card.SetData(i);
                card.Show();
            }
            else
            {
                if (card.gameObject.activeSelf)
                {
                    card.Hide();
                }
            }
            i++;
        }
    }

    public float GetBottomY()
    {
		// With the TextList defaults this gives 40 - 3 * 20 = -20.
		return TopPosition.y-VisibleCount*offset;
    }

    public float GetShift()
    {
        return SlideObject.transform.localPosition.y;
    }
    protected virtual void UpdateList(int memberCount)
    {
        UpdateCards(memberCount);
        member_count = memberCount;
        // Number of members beyond the visible ones, floored at 0.
        int localCount = member_count - VisibleCount;
        if (localCount < 0) localCount = 0;
        DefaultBottom = InitPos.y;
        DefaultX = InitPos.x;

        if (Type == ListType.Vertical)
        {
            // For example, 10 members, 3 visible, offset 20, InitPos.y 0 and offsetBottom 0 give
            // MaxBottom = 0 + 7 * 20 = 140.
            MaxBottom = DefaultBottom + localCount * offset + offsetBottom;
        }
        else if (Type == ListType.Horizontal)
            MaxX = (DefaultX - localCount * offset) - offsetRight;
    }
}

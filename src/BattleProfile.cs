/*
 * Binds a battle profile widget to a HeroAI. UpdateInfo pushes the hero's health percentage into
 * the HP bar. The first time the bar's fill reaches zero, the profile adds itself to
 * FightController's KickProfiles list, and the Dead flag stops it from being added again. SetStars
 * lights star objects at the positions GetStarsCount picks. Start copies the class icon's sprite
 * and local position from BattleInterface, so SetHero must run before Start. SpellStatus holds an
 * id, a fill and a price in anti-cheat obscured types.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using CodeStage.AntiCheat.ObscuredTypes;

public class SpellStatus
{
    public ObscuredInt ID;
    public ObscuredFloat fill;
    public ObscuredInt SpellPrice;
}

public class BattleProfile : MonoBehaviour
{
    public ColorBar HPBar;
    public HeroAI CurrentHero;
    public Image Icon;
    private BattleIcon HeroIcon;
    /// <summary>
    /// Starts at 0 and becomes 1 once the profile has been queued for kicking. Later updates then
    /// skip the Add.
    /// </summary>
    private int Dead;

    public List<GameObject> Stars = new List<GameObject>();

    public void SetHero(HeroAI hero)
    {
        CurrentHero = hero;
    }

    public void UpdateInfo()
    {
        if (HPBar != null)
        {
            if (CurrentHero != null)
            {
                float val = CurrentHero.GetHealthPercents();
                HPBar.SetProgress(val);
                // The test reads the bar's fill after SetProgress rather than val itself, so it
                // depends on how ColorBar stores the value.
                if (HPBar.bar.fillAmount <= 0 && Dead == 0)
                {
                    FightController.Instance.KickProfiles.Add(this);
                    Dead = 1;
                }
            }
        }
    }

    /// <summary>
    /// Maps a star count to the indices of the Stars entries to light. For example, 3 gives 2, 3
    /// and 4, and 5 gives 0 through 4. Any count outside 1 to 6, including 0 or a negative, gives
    /// an empty array.
    /// </summary>
    public int[] GetStarsCount(int CountStars)
    {
        switch (CountStars)
        {
            case 1:
                {
                    return new int[] {3};
                }

            case 2:
                {
                    return new int[] {2, 3};
                }

            case 3:
                return new int[] {2, 3, 4};
            case 4:
                return new int[] {1, 2, 3, 4};
            case 5:
                return new int[] {0, 1, 2, 3, 4};
            case 6:
                return new int[] {0, 1, 2, 3, 4, 5};
        }

        return new int[] {};
    }

    /// <summary>
    /// Only turns stars on and never off, so stars lit by an earlier call stay lit. Stars needs at
    /// least six entries for a count of 6 (index 5) and five for the other counts. For example,
    /// SetStars(2) lights entries 2 and 3.
    /// </summary>
    public void SetStars(int StarsCount)
    {
        int[] StarsPos = GetStarsCount(StarsCount);
        List<int> StarList = new List<int>();
        StarList.AddRange(StarsPos);
        foreach (int i in StarList)
        {
            Stars[i].SetActive(true);
        }
    }

    void Start()
    {
        Hero hero = CurrentHero.GetHeroProfile();
        HeroIcon = BattleInterface.Instance.GetHeroIcon(hero.BasicClass);
        // When BattleInterface has no icon for the hero's class, Icon keeps its current sprite and
        // position.
        if (HeroIcon != null)
        {
            Icon.sprite = HeroIcon.GetComponent<Image>().sprite;
            Icon.SetNativeSize();
            Icon.transform.localPosition = HeroIcon.transform.localPosition;
        }
    }    
}

/*
 * Refreshes each BuildingCard in cardList, in list order, by calling UpdateCard.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class BuildingsPanel : MonoBehaviour
{
    public List<BuildingCard> cardList;

    public void UpdateCards()
    {
        foreach (BuildingCard bCard in cardList)
        {
            bCard.UpdateCard();
        }
    }
}

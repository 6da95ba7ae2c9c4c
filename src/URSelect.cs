/*
 * Drives a clothing selector for the bear. ShowHideSelect opens or closes a slot's item list,
 * SwitchLeft and SwitchRight step a preview through it with wrap-around, and UpdateWardrobe keeps
 * the worn outfit consistent. CurrentClothes holds the worn object per slot (0 hat, 1 T-shirt, 2
 * shorts, 3 overall), with NoOverall meaning no overall, and a worn overall hides slots 1 and 2.
 * Item lists nest as bear, then slot, then items, and bearIndex and itemIndex persist through
 * PlayerPrefs. Small helpers set an animator state, play yawn sounds by bear level, and keep a
 * one-time flag that hides a wardrobe light.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class URSelect : MonoBehaviour {

    public static URSelect Instance;
    public GameObject selectContainer;
    public GameObject selectMenu;
    public GameObject gameContainer;

    /// <summary>
    /// showSel tracks whether the item selector is open and showWard whether the wardrobe menu is
    /// open; each flips on every call of its toggle.
    /// </summary>
    private bool showSel;
    private bool showWard;

    public int bearIndex;
    public int clothesIndex;

    /// <summary>
    /// itemIndex is the previewed position in list.selectItems; maxIndex is its last valid index,
    /// set when a list is opened.
    /// </summary>
    private int itemIndex;
    private int maxIndex;
    private int prevIndex;

    public NeedsController needsScripts;

    public List<ListOfSelectItems> ListOfListOfSelectItems;

    private void Awake()
    {      
        Instance = this;
    }
    private void Start()
    {
        Load();
        selectContainer.SetActive(false);
    }

    public void SwitchLeft()
    {
        prevIndex = itemIndex;
        // Wraps around: with three items (maxIndex 2), index 0 moves to 2. list and maxIndex must
        // already be set by ShowHideSelect.
        if (itemIndex == 0)
        {
            itemIndex = maxIndex;
        }
        else
        {
            itemIndex--;
        }
        list.selectItems[prevIndex].SetActive(false);
        list.selectItems[itemIndex].SetActive(true);

        UpdateWardrobe(clothesIndex, true);
    }

    public void SwitchRight()
    {
        prevIndex = itemIndex;
        if (itemIndex == maxIndex)
        {
            itemIndex = 0;
        }
        else
        {
            itemIndex++;
        }
        list.selectItems[prevIndex].SetActive(false);
        list.selectItems[itemIndex].SetActive(true);

        UpdateWardrobe(clothesIndex, true);
    }

    public GameObject NoOverall;
    public GameObject[] CurrentClothes;

    /// <summary>
    /// opening is true while the selector is shown or browsed and false when it closes; case
    /// numbers match the slot numbers in CurrentClothes.
    /// </summary>
    private void UpdateWardrobe(int index, bool opening)
    {
       switch (index)
        {
        //Шляпу
        case 0:
            // On close with an overall worn, the hat case hides shirt and shorts so they stay
            // covered.
            if (CurrentClothes[3] != NoOverall && !opening)
            {
                CurrentClothes[1].SetActive(false);
                CurrentClothes[2].SetActive(false);
            }
            if (list.selectItems[itemIndex] != CurrentClothes[clothesIndex])
            {
                CurrentClothes[clothesIndex].SetActive(false);
            }
            break;
        //Футболку
        case 1:         
            if (list.selectItems[itemIndex] != CurrentClothes[clothesIndex])
            {
                CurrentClothes[clothesIndex].SetActive(false);
            }
            // Previewing a shirt takes off any worn overall at once, writing NoOverall into slot 3
            // before the selector closes.
            if (CurrentClothes[3] != NoOverall)
            {
                CurrentClothes[3].SetActive(false);
                CurrentClothes[3] = NoOverall;
            }
            list.selectItems[itemIndex].SetActive(true);
            CurrentClothes[2].SetActive(true);
            break;
        //Шорты
        case 2:
            if (list.selectItems[itemIndex] != CurrentClothes[clothesIndex])
            {
                CurrentClothes[clothesIndex].SetActive(false);
            }
            if (CurrentClothes[3] != NoOverall)
            {
                CurrentClothes[3].SetActive(false);
                CurrentClothes[3] = NoOverall;
            }
            list.selectItems[itemIndex].SetActive(true);
            CurrentClothes[1].SetActive(true);
            break;
        //Комбинезон
        case 3:
            if (list.selectItems[itemIndex] != CurrentClothes[clothesIndex])
            {
                CurrentClothes[clothesIndex].SetActive(false);
            }
            // Previewing a real overall hides shirt and shorts; previewing the NoOverall entry
            // while it is active removes the overall and shows them again.
            if (!NoOverall.activeInHierarchy || list.selectItems[itemIndex] != NoOverall)
            {
                CurrentClothes[1].SetActive(false);
                CurrentClothes[2].SetActive(false);
            }
            else
            {
                CurrentClothes[3].SetActive(false);
                CurrentClothes[3] = NoOverall;
                CurrentClothes[1].SetActive(true);
                CurrentClothes[2].SetActive(true);
            }
            break;
        }
    }

    public void CloseSelect()
    {
        selectContainer.SetActive(false);
        gameContainer.SetActive(true);
    }

    SelectItems list;

    public void ShowHideSelect()
    {
        // Picks the item array for the current bear and slot: bearIndex 1 with clothesIndex 2
        // gives the second bear's shorts list.
        list = ListOfListOfSelectItems[bearIndex].listOfSelectItems[clothesIndex];
        maxIndex = list.selectItems.Length - 1;

        RoomController.I.Changeroom(0);

        // The same method opens and closes, and the flag flips first so the branches below test
        // the new state.
        showSel = !showSel;
        selectMenu.SetActive(!showSel);
        selectContainer.SetActive(showSel);
        gameContainer.SetActive(false);

        if(!showSel)  //Нажали крестик
        {
            MenuButton.I.state = 0;
            UpdateWardrobe(clothesIndex, showSel);
            // Each selectable item needs a LockItem component; an unavailable item is only a
            // preview and is thrown away in the else branch.
            if (list.selectItems[itemIndex].GetComponent<LockItem>().available)
            {
                CurrentClothes[clothesIndex].SetActive(false);
                CurrentClothes[clothesIndex] = list.selectItems[itemIndex];

                // Reactivates every worn slot, then hides shirt and shorts again if an overall is
                // worn, keeping the overall rule.
                foreach (GameObject currClothes in CurrentClothes)
                {
                    currClothes.SetActive(true);
                }

                if (CurrentClothes[3] == NoOverall)
                {
                    CurrentClothes[1].SetActive(true);
                    CurrentClothes[2].SetActive(true);
                }
                else
                {
                    CurrentClothes[1].SetActive(false);
                    CurrentClothes[2].SetActive(false);
                }

            }
            else        //все, кроме открытых вещей
            {
                foreach (GameObject c in list.selectItems)
                {
                    c.SetActive(false);
                }

                foreach (GameObject cl in CurrentClothes)
                {
                    cl.SetActive(true);
                }

                if (CurrentClothes[3] != NoOverall)
                {
                    CurrentClothes[1].SetActive(false);
                    CurrentClothes[2].SetActive(false);
                }
            }
        }

        if (showSel)
        {
            MenuButton.I.state = 1;
            if(clothesIndex == 3)
            {
                // Shows the NoOverall entry so the overall list offers a way to wear none.
                NoOverall.SetActive(true);
            }
            UpdateWardrobe(clothesIndex, showSel);
        }
        // Each open and close restarts browsing at the first item.
        itemIndex = 0;   
        prevIndex = 0;
    }

    public void ShowEndGame()
    {
        gameContainer.SetActive(false);
    }

    public void Load()
    {
        // Keys that were never saved fall back to 0.
        bearIndex = PlayerPrefs.GetInt("BearIndex", 0);
        itemIndex = PlayerPrefs.GetInt("ItemIndex", 0);
    }

    public void Save()
    {
        PlayerPrefs.SetInt("BearIndex", bearIndex);
        PlayerPrefs.SetInt("ItemIndex", itemIndex);
    }

    public void ShowHideWardrobe()
    {
        // The flag is tested before it flips, so this branch runs when the wardrobe is being
        // opened.
        if (!showWard) //Нажали стрел
        {
            MenuButton.I.state = 0;
            AudioManager.I.PlayLoopSound(AudioClips.I.sounds[0]);
            Debug.Log("Play");
        }
        else  //Нажали крестик
        {
            MenuButton.I.state = 2;
            AudioManager.I.StopLoopSound();
        }
        showWard = !showWard;
        selectMenu.SetActive(showWard);
        selectContainer.SetActive(false);
        gameContainer.SetActive(!showWard);
        needsScripts.enabled = !showSel;
    }

    public void ShowHatSelect()
    {
        clothesIndex = 0;
        ShowHideSelect();
    }

    public void ShowTShortSelect()
    {
        clothesIndex = 1;
        ShowHideSelect();
    }

    public void ShowShortSelect()
    {
        clothesIndex = 2;
        ShowHideSelect();
    }

    public void ShowOverallSelect()
    {
        clothesIndex = 3;
        ShowHideSelect();
    }
}

/// <summary>
/// Serializable so the inspector can edit the nested lists: the outer index is bearIndex and the
/// inner index is clothesIndex.
/// </summary>
[System.Serializable]
public class ListOfSelectItems
{
    public List<SelectItems> listOfSelectItems;
}

[System.Serializable]
public class SelectItems
{
    public GameObject[] selectItems;
}
public class UpdateAnimator : MonoBehaviour
{
    public void StopYawn()
    {
        BearBehaviour.I.Bear.SetInteger("State", 0);
    }

    public void PlayYawnSigh()
    {
        AudioManager.I.PlaySound(AudioClips.I.sounds[10]);
    }

    public void PlayYawn()
    {
        // Levels split into three ranges that don't overlap, so exactly one clip plays; level 12
        // falls in 9 to 13 and plays sounds[8].
        if (BearAge.I.CurrentLevel < 9)
        {
            AudioManager.I.PlaySound(AudioClips.I.sounds[7]);
        }
        if (BearAge.I.CurrentLevel >= 9 && BearAge.I.CurrentLevel < 14)
        {
            AudioManager.I.PlaySound(AudioClips.I.sounds[8]);
        }
        if (BearAge.I.CurrentLevel >= 14)
        {
            AudioManager.I.PlaySound(AudioClips.I.sounds[9]);
        }
    }
}
public class WardrobeAnim : MonoBehaviour
{
    public int wardrobeAnim;

    public GameObject wardrobeLight;

    public static WardrobeAnim I;

    void Awake()
    {
        I = this;
    }


    void Start()
    {
        Load();
    }



    public void Save()
    {
        // Save always records 1, so after one save the light stays hidden on later loads.
        wardrobeAnim = 1;
        PlayerPrefs.SetInt("WardrobeAnim", wardrobeAnim);
    }

    public void Load()
    {
        // With no stored key, the value already in wardrobeAnim is kept as the default.
        wardrobeAnim = PlayerPrefs.GetInt("WardrobeAnim", wardrobeAnim);
        if (wardrobeAnim == 1)
        {
            wardrobeLight.SetActive(false);
        }
        Debug.Log("Load");
    }

}

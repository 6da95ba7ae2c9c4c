/*
 * Drives a vertically scrolling level map and the marker for the bear's level. Update clamps the
 * map's y between bottomPoint and topPoint each frame, and while move is set it slides the map
 * toward a point chosen from BearAge's current level. The level-up display is a chain of tween
 * callbacks that share one eventDelegate: Congrats fades in a panel, HideCongrats fades it out,
 * HideMark fades the marker, ShowMark moves the marker and fades it back in, and off restores the
 * menu button.
 */
using System.Collections.Generic;
using UnityEngine;

public class MapController : MonoBehaviour {

    public static MapController I;

    public float min;
    public float max;

    public float val;


    public GameObject gameContainer;

    public GameObject mark;

    public GameObject topPoint, bottomPoint;

    public bool open, move = false;

    public Transform[] markPositions;
    public Transform[] lvlPoints;

    public UIDragScrollView uidrag;


    public TweenAlpha[] tweens;

    public TweenAlpha giftTween, congratsTween;
    public EventDelegate eventDelegate;
    public GameObject menuButton;

    private void Awake()
    {
        I = this;
    }

    void OnEnable()
    {
        // Each time the map is shown, the marker is placed at the current level's entry, so
        // markPositions needs one entry per level.
        UpdateMarkPosition(BearAge.I.CurrentLevel);
    }

    void Update()
    {
        min = bottomPoint.transform.position.y;
        max = topPoint.transform.position.y;
        val = transform.position.y;
        val = Mathf.Clamp(val, min, max);
        // bearType values are used as 1-based, so a value of 1 selects index 0 of lvlPoints and
        // tweens.
        var typeBearId = BearAge.I.bearType[BearAge.I.CurrentLevel] - 1;

        if (move)
        {
            // At levels 4, 9 and 14, dragging is locked while the map scrolls to the point for the
            // bear type; when it arrives, that type's tween fades in and the menu button returns.
            if (BearAge.I.CurrentLevel == 4 || BearAge.I.CurrentLevel == 9 || BearAge.I.CurrentLevel == 14)
            {
                uidrag.enabled = false;
                // MoveTowards advances at most 0.01 per frame and lands exactly on the target, so
                // the equality check can end the move; for example, going from 2.00 to 1.95 takes
                // five frames.
                val = Mathf.MoveTowards(val, lvlPoints[typeBearId].position.y, 0.01f);
                if (val == lvlPoints[typeBearId].position.y)
                {
                    move = false;
                    menuButton.SetActive(true);
                    tweens[typeBearId].enabled = true;
                    tweens[typeBearId].from = 0f;
                    tweens[typeBearId].to = 1f;
                    tweens[typeBearId].Play();
                    uidrag.enabled = true;
                }
            }
            else
            {
                // Levels 3 to 6 scroll to lvlPoints[0], 7 to 11 to lvlPoints[1], and 12 and up to
                // lvlPoints[2]; levels 0 to 2 match no band, so move stays set.
                if (BearAge.I.CurrentLevel > 2 && BearAge.I.CurrentLevel <= 6)
                {
                    val = Mathf.MoveTowards(val, lvlPoints[0].position.y, 0.01f);
                    if (val == lvlPoints[0].position.y)
                    {
                        move = false;
                    }
                }

                if (BearAge.I.CurrentLevel > 6 && BearAge.I.CurrentLevel <= 11)
                {

                    val = Mathf.MoveTowards(val, lvlPoints[1].position.y, 0.01f);
                    if (val == lvlPoints[1].position.y)
                    {
                        move = false;
                    }
                }

                if (BearAge.I.CurrentLevel > 11)
                {
                    val = Mathf.MoveTowards(val, lvlPoints[2].position.y, 0.01f);
                    if (val == lvlPoints[2].position.y)
                    {
                        move = false;
                    }
                }
            }
        }

        // The clamped value is written back even when the map is not moving, which keeps dragging
        // inside min and max.
        transform.position = new Vector3(transform.position.x, val, transform.position.z);
    }

    void UpdateMarkPosition(int level)
    {
        
        mark.transform.position = markPositions[level].position;
    }

    public void OpenHideMap()
    {
        open = !open;
        if (open)
        {
            gameObject.SetActive(true);
            gameContainer.SetActive(false);
            MenuButton.I.state = 3;
            transform.position = new Vector3(transform.position.x, max, transform.position.z);
        }
        else
        {
            gameObject.SetActive(false);
            gameContainer.SetActive(true);
            MenuButton.I.state = 2;
        }

        BearBehaviour.I.Bear.SetInteger("State", 0);
    }

    public void Move()
    {
        move = true;
        giftTween.enabled = true;
        giftTween.PlayReverse();
        HideMark();
    }

    public void GetGift()
    {
        // Shows the marker at the level just finished while the gift panel fades in.
        UpdateMarkPosition(BearAge.I.CurrentLevel - 1);

        menuButton.SetActive(false);
        giftTween.enabled = true;
        giftTween.from = 0f;
        giftTween.to = 1f;
        giftTween.Play();
    }

    public void Congrats()
    {
        Debug.Log("State1");
        menuButton.SetActive(false);
        if (congratsTween.onFinished.Count > 0)
        {
            congratsTween.onFinished.Clear();
        }
        congratsTween.from = 0f;
        congratsTween.to = 1f;
        congratsTween.enabled = true;
        congratsTween.Play();
        // The single eventDelegate is retargeted at each step, so a finishing tween calls only the
        // next method in the chain.
        eventDelegate.Clear();
        eventDelegate.Set(this, "HideCongratsAction");
        congratsTween.onFinished.Add(eventDelegate);
        UpdateMarkPosition(BearAge.I.CurrentLevel - 1);
        move = true;
    }

    public void HideCongratsAction()
    {
        // Waits one second after the congratulations tween finishes before fading it out.
        Invoke("HideCongrats", 1f);
    }

    void HideCongrats()
    {
        Debug.Log("State2");
        if (congratsTween.onFinished.Count > 0)
        {
            congratsTween.onFinished.Clear();
        }
        congratsTween.enabled = true;
        congratsTween.PlayReverse();
        congratsTween.onFinished.Remove(eventDelegate);
        eventDelegate.Clear();
        eventDelegate.Set(this, "HideMark");
        congratsTween.onFinished.Add(eventDelegate);
    }

    void HideMark()
    {
        Debug.Log("State3");
        if (mark.GetComponent<TweenAlpha>().onFinished.Count > 0)
        {
            mark.GetComponent<TweenAlpha>().onFinished.Clear();
        }
        mark.GetComponent<TweenAlpha>().from = 1f;
        mark.GetComponent<TweenAlpha>().to = 0f;
        mark.GetComponent<TweenAlpha>().enabled = true;
        mark.GetComponent<TweenAlpha>().Play();
        congratsTween.onFinished.Remove(eventDelegate);
        eventDelegate.Clear();
        eventDelegate.Set(this, "ShowMark");
        mark.GetComponent<TweenAlpha>().onFinished.Add(eventDelegate);
    }

    void ShowMark()
    {
        Debug.Log("State4");
        if (mark.GetComponent<TweenAlpha>().onFinished.Count > 0)
        {
            congratsTween.onFinished.Clear();
        }
        // Moves the hidden marker to the new level before fading it back in.
        UpdateMarkPosition(BearAge.I.CurrentLevel);
        mark.GetComponent<TweenAlpha>().enabled = true;
        mark.GetComponent<TweenAlpha>().PlayReverse();
        if (congratsTween.onFinished.Count > 0)
        {
            congratsTween.onFinished.Clear();
        }
        if (mark.GetComponent<TweenAlpha>().onFinished.Count > 0)
        {
            mark.GetComponent<TweenAlpha>().onFinished.Clear();
        }
        congratsTween.onFinished.Remove(eventDelegate);
        eventDelegate.Clear();
        // off runs when the marker's fade-in ends and re-enables the menu button that Congrats or
        // GetGift hid.
        eventDelegate.Set(this, "off");
       
        mark.GetComponent<TweenAlpha>().onFinished.Add(eventDelegate);
    }

    void off()
    {
        Debug.Log("State5");
        mark.GetComponent<TweenAlpha>().enabled = false;
        menuButton.SetActive(true);
    }
}

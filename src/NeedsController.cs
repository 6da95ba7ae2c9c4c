/*
 * Holds the needs and starts them all in Start, then calls each need's own Update every frame.
 * Satisfaction fills a need only when its index equals the current room and every need it depends
 * on is at least MinDependValue. Each dependency below that value raises DepEffect with its index,
 * so a listener can flash it. The end flag skips these checks and ends the need's satisfaction.
 */
using System.Collections.Generic;
using UnityEngine;

public class NeedsController : MonoBehaviour {

    public static NeedsController I;

    public float MinDependValue;

    public event System.Action<int> DepEffect;

    public List<Need> Needs;

    private void Awake()
    {
        I = this;
    }

    public void Init()
    {
    }

    public void StartGame()
    {
        foreach(var need in Needs)
        {
            need.isPlaying = true;
        }
    }

    /// <summary>
    /// With end set the need's satisfaction ends unconditionally; otherwise it is filled only in
    /// its own room.
    /// </summary>
    public void Satisfaction(int need, bool end = false)
    {
        if (end)
        {
            Needs[need].Satisfaction(true);
            return;
        }

        if (need == RoomController.I.CurrentRoom)
        {
            bool satisfaction = true;
            // All dependencies are checked even after one fails, so DepEffect fires once for each
            // low dependency. For example, with MinDependValue 20 and dependencies at 10 and 50,
            // only the first raises DepEffect and nothing is filled.
            foreach(var dependNeed in Needs[need].Depends)
            {
                if (Needs[dependNeed].CurrentValue < MinDependValue)
                {
                    satisfaction = false;
                    if (DepEffect != null)
                    {
                        DepEffect(dependNeed);
                    }
                }
            }

            if (satisfaction)
            {
                Needs[need].Satisfaction(false);
            }
        }
    }

    void Start () {
        StartGame();
    }
	
	/// <summary>
	/// Each need fills, drains and colours its indicator in its own Update.
	/// </summary>
	void Update () {
        foreach(var need in Needs)
        {
            need.Update();
        }
	}
}

public partial class Need{
    public float greenZone = 80f;
    public float yellowZone = 30f;

    public int MinPointValue;
    public int MaxPointValue;

    public float ChangeSpeed;
    
    public int NeedId;

    float GradualIncrease()
    {
        var increaseValue = 2f;
        var decreaseValue = 1f;
        // The result grows as the value falls below yellowZone and turns negative above it; with
        // the defaults and CurrentValue 10 it gives (30 - 10) * 2 / 1 = 40.
        return (yellowZone - CurrentValue) * increaseValue / decreaseValue;
    }

    float Habituation()
    {
        var startHabituation = greenZone;
        var interval = 10f;
        // modifier is returned for the first 80 seconds: 1 while the need is being satisfied, 0.5
        // otherwise.
        var modifier = isSatisfaction ? 1f : 0.5f;
        var time = Time.timeSinceLevelLoad;
        // Equals 90 - time with the defaults, so the ramp applies only after 80 seconds since
        // level load; at 85 s it returns 0.5, and from 90 s on 0.
        var elapsedTime = interval - time + startHabituation;
        
        return elapsedTime < interval ? System.Math.Max(elapsedTime, 0f) / interval : modifier;
    }

    void ColorChange()
    {
        // Values above greenZone turn green, values above yellowZone up to greenZone turn yellow,
        // and the rest turn red; for example, 50 with the defaults is yellow.
        if (CurrentValue > greenZone)
        {
            ColorToGreen();
        }
        else if (CurrentValue > yellowZone && CurrentValue <= greenZone)
        {
            ColorToYellow();
        }
        else if (CurrentValue <= yellowZone)
        {
            ColorToRed();
        }
    }

    void ColorToGreen()
    {
        needColor.to = green;
        needColor.PlayForward();
    }

    void ColorToYellow()
    {
        needColor.to = yellow;
        needColor.PlayForward();
    }

    void ColorToRed()
    {
        needColor.to = red;
        needColor.PlayForward();
    }

    Color green = new Color(0.27f, 1f, 0.1f);

    Color yellow = new Color(1f, 0.85f, 0.1f);
    Color red = new Color(1f, 0.2f, 0.1f);

    public TweenColor needColor;
}

using UnityEngine;

public class NeedsUI : MonoBehaviour {

    public UI2DSprite[] NeedsIndicators;
    public TweenColor[] Deps;
    bool started;

    void OnEnable()
    {
        // Subscribes again what OnDisable removed; the first subscription is Start's.
        if (started) NeedsController.I.DepEffect += OnDepeffect;
    }

    void OnDisable()
    {
        NeedsController.I.DepEffect -= OnDepeffect;
    }

    void Start () {

        started = true;
        NeedsController.I.DepEffect += OnDepeffect;
    }
	
	void Update () {
        // Assumes at least four needs and indicators, each value on a 0–100 scale.
        for(int i=0;i<4;i++)
        {
            NeedsIndicators[i].fillAmount = NeedsController.I.Needs[i].CurrentValue / 100f;
        }
	}

    public void Satis(int need)
    {
        NeedsController.I.Satisfaction(need);
    }

    public void OnDepeffect(int dep)
    {
        Deps[dep].ResetToBeginning();
        Deps[dep].enabled = true;
        Deps[dep].PlayForward();
        // One timer stops all dependency effects, so each new effect restarts it.
        CancelInvoke("OffEffect");
        Invoke("OffEffect", 2f);
    }

    public void OffEffect()
    {
        foreach(var st in Deps)
        {
            st.enabled = false;
        }
    }
}

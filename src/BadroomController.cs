/*
 * Toggles the room between lit and dark, switching sprites, the direct light, the bear's animator
 * State and need 3's satisfaction together. Going dark sets end; Update then calls SwitchLight to
 * relight once need 3 reports isSatisfaction false.
 */
using UnityEngine;

public class BadroomController : MonoBehaviour
{
	public UI2DSprite BG;
	public UI2DSprite FG;
	public UIButton Button;
	public Sprite OnSprite;
	public Sprite OffSprite;
	public Sprite BGOn;
	public Sprite BGOff;
	public Sprite FGOn;
	public Sprite FGOff;
	public GameObject DirectLight;
	private bool end = false;
	public bool active = true;
	public void SwitchLight()
	{
		// Going dark is refused while need 3 is at 70 or more. Since end is true only while dark,
		// switching back on is never blocked.
		if (NeedsController.I.Needs[3].CurrentValue >= 70f && !end) {
			return;
		}

		if (active)
		{
			BearBehaviour.I.Bear.SetInteger("State", 3);
			NeedsController.I.Satisfaction(3, false);
			BG.sprite2D = BGOff;
			FG.sprite2D = FGOff;
			Button.normalSprite2D = OffSprite;
			DirectLight.SetActive(false);
			BearBehaviour.I.Action(true);
			end = true;
		}
		else
		{
			BearBehaviour.I.Bear.SetInteger("State", 0);
			NeedsController.I.Satisfaction(3, true);
			BG.sprite2D = BGOn;
			FG.sprite2D = FGOn;
			Button.normalSprite2D = OnSprite;
			DirectLight.SetActive(true);
			BearBehaviour.I.Action(false);
			end = false;
		}
		active = !active;
	}

	private void Start()
	{
		
	}

	private void Update()
	{
		// After going dark, active is false, so this call takes the relighting branch.
		if (end && !NeedsController.I.Needs[3].isSatisfaction) {
			SwitchLight();
			end = false;	
		}
	}
}

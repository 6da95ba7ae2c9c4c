/*
 * Drives the bear's facial blend shapes, its facing and its Animator State from per-frame flags.
 * Eat, Blink, Pee and Action set the flags, and Update plays them out. Each frame it pins the bear
 * to the current room's position, runs the eating and blinking cycles, closes the eyes while
 * asleep and turns the bear while peeing. BearAge replaces Bear, BearT and BearMesh when the model
 * changes.
 */
using UnityEngine;

public class BearBehaviour : MonoBehaviour {

	public static BearBehaviour I;
	public Animator Bear;
	public Transform BearT;
	public SkinnedMeshRenderer BearMesh;

	public string[] IdleAnimations;
	public string[] PlayAnimations;
	public string[] SleepAnimations;
	public string[] DanceAnimations;

	public float EatSpeed;
	public int EatTimes;

	float BlendShapeMouth;
	float BlendShapeEat;
	float BlendShapeBlink;
	float BlendShapeSleep;
	
	public int EatCount;
	public bool isEating;
	public bool open;
	public bool up;

	public bool isBlinking;
	public bool bup;

	public bool isSleep;
	public bool isPee;
	public float BlinkSpeed;
	public float minTimeBetweenBlinking;
	public float maxTimeBetweenBlinking;


	// Use this for initialization
	void Awake () {
		I = this;
		BearT = Bear.transform;
	}

	public void Init(){
		Bear.transform.rotation = 
			Quaternion.Euler(Bear.transform.rotation.eulerAngles.x, 180f , Bear.transform.rotation.eulerAngles.z);

		if(Bear.runtimeAnimatorController != null )
			Bear.SetInteger ("State" , 0);

		Blink();
		isPee = false;
	}

	void Start(){
		Init();
	}

	public void Play(){
	}

	public void Dance(){
		Bear.SetInteger ("State" , 1);
	}

	public void EndPlay(){
		Init();
	}

	public void Sleep(){
		Bear.Play(SleepAnimations[Random.Range(0 , SleepAnimations.Length)]);
		Bear.SetInteger ("State" , 2);
	}

	public void Wakeup(){
		Init();
	}

	public void Action(bool state){
		Bear.SetBool("Action" , state);
		// In room 3 the action toggles sleep: blinking stops and the eyes close, and ending it
		// restores blinking. In room 0 it starts or ends the dance.
		if(RoomController.I.CurrentRoom == 3){
			isBlinking = !state;
			isSleep = state;
			if(state) CancelInvoke("Blink");
			else Blink();
		}

		if(RoomController.I.CurrentRoom == 0){
			if(state) Dance();
			else Init();
		}
	}

	public void Eat(){
		isEating = true;
	}

	/// <summary>
	/// Re-invokes itself after a random delay between the two limits, so blinks keep recurring
	/// until CancelInvoke stops them.
	/// </summary>
	public void Blink(){
		isBlinking = true;
		Invoke("Blink" , Random.Range(minTimeBetweenBlinking , maxTimeBetweenBlinking));
	}

	/// <summary>
	/// Need index 2 must be below 60 for peeing to start; PeeAnim checks the same condition and
	/// also sets State 2.
	/// </summary>
	public void Pee(){
		if(NeedsController.I.Needs[2].CurrentValue < 60f){
			isPee = true;
		}
	}

	public void PeeAnim(){
		if(NeedsController.I.Needs[2].CurrentValue < 60f){
			Bear.SetInteger ("State" , 2);
			isPee = true;
		}
	}
	
	// Update is called once per frame
	void Update () {



		if(Input.GetKeyDown(KeyCode.Q)) RoomController.I.Changeroom0();
		// The bear is moved to the current room's position every frame, so RoomPositions needs an
		// entry for each room index.
		BearT.position = RoomController.I.RoomPositions
			[RoomController.I.CurrentRoom].position;

		if(isEating){
			// Eating runs in three phases: blend shape 1 opens the mouth by EatSpeed per frame up
			// to 100, shape 2 chews up and down, then shape 1 closes and all values reset.
			if(!open){
				BearMesh.SetBlendShapeWeight(1 , BlendShapeMouth);
				BlendShapeMouth += EatSpeed;
				if(BlendShapeMouth >= 100){
					open = true;

				}
			}else{
				// Chewing continues while EatCount is at most EatTimes, so an EatTimes of 2 gives
				// three chews, each ending with a random clip from sounds 11 to 14.
				if(EatCount <= EatTimes){
					if(up){
						BearMesh.SetBlendShapeWeight(2 , BlendShapeEat);
						BlendShapeEat += EatSpeed;
						if(BlendShapeEat >= 100){
							up = false;
						}
					}
					else{
						BearMesh.SetBlendShapeWeight(2 , BlendShapeEat);
						BlendShapeEat -= EatSpeed;
						if(BlendShapeEat <= 0){
							up = true;
							EatCount ++;
							AudioManager.I.PlaySound(AudioClips.I.sounds[Random.Range(11 , 15)]);

						}

					}

				}
				else{

					if(BlendShapeMouth >= 0){
						BearMesh.SetBlendShapeWeight(1 , BlendShapeMouth);
						BlendShapeMouth -= EatSpeed;
					}else{
						isEating = open = false;
						BlendShapeMouth = BlendShapeEat = EatCount = 0;
						BearMesh.SetBlendShapeWeight(1 , BlendShapeMouth);
						BearMesh.SetBlendShapeWeight(2 , BlendShapeEat);
					}
				}

			}
		}


		// A blink raises shape 0 to 100 and back, then clears isBlinking until the next scheduled
		// Blink; it also zeroes the sleep weight so sleep closes the eyes from 0.
		if(isBlinking){
			BlendShapeSleep = 0f;
			if(!bup){
				BearMesh.SetBlendShapeWeight(0 , BlendShapeBlink);
				BlendShapeBlink += BlinkSpeed;
				if(BlendShapeBlink >= 100){
					bup = true;
				}
			}else{
				BearMesh.SetBlendShapeWeight(0 , BlendShapeBlink);
				BlendShapeBlink -= BlinkSpeed;
				if(BlendShapeBlink <= 0){
					BlendShapeBlink = 0;
					BearMesh.SetBlendShapeWeight(0 , BlendShapeBlink);
					bup = isBlinking = false;
				}
			}
		}else if(isSleep){
			BlendShapeSleep = Mathf.Lerp(BlendShapeSleep , 100 , Time.deltaTime * 1f);
			BearMesh.SetBlendShapeWeight(0 , BlendShapeSleep);
		}

		// Satisfaction(2, false) is called each frame while turning to yaw 0; once
		// Needs[2].isSatisfaction is false, peeing ends, State returns to 0 and sound 6 plays in
		// room 2.
		if(isPee){
			BearT.rotation =  Quaternion.Lerp(BearT.rotation , Quaternion.Euler(new Vector3(				    
				Bear.transform.rotation.eulerAngles.x, 0f , Bear.transform.rotation.eulerAngles.z)) , Time.deltaTime * 0.9f);
			NeedsController.I.Satisfaction(2 , false);
			if(!NeedsController.I.Needs[2].isSatisfaction){
				isPee = false;
				Bear.SetInteger("State" , 0);
				if(RoomController.I.CurrentRoom == 2)
					AudioManager.I.PlaySound(AudioClips.I.sounds[6]);
			}
		}else{
			BearT.rotation =  Quaternion.Lerp(BearT.rotation , Quaternion.Euler(new Vector3(				    
				Bear.transform.rotation.eulerAngles.x, 180f , Bear.transform.rotation.eulerAngles.z)) , Time.deltaTime * 0.9f);
		}


	}
}

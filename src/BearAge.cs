/*
 * Tracks the bear's level and experience, saves both to PlayerPrefs and swaps the bear model at
 * certain levels. Start builds bearType, then Load restores the saved state and wires the matching
 * model into BearBehaviour, RoomController and vrselect. IncreaseExp only raises the target value;
 * Update animates the bar toward it and then calls CheckExp, which may call LevelUp.
 */
using UnityEngine;
using System.Collections.Generic;

public class BearAge : MonoBehaviour {

	public static BearAge I;
	public int CurrentLevel;
	public int CurrentExperience;
	public int CurrentExperienceLerp;
	public int[] LevelExpTable;
	public Transform[] KidPositions;
	public Transform[] JunPositions;
	public Transform[] OldPositions;
	public UILabel lvlLabel;
	public UI2DSprite lvlFill;
	public bool clearPlayerPrefsOnStart;
	public GameObject[] bearPrefabs;
	public Dictionary < int, int > bearType;
	public URSelect vrselect;
	public GameObject[] toilets;
	public Transform BigBearSleepPos;
	public MapController mapController;
	public TweenScale[] lvlPanels;
	public RewardedVideoController rvc;

	/// <summary>
	/// This one delegate is shared by every tween in lvlPanels, so each Set call retargets the
	/// finish callback of all of them at once.
	/// </summary>
	EventDelegate ed = new EventDelegate ();



	void Awake () {
		I = this;

	}

	public void IncreaseExp(int exp){
		CurrentExperienceLerp += exp; 
		Save();
	}

	void CheckExp(){
		// LevelExpTable is indexed by level, so it needs an entry for each of levels 0 to 14; at
		// level 14 reaching the threshold no longer levels up.
		if(CurrentExperience >= LevelExpTable[CurrentLevel]){
			if(CurrentLevel < 14)
				LevelUp();
			rvc.currentLevel = CurrentLevel + 1;
		}
		RefreshExp();
		Save();
	}


	public void LevelUp(){

		CurrentLevel ++;
		CurrentExperience = 0;
		CurrentExperienceLerp = 0;


		// Levels 4, 9 and 14 are where bearType moves to the next model, so they get Birthday
		// instead of the plain congratulation.
		if(CurrentLevel == 4 || CurrentLevel == 9 || CurrentLevel == 14) 
			Birthday(CurrentLevel);
		else
		{
			mapController.OpenHideMap();
			mapController.Congrats();
			AudioManager.I.PlaySound(AudioClips.I.sounds[5]);
			RoomController.I.Changeroom0();
		}
		 RefreshExp();
		Save();
	}

	public void Save(){
		

		// The lerp target is saved rather than CurrentExperience, so experience still animating on
		// the bar is kept.
		PlayerPrefs.SetInt("CurExp" , CurrentExperienceLerp);
		PlayerPrefs.SetInt("CurLvl" , CurrentLevel);
		

	}

	void Load(){
		
		CurrentExperienceLerp = PlayerPrefs.GetInt("CurExp" , 0);

		CurrentLevel =  PlayerPrefs.GetInt("CurLvl" , 0);
		

		BearBehaviour b = BearBehaviour.I;
		b.BearT.gameObject.SetActive(false);
		b.BearT = bearPrefabs [bearType [CurrentLevel]].transform;
		b.BearT.gameObject.SetActive(true);
		b.BearMesh = bearPrefabs [bearType [CurrentLevel]].GetComponentInChildren<SkinnedMeshRenderer>();
		b.Bear = bearPrefabs [bearType [CurrentLevel]].GetComponent<Animator>();


		RoomController.I.Bear = bearPrefabs [bearType [CurrentLevel]].transform;
		vrselect.CurrentClothes= bearPrefabs [bearType [CurrentLevel]].GetComponent<BearClothes>().clothes;
		vrselect.NoOverall = vrselect.CurrentClothes[3];
		if(CurrentLevel > 8)
			RoomController.I.RoomPositions[3] = BigBearSleepPos;
		ChangeToilet();
		RefreshExp();
		rvc.currentLevel = CurrentLevel + 1;
	}

	void RefreshExp(){
		lvlLabel.text  = (CurrentLevel + 1).ToString();

	}

	void Birthday(int lvl){
		mapController.OpenHideMap();
		mapController.GetGift();
		AudioManager.I.PlaySound(AudioClips.I.sounds[5]);
		RoomController rc = RoomController.I;
		rc.Changeroom0();

		rc.Bear.gameObject.SetActive(false);

		// Level 9, for example, maps to model index 2 through bearType.
		GameObject NewBear = bearPrefabs [bearType [lvl]];
		NewBear.SetActive(true);

		rc.Bear = NewBear.transform;

		rc.RefreshBearPosition();


		BearBehaviour b = BearBehaviour.I;
		b.BearMesh = NewBear.GetComponentInChildren<SkinnedMeshRenderer>();
		b.Bear = NewBear.GetComponent<Animator>();
		b.BearT = NewBear.transform;

		vrselect.bearIndex = bearType [lvl];
		vrselect.Save();
		
		vrselect.CurrentClothes= NewBear.GetComponent<BearClothes>().clothes;
		vrselect.NoOverall = vrselect.CurrentClothes[3];

		ChangeToilet();

		if(CurrentLevel > 8)
			RoomController.I.RoomPositions[3] = BigBearSleepPos;
	}

	public void ChangeToilet(){
		// Levels 4 to 8 use the second toilet and from level 9 the third, so toilets needs at least
		// three entries.
		switch(CurrentLevel){
			// Levels below 4 match no case, so the toilets keep whatever active state they already
			// had.
			case >= 4 and < 9:
				foreach(GameObject g in toilets)
					g.SetActive(false);

				toilets[1].SetActive(true);
				break;
			case >= 9:
				foreach(GameObject g in toilets)
					g.SetActive(false);
				
				toilets[2].SetActive(true);
				break;
		}
	}

	// Use this for initialization
	void Start () {
		// Builds the level-to-model map: levels 0 to 3 give 0, 4 to 8 give 1, 9 to 13 give 2 and
		// level 14 gives 3, so bearPrefabs needs four entries. Load reads this map, so it must run
		// after the loop.
		bearType = new Dictionary< int, int > ();
		int t = 0;
		for(int i = 0 ; i < 15; i ++){
			if(i == 4 || i == 9 || i == 14) t++;
			bearType.Add ( i , t);
		}
		Load();
	
	}
	
	// Update is called once per frame
	void Update () {
		// Moves the first panel's sprite fill by at most 0.007 per frame toward
		// CurrentExperienceLerp over the level threshold; for example, 30 of 100 gives 0.3,
		// reached from empty in about 43 frames.
		float fill = lvlPanels [0].GetComponent<UI2DSprite>().fillAmount;
		fill = Mathf.MoveTowards(fill, (float)CurrentExperienceLerp/ LevelExpTable[CurrentLevel] , 0.007f);
		lvlPanels [0].GetComponent<UI2DSprite>().fillAmount = fill;
		// Once the fill matches the target or is full, this branch runs every frame until the
		// target changes, so CheckExp and Save repeat while the bar is idle.
		if(fill == (float)CurrentExperienceLerp/LevelExpTable[CurrentLevel] || fill >= 1)
		{
			CurrentExperience = CurrentExperienceLerp;
			CheckExp();


		}

	
	}

	/// <summary>
	/// Scales each panel from 1 to 1.2; the shared finish callback then calls
	/// AnimateLvlPanelBackward.
	/// </summary>
	public void AnimateLvlPanelForward(){


		foreach(TweenScale tw in lvlPanels){
			tw.onFinished.Remove(ed);
			tw.from = new Vector3 (1 , 1 , 1);
			tw.to = new Vector3 (1.2f , 1.2f , 1.2f);
			ed.Set (this , "AnimateLvlPanelBackward");
			tw.onFinished.Add (ed);
			tw.enabled = true;
			tw.Play();
		}



	}

	public void AnimateLvlPanelBackward(){


		foreach(TweenScale tw in lvlPanels){
			tw.enabled = true;
			tw.PlayReverse();
			tw.onFinished.Remove(ed);
			ed.Set (this , "OffAnim");
			tw.onFinished.Add (ed);
		}



	}

	public void OffAnim(){
		foreach(TweenScale tw in lvlPanels){
			ed.Set (this , "OffAnim");
			tw.enabled = false;
		}
	}


}

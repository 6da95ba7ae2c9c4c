/*
 * Routes one shared menu button by its state: wardrobe and select toggle through URSelect, the
 * game scene returns to scene 0, and the map closes.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class MenuButton : MonoBehaviour {

    public static MenuButton I;
    public int state = 2; // 0 - Wardrobe , 1 - Select , 2 - Game Scene, 3 - Map

    public void OnDown()
    {
        switch (state)
        {
            case 0:
                URSelect.Instance.ShowHideWardrobe();
                break;
            case 1:
                URSelect.Instance.ShowHideSelect();
                break;
            case 2:
                SceneManager.LoadScene(0);
                break;
            case 3:
                MapController.I.OpenHideMap();
                break;
                    
        }
    }

    void Start () {
        I = this;
    }
	
	
	void Update () {
	
	}
}

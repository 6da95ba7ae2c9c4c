/*
 * Returns food dropped on the mouth container to the grid. Update polls the mouth each frame; once
 * it holds a child, OnDropFood takes that item and, if the bear is not already eating, satisfies
 * need 1, starts eating and gives the item a different random sprite before moving it back.
 */
using UnityEngine;

public class KitchenController : MonoBehaviour {

    public static KitchenController I;
    public UIDragDropItem food;
    public UIDragDropContainer mouth;
    public GameObject grid;
    public Sprite[] foodSprites;
    public NeedsController needsController;

    private void Awake()
    {
        I = this;
    }
    void Start () {
        
    }

    public void OnDropFood()
    {
        
        food = mouth.GetComponentInChildren<UIDragDropItem>();
        
        if (!BearBehaviour.I.isEating)
        {
            NeedsController.I.Needs[1].Satisfaction();
            BearBehaviour.I.Eat();
            var sprite = foodSprites[Random.Range(0, foodSprites.Length)];
            // Draws again until the pick differs from the dropped item's current sprite, so the
            // returned food shows a new image.
            while (sprite == food.transform.GetComponent<UI2DSprite>().sprite2D)
            {
                sprite = foodSprites[Random.Range(0, foodSprites.Length)];
            }
            food.transform.parent = grid.transform;
            food.transform.GetComponent<UI2DSprite>().sprite2D = sprite;
            grid.GetComponent<UIGrid>().repositionNow = true;
        }
        else
        {
            food.transform.parent = grid.transform;
            grid.GetComponent<UIGrid>().repositionNow = true;
        }
        
    }


    void Update () {
        // Moving the item under the grid empties the mouth, so each drop is handled once.
        if (mouth.transform.childCount > 0)
        {
            OnDropFood();
        }
    }
}

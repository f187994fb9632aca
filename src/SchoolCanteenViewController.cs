using UnityEngine;

// The canteen scene: the cup that shows the finished drink.
public class SchoolCanteenViewController : MonoBehaviour
{
    public GameObject drink;
    // Bottom layer first.
    public SpriteRenderer[] drinkLayers = new SpriteRenderer[0];

    public void ShowDrink(Sprite bottom, Sprite middle, Sprite top)
    {
        drinkLayers[0].sprite = bottom;
        drinkLayers[1].sprite = middle;
        drinkLayers[2].sprite = top;
        drink.SetActive(true);
    }
}

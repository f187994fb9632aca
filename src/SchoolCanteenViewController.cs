using UnityEngine;

// The canteen scene: the cup that shows the finished drink.
public class SchoolCanteenViewController : MonoBehaviour
{
    public GameObject drink;
    // Bottom layer first.
    public SpriteRenderer[] drinkLayers = new SpriteRenderer[0];

    public void ShowDrink(Sprite bottom, Sprite middle, Sprite top)
    {
        Sprite[] sprites = { bottom, middle, top };
        for (int i = 0; i < drinkLayers.Length && i < sprites.Length; i++)
        {
            drinkLayers[i].sprite = sprites[i];
        }
        drink.SetActive(true);
    }
}

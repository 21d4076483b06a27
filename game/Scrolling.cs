/*
 * Steps a SpringPanel's target by strength along one axis on each click, then enables the panel so
 * it springs there. The moved coordinate is clamped between borders.x and borders.y. Example:
 * target x 50, strength -100 and borders (-200,0) give -50.
 */
using UnityEngine;

public class Scrolling : MonoBehaviour {

    public enum direction { Horizontal, Vertical}
    public SpringPanel springpanel;

    public direction ScrollDirection;
    public float strength;
    public Vector2 borders;

    public void OnClick()
    {
     
        springpanel.target += new Vector3(ScrollDirection == direction.Horizontal ? strength : 0, ScrollDirection == direction.Vertical ? strength : 0, 0);
        springpanel.target = new Vector3( ScrollDirection == direction.Horizontal ? Mathf.Clamp(springpanel.target.x, borders.x, borders.y) : springpanel.target.x,
                                            ScrollDirection == direction.Vertical ? Mathf.Clamp(springpanel.target.y, borders.x, borders.y) : springpanel.target.y ,
                                            springpanel.target.z);

        // Enabling the panel starts its movement toward the new target.
        springpanel.enabled = true;

    }


}

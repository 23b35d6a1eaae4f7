/*
 * Sets up a background fish from a FishGroup: its sprite, a random speed within MinMaxSpeed, and a
 * start at one horizontal camera edge, with depth used as its height.
 */
using UnityEngine;

public class BackgroundFish : MonoBehaviour {

    public Vector2 MinMaxSpeed;
    public Vector2 MinMaxScale;

    private SpriteRenderer mySR;

    private float speed;
    private bool initialized;

    public void Init(FishGroup model, float depth)
    {
        mySR = this.GetComponent<SpriteRenderer>();

        mySR.sprite = model.sprite;

        speed = Random.Range(MinMaxSpeed.x, MinMaxSpeed.y);

        // Half the time the fish starts at the right edge, flipped and with negated speed;
        // otherwise it starts at the left edge.
        if(Random.value < 0.5f)
        {
            mySR.flipX = true;
            speed *= -1;

            this.transform.position = new Vector3(GameManager.Instance.CameraExtentX, depth, 0);
        }
        else
        {
            this.transform.position = new Vector3(-GameManager.Instance.CameraExtentX, depth, 0);
        }
    }

    void Update () {
    }
}

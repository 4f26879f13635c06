/*
 * Throws a tile off the board when it is destroyed. EffectDestroy marks the letter as destroying,
 * raises its sorting, makes its body dynamic and kicks it away from the committed column.
 * FixedUpdate then adds spin on each physics step until the background sprite leaves every
 * camera's view, and then destroys the tile. Start caches the components, so it must have run
 * before EffectDestroy is called.
 */
using System;
using UnityEngine;
using UnityEngine.Rendering;

public class LetterEffectDestroy : MonoBehaviour
{
    private new Rigidbody2D rigidbody2D;
    private Letter letter;
    private Vector2 moveForce;
    private float torque;

    public float forceXAmplitude = 1f;
    public float forceYAmplitude = 10f;
    public float torqueAmplitude = 1f;
    public float gravityScale = 2f;
    private SpriteRenderer letterBgRenderer;

    // Start is called before the first frame update
    private void Start()
    {
        rigidbody2D = GetComponent<Rigidbody2D>();
        letter = GetComponent<Letter>();
        letterBgRenderer = letter.objBg.GetComponent<SpriteRenderer>();

        rigidbody2D.gravityScale = gravityScale;
    }

    void FixedUpdate()
    {
        if (letter.isDestroying)
        {
            rigidbody2D.AddTorque(torque);

            if (!letterBgRenderer.isVisible)
            {
                letter.Destroy();
                // Clearing the flag stops further torque and repeated destroy calls.
                letter.isDestroying = false;
            }
        }
    }

    public void EffectDestroy(int commitCol)
    {
        letter.SetDestroy();

        letter.GetComponent<SortingGroup>().sortingLayerName = "LetterEffect";
        letter.GetComponent<SortingGroup>().sortingOrder = 3;

        // Tiles left of commitCol fly left, and tiles at or right of it fly right.
        int signColForce = (letter.col < commitCol ? -1 : 1);
        int signColTorque = (letter.col < commitCol ? -1 : 1);

        float torque = UnityEngine.Random.Range(0.2f, 1f) * signColTorque;
        float forceX = UnityEngine.Random.Range(0.1f, 1f) * signColForce;
        float forceY = UnityEngine.Random.Range(0.5f, 1f);

        this.torque = torque * 10;
        this.moveForce = new Vector2(forceX * forceXAmplitude, forceY * forceYAmplitude);

        rigidbody2D.bodyType = RigidbodyType2D.Dynamic;

        // For a tile on the right, forceX 0.5 and forceY 0.8 with the default amplitudes give
        // moveForce (0.5, 8), applied as (5, 80) relative to the body's rotation.
        rigidbody2D.AddRelativeForce(moveForce * 10);
    }
}

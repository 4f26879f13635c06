/*
 * Spins a letter tile about its X axis and changes the letters on its front and back text faces
 * while it turns. SetSpeed, called directly or after a delay through StartFlipDelay, resets the
 * faces to the tile's own character and sets a target speed. FixedUpdate eases the real speed
 * toward that target and advances an angle that wraps every 360 degrees. It swaps the faces at 190
 * and 280 degrees, while each face is hidden. StopFlip drops the target to zero, so the spin slows
 * down and ends on a whole turn. It needs a Letter component on the same object, and rock tiles
 * never animate.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public class LetterFlip : MonoBehaviour
{
    /// <summary>
    /// Rate per second at which flipSpeed moves toward targetFlipSpeed; at 0.5, a change from 0 to
    /// 1 takes two seconds.
    /// </summary>
    public float factorFlipSpeed = 0.5f;
    /// <summary>
    /// Angle rate once flipSpeed is zero or below: 3 gives 300 degrees per second, which carries
    /// the tile to the end of its turn.
    /// </summary>
    public float rotateBackFactorSpeed = 3;

    private char currentChar = 'A';
    private char nextChar = 'B';
    private char originalChar = 'A';
    public float targetFlipSpeed;
    /// <summary>
    /// Degrees into the current turn. It runs from 0 to just past 360 and then resets to 0.
    /// </summary>
    public float currentAngle = 0;


    public float targetAngle;
    public int flipDirection = -1;


    /// <summary>
    /// Real speed, eased toward targetFlipSpeed on each fixed step; at 1 the angle grows 100
    /// degrees per second.
    /// </summary>
    private float flipSpeed;
    public TextMeshPro txtFrontLetter;

    public TextMeshPro txtBackLetter;
    public bool isFlipping;
    /// <summary>
    /// These make each face swap fire once per turn; both are cleared when the angle wraps.
    /// </summary>
    private bool isSwitchedCurrentLetter;
    private bool isSwitchedNextLetter;
    Letter letter;

    void Start()
    {
        letter = GetComponent<Letter>();
    }

    /// <summary>
    ///     Bat dau flip, va an 1 chu, hien 1 chu
    /// </summary>
    /// <param name="letter"></param>
    public void StartFlip(char letter)
    {
        // Only the faces are reset, while the angle and speed carry on, so a call in the middle of
        // a turn does not restart the rotation.
        isFlipping = true;
        originalChar = letter;
        currentChar = letter;
        // After 'Z' the back face wraps to 'A'.
        nextChar = currentChar >= 'Z' ? 'A' : (char)(currentChar + 1);
        ShowChars();
    }

    public void SetSpeed(float speed)
    {
        targetFlipSpeed = speed;
        // Uses the Letter component's first character, so the faces show the tile's own letter
        // when the new speed takes effect.
        StartFlip(letter.character[0]);
    }


    public void StartFlipDelay(float delayTime, float speed)
    {
        StartCoroutine(CoStartSpeed(delayTime, speed));
    }

    private IEnumerator CoStartSpeed(float delayTime, float speed)
    {
        yield return new WaitForSeconds(delayTime);
        SetSpeed(speed);
    }


    public void StopFlip()
    {
        // flipSpeed eases down toward zero through MoveTowards, so the tile keeps spinning for a
        // while after this call. A flip whose delayed start is still pending never starts.
        StopAllCoroutines();
        targetFlipSpeed = 0f;
        targetAngle = 0;
    }

    void FixedUpdate()
    {
        // Rock tiles never rotate or change faces.
        if (letter.isRock) return;

        if (!isFlipping) return;
        if (flipSpeed != targetFlipSpeed)
        {
            // Example: flipSpeed 0, target 2, factor 0.5, step 0.02 s. Each step adds 0.01, so
            // full speed comes after 200 steps, or 4 seconds.
            flipSpeed = Mathf.MoveTowards(flipSpeed, targetFlipSpeed, Time.deltaTime * factorFlipSpeed);
        }

        if (flipSpeed > 0)
        {
            currentAngle += Time.deltaTime * flipSpeed * 100;
        }
        else
        {
            currentAngle += Time.deltaTime * rotateBackFactorSpeed * 100;
        }

        if (!isSwitchedCurrentLetter && currentAngle >= 190)
        {
            SwitchCurrentLetter();
            isSwitchedCurrentLetter = true;
        }

        // At 280 degrees the back face is the hidden one, so it moves on to the letter after the
        // new front.
        if (!isSwitchedNextLetter && currentAngle >= 280)
        {
            SwitchNextLetter();
            isSwitchedNextLetter = true;
        }

        // Lerp is given deltaTime * 100, which is 2 at the default 0.02 s step. Lerp clamps this
        // to 1, so the rotation lands exactly on the current angle.
        if (flipSpeed > 0)
        {
            //Rotate Go
            transform.rotation =
                Quaternion.Lerp(
                    transform.rotation, Quaternion.Euler(currentAngle * flipDirection, 0, 0),
                    Time.deltaTime * 100);
        }
        else if (currentAngle < 360)
        {
            //Rotate Back
            transform.rotation =
                Quaternion.Lerp(
                    transform.rotation, Quaternion.Euler(currentAngle * flipDirection, 0, 0),
                    Time.deltaTime * 100);
        }
        else
        {
            // Stops only when a turn completes at zero speed, and rests on the whole turn.
            transform.rotation = Quaternion.identity;
            isFlipping = false;
        }

        // The angle wraps after the rotation has been applied, so the next turn starts at 0 and
        // both face swaps can fire again.
        if (currentAngle >= 360)
        {
            isSwitchedNextLetter = false;
            isSwitchedCurrentLetter = false;
            currentAngle = 0;
        }
    }

    #region Private Methods

    private void SwitchCurrentLetter()
    {
        // While stopping, the front goes back to the original letter. While spinning, it shows the
        // letter after the back face, for example back 'C' gives front 'D'. Once the back face has
        // reached 'Z', it shows the original letter.
        if (targetFlipSpeed == 0)
        {
            currentChar = originalChar;
        }
        else
        {
            if (nextChar >= 'Z')
                currentChar = originalChar;
            else
                currentChar = (char)(nextChar + 1);
        }

        ShowChars();
    }

    private void SwitchNextLetter()
    {
        nextChar = currentChar >= 'Z' ? 'A' : (char)(currentChar + 1);
        ShowChars();
    }

    private void SwitchBackToOriginCharacter()
    {
        currentChar = originalChar;
        ShowChars();
    }

    /// <summary>
    /// Every face change goes through here, which writes both faces.
    /// </summary>
    private void ShowChars()
    {
        txtFrontLetter.text = currentChar.ToString();
        txtBackLetter.text = nextChar.ToString();
    }

    #endregion Private Methods
}

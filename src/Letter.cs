/*
 * A single board tile holding its row and column, letter, value, rock flag and animation flags. It
 * colors itself by highlight state and level options, and glides to positions given by
 * SetTargetPosition at a speed chosen so every move takes transitionTime. A drag becomes a swipe
 * passed to BoardManager.SwapLetter. A release is routed to the active booster, to the level's
 * flip or explode rules, or to the teleport booster's selection. Update clears the movement flags
 * once the tile nears its target, and Destroy removes the tile, leaving rocks for a few seconds.
 */
using System.Collections;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.Rendering;

public class Letter : MonoBehaviour
{
    public int row;
    public int col;
    /// <summary>
    /// Captured from row in Start and used to pick the shade color, so arrShadeColor needs an entry
    /// for every starting row.
    /// </summary>
    public int originRow;
    public int value;
    public string character;

    public bool isRock;
    public bool isFalling;
    public bool isHighlight;
    public bool isCollecting;
    public bool isDestroying;
    public bool isPushingLeft;
    public bool isPushingRight;
    public bool isSwiping;
    public bool isSelected;
    public bool isStartHold;
    private float holdTime;

    public TextMeshPro txtLetter;
    public TextMeshPro txtValue;
    public GameObject objBg;
    public Animator animatorContainer;

    /// <summary>
    /// Speed in units per second for Update's MoveTowards; SetTargetPosition overwrites it with
    /// distance divided by transitionTime.
    /// </summary>
    public float moveDeltaX = 2.0f;
    public float transitionTime = 1f;

    // Color
    public Color rockColor;
    public Color outlineColor;
    public Color defaultColor;
    public Color highlightColor;
    public Color dragColor;
    public Color[] arrShadeColor;

    [Header("Transition")]
    public Vector3 targetPosition;

    /// <summary>
    /// Working position advanced by Update. SetTargetPosition resets it to the current position, so
    /// targetPosition should be changed through that method rather than set directly.
    /// </summary>
    [HideInInspector]
    private Vector3 linearPosition;
    [HideInInspector]
    private float transitionDistance;
    public float curveHeight = 0.3f;

    public MoveDirection moveDirection;

    public float speed = 7f;
    public float swipeSpeed = 1f;

    [Header("Original Variables")]
    private Vector3 originScale;
    private Vector3 originPosition;

    private Vector3 startDragPos;
    private bool isSwiped;

    void Awake()
    {
    }

    public int Value
    {
        get
        {
            return value;
        }
    }

    // Start is called before the first frame update
    void Start()
    {
        originScale = transform.localScale;
        originPosition = transform.localPosition;
        targetPosition = transform.localPosition;

        if (GameConfigs.instance)
        {
            // Staggers the appear animation in reading order. With gameCols 6, the tile at row 2,
            // col 3 starts after (2*6+3)*0.011 = 0.165 seconds.
            float delay = (row * GameConfigs.instance.gameCols + col) * 0.011f;
            AppearAnim(delay);
        }

        originRow = row;

        // The value label stays hidden until SetLetter or IncreaseValue shows it.
        txtValue.gameObject.SetActive(false);
    }

    void SetShade()
    {
        if (isRock)
        {
            objBg.GetComponent<SpriteRenderer>().color = rockColor;
        }
        else
        {
            // Indexed by originRow, so the tile keeps the shade of the row it started in even
            // after moving.
            objBg.GetComponent<SpriteRenderer>().color = arrShadeColor[originRow];
        }
    }

    public void SetRowCol(int row, int col)
    {
        this.row = row;
        this.col = col;
    }

    public void AppearAnim(float delay)
    {
        transform.DOScale(0f, 0.2f)
            .SetEase(Ease.OutSine).SetRelative()
            .From()
            .SetDelay(delay);
    }

    void Update()
    {
        if (isDestroying)
        {
            return;
        }

        if (transform.localPosition != targetPosition)
        {
            // Vector2.MoveTowards drops z, so the local z becomes 0 while the tile moves.
            linearPosition = Vector2.MoveTowards(
                linearPosition,
                targetPosition,
                Time.deltaTime * moveDeltaX
            );
            transform.localPosition = linearPosition;
        }
        else
        {
            // At rest the tile goes back to the default sorting layer that SetTargetPosition
            // raised it from; this runs on every idle frame.
            GetComponent<SortingGroup>().sortingLayerName = "Default";
            GetComponent<SortingGroup>().sortingOrder = 0;
        }

        // Swap
        if (Vector2.Distance(transform.localPosition, targetPosition) <= 0.09f)
        {
            // The flags clear once the tile is within 0.09 units of its target, slightly before it
            // actually stops.
            isFalling = false;
            isPushingLeft = false;
            isPushingRight = false;

            if (isSwiping)
            {
                isSwiping = false;
            }

            originPosition = targetPosition;
        }
    }

    public void SetLetter(string letter)
    {
        txtLetter.text = letter;
        character = letter;

        // The value label is shown whatever the current value is.
        txtValue.gameObject.SetActive(true);
    }

    public void IncreaseValue()
    {
        value += GameConfigs.instance.valueIncrease;
        txtValue.text = value.ToString();

        // A value of zero or less hides the label again.
        if (value >= 1)
        {
            txtValue.gameObject.SetActive(true);
        }
        else
        {
            txtValue.gameObject.SetActive(false);
        }
    }

    public void SetRock(bool isRock)
    {
        // The letter text is hidden for both true and false, and the color changes only for true,
        // so SetRock(false) restores neither.
        txtLetter.gameObject.SetActive(false);
        this.isRock = isRock;
        if (isRock)
        {
            objBg.GetComponent<SpriteRenderer>().color = rockColor;
        }
    }

    public void SetColor(Color color)
    {
        objBg.GetComponent<SpriteRenderer>().color = color;
        txtLetter.color = Color.black;
    }

    public void SetHighlight(bool isHighlight)
    {
        // There are three outcomes. A highlighted tile gets the highlight color with white text.
        // Under UseRainbowColors it gets white text on its row shade. Otherwise it gets the
        // default color with black text. The early returns keep the last line from overriding the
        // white text.
        this.isHighlight = isHighlight;
        if (isHighlight)
        {
            objBg.GetComponent<SpriteRenderer>().color = highlightColor;
            txtLetter.color = Color.white;
            return;
        }
        else if (GameConfigs.instance.HasOption(LevelOptions.UseRainbowColors))
        {
            txtLetter.color = Color.white;
            SetShade();
            return;
        }
        else
        {
            objBg.GetComponent<SpriteRenderer>().color = defaultColor;
        }

        txtLetter.color = Color.black;
    }

    public void SetDestroy()
    {
        // Stops Update's movement; LetterEffectDestroy watches this flag.
        isDestroying = true;
    }

    public void ApplyBooster(BoosterType type)
    {
    }

    IEnumerator CoBoosterBombEffect()
    {
        // Waits the configured bomb delay before handing this tile to BoardManager.BombExplode.
        yield return new WaitForSeconds(GameConfigs.instance.bombExplodeTime);
        BoardManager.instance.BombExplode(this);
    }

    IEnumerator CoBoosterRocketEffect()
    {
        yield return new WaitForSeconds(GameConfigs.instance.rocketExplodeTime);
        BoardManager.instance.RocketExplode(this);
    }

    public void HandleSwipe()
    {
    }

    void OnMouseDown()
    {
        if (isRock)
        {
            return;
        }

        // Cleared on each press so that CheckSwipe can register one swipe per press.
        isSwiped = false;

        // Stored in screen pixels and compared against swipeDistance in CheckSwipe.
        startDragPos = Input.mousePosition;

        isStartHold = true;
    }

    public void ResetDrag()
    {

    }

    public bool CheckSwipe()
    {
        // Once a swipe has fired, later calls return false until the next press.
        if (isSwiped)
        {
            return false;
        }

        Debug.Log("On Drag: " + character);

        Vector3 difference = Input.mousePosition - startDragPos;
        if (difference.magnitude > GameConfigs.instance.swipeDistance)
        {
            isStartHold = false;
            holdTime = 0;

            // The larger axis wins, and ties count as vertical, so a drag of (-30, 10) is a left
            // swipe. Screen y grows upward, so a positive y difference is a swipe up.
            if (Mathf.Abs(difference.x) > Mathf.Abs(difference.y))
            {
                if (difference.x < 0)
                {
                    Debug.Log("Swipe left");
                    BoardManager.instance.SwapLetter(this, SwipeAction.SwipeLeft);
                }
                else
                {
                    Debug.Log("Swipe right");
                    BoardManager.instance.SwapLetter(this, SwipeAction.SwipeRight);
                }
            }
            else
            {
                if (difference.y < 0)
                {
                    Debug.Log("Swipe down");
                    BoardManager.instance.SwapLetter(this, SwipeAction.SwipeDown);
                }
                else
                {
                    Debug.Log("Swipe up");
                    BoardManager.instance.SwapLetter(this, SwipeAction.SwipeUp);
                }
            }

            isSwiped = true;
        }

        return isSwiped;
    }

    void OnMouseDrag()
    {
        if (isRock)
        {
            return;
        }
        // Set on every drag frame and not restored here; a later color call repaints the tile.
        objBg.GetComponent<SpriteRenderer>().color = dragColor;
    }

    public void SetSelected(bool isSelected)
    {
        this.isSelected = isSelected;
        animatorContainer.SetBool("isSelected", isSelected);
    }

    public void StartJoice(float delayJoiceTime)
    {
        StartCoroutine(CoStartJoice(delayJoiceTime));
    }

    IEnumerator CoStartJoice(float delayJoiceTime)
    {
        yield return new WaitForSeconds(delayJoiceTime);
        animatorContainer.SetTrigger("joice");
    }

    public void OnMouseUp()
    {
        // Releases are ignored while the backend is loading.
        if (BackendManager.instance.isLoading)
        {
            return;
        }

        Debug.Log("On mouse up " + character);

        if (isRock)
        {
            return;
        }

        // Check Boosters
        var boosterManager = BoosterManager.instance;
        // Any active booster other than super teleport consumes the release. The bomb commits the
        // word at this tile, correct-one moves this tile, and other boosters do nothing.
        if (boosterManager.isUsingBooster && boosterManager.currentBooster != BoosterType.BoosterSuperTeleport)
        {
            if (boosterManager.currentBooster == BoosterType.BoosterBomb)
            {
                BoardManager.instance.CommitWord(this);
            }

            if (boosterManager.currentBooster == BoosterType.BoosterCorrectOne)
            {
                BoardManager.instance.boosterMoveOneToCorrect.MoveToCorrect(this);
            }
            return;
        }

        var mousePosition = Camera.main.ScreenToWorldPoint(Input.mousePosition);

        // Check if object clicked is the same object
        Letter selectedLetter = null;

        // The raycast from the release point finds the tile under the cursor, which may differ
        // from this one.
        RaycastHit2D hit = Physics2D.Raycast(mousePosition, Vector3.forward);
        if (hit.collider != null)
        {
            selectedLetter = hit.collider.gameObject.GetComponent<Letter>();
        }

        CheckSwipe();

        if (isSwiped)
        {
            // Rule clicks run only if the release lands on this same tile while it is neither
            // falling nor being destroyed; otherwise nothing more happens.
            if (
                !isRock
                && !isFalling
                && !isDestroying
                && selectedLetter != null
                && selectedLetter.row == row
                && selectedLetter.col == col
            )
            {
                CheckRuleClickOnLetter();
            }
        }
        else
        {
            // Without a swipe, the tile is passed to the teleport booster's selection.
            BoardManager.instance.boosterTeleport.AddSelectLetter(this);
        }
    }

    void CheckRuleClickOnLetter()
    {

        // OrphanFlip takes precedence over SelectExplode. A highlighted tile forwards to the word
        // rules, and any other tile is flipped or exploded alone. With neither rule active, the
        // click has no effect.
        if (GameConfigs.instance.HasRule(LevelRules.OrphanFlip))
        {
            Debug.Log("Orphan flip!");
            if (isHighlight)
            {
                CheckRuleClickOnWord();
            }
            else
            {
                BoardManager.instance.FlipLetter(this);
            }
        }
        else if (GameConfigs.instance.HasRule(LevelRules.SelectExplode))
        {
            if (isHighlight)
            {
                CheckRuleClickOnWord();
            }
            else
            {
                BoardManager.instance.ExplodeLetter(this);
            }
        }
    }

    public void CheckRuleClickOnWord()
    {
        // WordFlip takes precedence over ClearGreen, and with neither rule active nothing happens.
        if (GameConfigs.instance.HasRule(LevelRules.WordFlip))
        {
            Debug.Log("Word flip!");
            BoardManager.instance.FlipWord(this);
        }
        else if (GameConfigs.instance.HasRule(LevelRules.ClearGreen))
        {
            BoardManager.instance.ExplodeWord(this);
        }
    }

    public void SetTargetPosition(Vector3 targetPos, MoveDirection moveDirection = MoveDirection.Up, bool isAbove = false)
    {
        targetPosition = targetPos;

        linearPosition = transform.localPosition;

        this.moveDirection = moveDirection;

        transitionDistance = Vector2.Distance(targetPos, transform.localPosition);

        // Makes every move last transitionTime seconds. For example, a distance of 1.5 with
        // transitionTime 1 gives 1.5 units per second.
        moveDeltaX = transitionDistance / transitionTime;

        // Moving tiles draw on the effect layer until Update finds them at rest.
        GetComponent<SortingGroup>().sortingLayerName = "LetterEffect";

        if (isAbove)
        {
            animatorContainer.SetTrigger("swapAbove");
            // Order 1 draws this tile above the one it swaps with, which uses order 0.
            GetComponent<SortingGroup>().sortingOrder = 1;
        }
        else
        {
            animatorContainer.SetTrigger("swapBelow");
            GetComponent<SortingGroup>().sortingOrder = 0;
        }
    }

    public void SetCollect()
    {
        isCollecting = true;
    }

    public void Destroy()
    {
        if (!isRock)
        {
            // Non-rock tiles go at once. Rocks are moved to z -5, made triggers and removed after
            // 4 seconds.
            Destroy(this.gameObject);
        }
        else if (this != null)
        {
            transform.position = new Vector3(transform.position.x, transform.position.y, -5);
            GetComponent<BoxCollider2D>().isTrigger = true;
            Destroy(this.gameObject, 4f);
        }
    }

    public void Flip()
    {
        SetRock(true);
    }
}

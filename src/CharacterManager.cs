/*
 * Runs the player character: a tap starts a jump toward the next pillar, and a second tap within
 * doubleTapTime starts a double jump. Each frame it drains the fever gauge and animates the jump
 * arc, then drags a line-renderer trail behind the character. Much of the state is static and
 * shared: the camera, the enemy and the pillars read straightPos, actived, character and
 * currentNumber. Init resets a run and must call SetCharacter before anything uses character. The
 * character select screen uses LoadCharacterInfo and SelectChar, which unlock characters against
 * the high score and save the choice in PlayerPrefs.
 */
using UnityEngine;
using UnityEngine.UI;

public class CharacterManager : MonoBehaviour
{
    public static GameObject character;
    public static int currentCharacter;
    public static int currentNumber;
    public static Character currentCharacterComponent;

    /// <summary>
    /// Holds "Idle", "Jump" or "XJump". Update animates the arc only in the two jump states, and
    /// CheckTouch starts jumps only from "Idle" or "Jump".
    /// </summary>
    public static string characterState;

    /// <summary>
    /// The point on the straight line from the jump start to the target pillar, without the arc
    /// height. The camera follows it and the landing uses it.
    /// </summary>
    public static Vector3 straightPos;
    public static Vector3 startPos;

    public static bool isIdle;

    public static float screenRatio;
    /// <summary>
    /// When true, a tap during a jump does not start a double jump.
    /// </summary>
    public static bool forcedSingle;
    /// <summary>
    /// Set by the first jump after Init, and EnemyManager moves only while it is true.
    /// </summary>
    public static bool actived;
    public static Vector3 initPos;

    // Fever System
    public static float fever;
    /// <summary>
    /// Update and AddFever keep fever between 0 and 1. isFevering turns on when fever reaches 1 and
    /// off when it drains to 0.
    /// </summary>
    public static bool isFevering;
    public float feverDecrease;
    public float feverTimeThreshold;
    public float feverStep;
    public Animator feverTextAnim;
    public RectTransform feverTextRect;
    public Text feverText;
    public ParticleSystem feverParticle;
    public ParticleSystem feverTextParticle;
    public float feverParticleYOffset;
    public RectTransform feverBarRect;

    public float timeSinceLastJump;

    // Input Handling
    public static float touchDuration;
    public float doubleTapTime;

    // Characters
    public GameObject[] characters;
    public Animator charAnim;
    public float heightJump;

    // Trail
    public int trailCount;
    public LineRenderer lineRenderer;
    public SpriteRenderer spriteRenderer;
    public static GameObject[] trails;

    // Character Select
    public Animator selectObjAnim;
    public GameObject[] lockIcons;
    public Animator charSelectAnim;
    public int[] charPrices;
    public LocalizationTexts warningText;
    public Animator warningAnim;

    // Numbers
    public Character[] charComponents;
    /// <summary>
    /// Local positions of the select-screen characters, saved in Awake so that ResetCharPos can put
    /// one back.
    /// </summary>
    Vector3[] charPos;

    Vector3 scoreTextScreenPos;

    private float y;
    public float jumpTime = 0.25f;

    private float idleTime;
    private float feverTime;

    public PillarManager pillarManager;
    public SoundManager soundManager;

    private float timer;

    private void Awake()
    {
        // No fever particles are shown until fever starts.
        feverParticle.maxParticles = 0;

        // charComponents is filled from characters by index, so characters needs at least as many
        // entries.
        for (int i = 0; i < charComponents.Length; i++)
        {
            charComponents[i] = characters[i].GetComponent<Character>();
        }

        charPos = new Vector3[charComponents.Length];

        for (int i = 0; i < charPos.Length; i++)
        {
            charPos[i] = charComponents[i].transform.localPosition;
        }

        // Trail
        trails = new GameObject[trailCount];
        // Empty child objects hold the trail points. trails is static, so the array from the
        // latest Awake is the one in use.
        for (int i = 0; i < trailCount; i++)
        {
            trails[i] = new GameObject();
            trails[i].transform.SetParent(this.transform);
        }

        // One line vertex per trail point. Sorting order 15001 on the sprite's layer draws the
        // line above lower orders.
        lineRenderer.SetVertexCount(trailCount);
        lineRenderer.sortingLayerID = spriteRenderer.sortingLayerID;
        lineRenderer.sortingOrder = 15001;

        screenRatio = (float)Screen.height / (float)Screen.width;
    }

    private void Update()
    {
        if (SceneManager.gameState == "Scene")
        {
            timeSinceLastJump += Time.deltaTime;

            // Fever mechanic
            if (isFevering)
            {
                // While fevering the gauge drains at half rate. With feverDecrease 0.2, a full
                // gauge lasts 10 s instead of 5 s.
                fever -= Time.deltaTime * feverDecrease * 0.5f;
            }
            else
            {
                fever -= Time.deltaTime * feverDecrease;
            }

            if (fever <= 0)
            {
                fever = 0;
                if (isFevering)
                {
                    isFevering = false;
                }
            }

            if (isFevering)
            {
                feverParticle.maxParticles = 100;
            }
            else
            {
                feverParticle.maxParticles = 0;
            }

            // The target scale is (fever, 1, 1). A factor of 0.86 covers most of the remaining
            // distance each frame.
            feverBarRect.localScale = Vector3.Lerp(feverBarRect.localScale, Vector3.right * (fever - 1) + Vector3.one, 0.86f);

            // Input
            if (!isIdle)
            {
                idleTime += Time.deltaTime;
                // After 3 seconds without a tap the character counts as idle again, which also
                // stops the trail from updating.
                if (idleTime > 3)
                {
                    idleTime = 0;
                    isIdle = true;
                }
            }

            CheckTouch();

            // touchDuration counts time since a single jump began and returns to 0 once it passes
            // doubleTapTime. CheckTouch allows a double jump only while it is above zero.
            if (characterState == "Jump")
            {
                touchDuration += Time.deltaTime;
                if (touchDuration > doubleTapTime)
                {
                    touchDuration = 0;
                }
            }

            if (characterState == "Jump" || characterState == "XJump")
            {
                timer += Time.deltaTime;
                // Linear progress from startPos to the target pillar, with t = timer / jumpTime.
                // Vector3.Lerp clamps t at 1.
                straightPos = Vector3.Lerp(startPos, PillarManager.pillarPos[PillarManager.currentPillarPos], timer / jumpTime);
                // A parabola that is 0 at timer 0 and at timer jumpTime, peaking at heightJump ×
                // jumpTime² / 4. For example, jumpTime 0.25 and heightJump 40 give a peak of
                // 0.625.
                y = heightJump * (timer * jumpTime - timer * timer);

                // On landing the arc offset is dropped, and because t is clamped the character
                // sits exactly on the target pillar.
                if (timer >= jumpTime)
                {
                    timer = 0;
                    characterState = "Idle";
                    touchDuration = 0;
                    character.transform.position = straightPos;
                }
                else
                {
                    character.transform.position = straightPos + Vector3.up * y;
                }
            }

            AnimateTrail();
        }
    }

    public void CheckTouch()
    {
        if (Input.touchCount > 0)
        {
            // Only the first touch counts, and only when it begins. Touches that begin inside a
            // 186-pixel square at the top-left corner are ignored.
            if (Input.touches[0].phase == TouchPhase.Began)
            {
                // Check unavailable area
                if (Input.touches[0].position.x > 186 || Input.touches[0].position.y < Screen.height - 186)
                {
                    isIdle = false;
                    idleTime = 0;
                    // Both checks run in turn. After Jump(false) the state is "Jump" but
                    // touchDuration is 0, so the same tap cannot also start a double jump.
                    if (characterState == "Idle")
                    {
                        actived = true;
                        touchDuration = 0;
                        startPos = character.transform.position;
                        Jump(false);
                    }

                    // A second tap after the single jump started, while touchDuration is still
                    // counting, starts a double jump from the current mid-air position.
                    if (characterState == "Jump" && !forcedSingle)
                    {
                        if (touchDuration > 0)
                        {
                            touchDuration = 0;
                            startPos = character.transform.position;
                            Jump(true);
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Resets one run: it loads the saved character, clears fever, puts the character at initPos
    /// with number 5, and collapses every trail point onto the character so the line starts as a
    /// single point.
    /// </summary>
    public void Init()
    {
        currentCharacter = PlayerPrefs.GetInt("CurrentCharacter");
        SetCharacter();
        // Detaches the chosen character from the select screen for play, and ResetCharPos reverses
        // this.
        charComponents[currentCharacter].transform.SetParent(null);

        isFevering = false;
        fever = 0;

        timeSinceLastJump = 0;

        // An x scale of 0 shows an empty fever bar.
        feverBarRect.localScale = Vector3.one + Vector3.left;

        feverParticle.maxParticles = 0;

        characterState = "Idle";

        character.transform.position = initPos;
        straightPos = initPos;

        currentNumber = 5;
        currentCharacterComponent.UpdateNumber();
        charAnim.SetTrigger("Appear");

        isIdle = true;
        forcedSingle = false;

        actived = false;
        lineRenderer.enabled = true;

        for (int i = 0; i < trailCount; i++)
        {
            trails[i].transform.position = character.transform.position;
            lineRenderer.SetPosition(i, trails[i].transform.position);
        }
    }

    public void SetCharacter()
    {
        character = characters[currentCharacter];
        currentCharacterComponent = character.GetComponent<Character>();
        charAnim = character.GetComponent<Animator>();
        // The particle is placed above the chosen character and then parented to it so it follows
        // the character.
        feverParticle.transform.position = character.transform.position + feverParticleYOffset * Vector3.up;
        feverParticle.transform.SetParent(character.transform);
    }

    public void ResetCharPos()
    {
        // Reparents the character under the select animator and restores the local position saved
        // in Awake.
        charComponents[currentCharacter].transform.SetParent(this.charSelectAnim.transform);
        charComponents[currentCharacter].transform.localPosition = charPos[currentCharacter];
    }

    /// <summary>
    /// Adds feverStep on each call and caps fever at 1. The fever text, trigger and sound fire only
    /// on the change into fever, not on later calls while already fevering.
    /// </summary>
    public void AddFever()
    {
        fever += feverStep;
        if (fever >= 1)
        {
            fever = 1;
            if (!isFevering)
            {
                isFevering = true;
                feverText.text = "Math Fever";
                feverTextAnim.SetTrigger("Fever");
                soundManager.PlayFeverSound();
            }
        }
    }

    /// <summary>
    /// Both branches advance the target pillar by one and differ only in the state they set.
    /// Update's double-tap countdown runs only for "Jump", not "XJump".
    /// </summary>
    private void Jump(bool doubleTap)
    {
        timer = 0;

        if (!doubleTap)
        {
            PillarManager.currentPillarPos++;
            characterState = "Jump";
            soundManager.PlayJumpSound();
        }
        else
        {
            PillarManager.currentPillarPos++;
            characterState = "XJump";
            soundManager.PlayJumpSound();
        }
    }

    /// <summary>
    /// Moves each point one slot toward index 0 and puts the character's current position last, so
    /// the line shows the last trailCount positions, oldest first. Needs trailCount of at least 1.
    /// </summary>
    private void AnimateTrail()
    {
        if (SceneManager.gameState == "Scene" && !isIdle)
        {
            for (int i = 0; i < trailCount - 1; i++)
            {
                trails[i].transform.position = trails[i + 1].transform.position;
                lineRenderer.SetPosition(i, trails[i].transform.position);
            }

            trails[trailCount - 1].transform.position = character.transform.position;
            lineRenderer.SetPosition(trailCount - 1, trails[trailCount - 1].transform.position);
        }
    }

    /// <summary>
    /// Moves the selection marker horizontally to the saved character's lock icon. It sets each
    /// select sprite to its own index through the shared currentNumber, then shows or hides each
    /// lock against the high score.
    /// </summary>
    public void LoadCharacterInfo()
    {
        currentCharacter = PlayerPrefs.GetInt("CurrentCharacter");
        selectObjAnim.transform.position += (lockIcons[currentCharacter].transform.position.x - selectObjAnim.transform.position.x) * Vector3.right;
        for (int i = 0; i < lockIcons.Length; i++)
        {
            // Character sprite anim
            currentNumber = i;
            charComponents[i].UpdateNumber();

            // A price equal to the high score also unlocks, so hiScore 50 against price 50 hides
            // the lock.
            if (SceneManager.hiScore >= charPrices[i])
            {
                lockIcons[i].SetActive(false);
            }
            else
            {
                lockIcons[i].SetActive(true);
            }
        }
        SetCharacter();
    }

    /// <summary>
    /// A visible lock icon means the character is locked. Picking it shows the price warning and
    /// leaves the saved choice unchanged.
    /// </summary>
    private void SelectChar(int index)
    {
        if (!lockIcons[index].activeSelf)
        {
            currentCharacter = index;
            PlayerPrefs.SetInt("CurrentCharacter", currentCharacter);
            selectObjAnim.transform.position += (lockIcons[currentCharacter].transform.position.x - selectObjAnim.transform.position.x) * Vector3.right;
            selectObjAnim.SetTrigger("Select");
            SetCharacter();
        }
        else
        {
            warningText.SetLocalizationText(0, 1, charPrices[index].ToString());
            warningAnim.SetTrigger("Warning");
        }
    }

    /// <summary>
    /// Fixed-index entry points for slots 0 to 9, each forwarding to SelectChar.
    /// </summary>
    public void SelectChar0()
    {
        SelectChar(0);
    }

    public void SelectChar1()
    {
        SelectChar(1);
    }

    public void SelectChar2()
    {
        SelectChar(2);
    }

    public void SelectChar3()
    {
        SelectChar(3);
    }

    public void SelectChar4()
    {
        SelectChar(4);
    }
    public void SelectChar5()
    {
        SelectChar(5);
    }
    public void SelectChar6()
    {
        SelectChar(6);
    }
    public void SelectChar7()
    {
        SelectChar(7);
    }
    public void SelectChar8()
    {
        SelectChar(8);
    }
    public void SelectChar9()
    {
        SelectChar(9);
    }
}

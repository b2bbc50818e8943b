using System.Collections.Generic;
using UnityEngine;

public class PillarManager : MonoBehaviour
{
    public static bool isReady;
    public static List<Vector3> pillarPos;
    public static List<Vector3> squarePillarPos;
    public static int currentPillarPos;
    public static int currentSquarePillarPos;
    public static Stack<GameObject> pillarPool;

    // The start square, where each run begins.
    public Transform root;
    // The scene's fixed set of pillars, laid again and again from the pool.
    public Pillar[] pillars;
    public Sprite squareSprite;
    public Sprite roundSprite;
    // Round numbers -3 to +3 by theNumber + 3; square numbers 0 to 9.
    public Sprite[] roundNumberSprites;
    public Sprite[] squareNumberSprites;
    public int aheadCount = 12;

    // The rest of the group being laid, and the number that its planned way carries.
    private Queue<(int number, bool isSquare, bool isLast)> plan = new Queue<(int number, bool isSquare, bool isLast)>();
    private int planNumber;
    private Vector3 lastPos;

    public void Init()
    {
        pillarPool = new Stack<GameObject>();
        for (int i = 0; i < pillars.Length; i++)
        {
            // Reached, so a pooled pillar never counts a landing.
            pillars[i].isReached = true;
            SetLayer(pillars[i].gameObject, "Invisible");
            pillarPool.Push(pillars[i].gameObject);
        }

        currentPillarPos = 0;
        currentSquarePillarPos = 0;
        pillarPos = new List<Vector3>();
        squarePillarPos = new List<Vector3>();
        plan.Clear();
        planNumber = 5;

        // The start square shows the starting number and is already reached.
        lastPos = root.position;
        LayPillar(5, true, false).isReached = true;
        CharacterManager.initPos = root.position;

        LayAhead();
        isReady = true;
    }

    private void Update()
    {
        if (SceneManager.gameState == "Scene")
        {
            LayAhead();
        }
    }

    private void LayAhead()
    {
        while (pillarPos.Count - 1 - currentPillarPos < aheadCount && pillarPool.Count > 0)
        {
            if (plan.Count == 0)
            {
                PlanGroup();
            }
            (int number, bool isSquare, bool isLast) next = plan.Dequeue();
            lastPos += 1.5f * Vector3.up + Random.Range(-1.5f, 1.5f) * Vector3.right;
            lastPos.x = Mathf.Clamp(lastPos.x, 1.0f, 9.0f);
            LayPillar(next.number, next.isSquare, next.isLast);
        }
    }

    /// <summary>
    /// Plans a way through 2 to 4 round pillars that lands on each one or skips it with a double
    /// tap, never two in a row. Each number landed on keeps the running number within 0 to 9, and
    /// the square asks for the number that the way reaches, so every square can be met.
    /// </summary>
    private void PlanGroup()
    {
        int count = Random.Range(2, 5);
        bool skipped = false;
        for (int i = 0; i < count; i++)
        {
            int number = Random.Range(1, 4) * (Random.value < 0.5f ? -1 : 1);
            skipped = !skipped && Random.value < 0.3f;
            if (!skipped)
            {
                if (planNumber + number < 0 || planNumber + number > 9)
                {
                    number = -number;
                }
                planNumber += number;
            }
            plan.Enqueue((number, false, i == count - 1));
        }
        plan.Enqueue((planNumber, true, false));
    }

    private Pillar LayPillar(int number, bool isSquare, bool isLast)
    {
        Pillar pillar = pillarPool.Pop().GetComponent<Pillar>();
        pillar.isReached = false;
        pillar.isSquare = isSquare;
        pillar.isLast = isLast;
        pillar.theNumber = number;
        pillar.pillarSprite.sprite = isSquare ? squareSprite : roundSprite;
        pillar.numberSprite.sprite = isSquare ? squareNumberSprites[number] : roundNumberSprites[number + 3];
        SetLayer(pillar.gameObject, "Default");
        pillar.anim.Play(0, 0, 0);
        pillar.ShuffleRing();
        pillar.transform.position = lastPos;

        pillarPos.Add(lastPos);
        if (isSquare)
        {
            squarePillarPos.Add(lastPos);
        }
        return pillar;
    }

    private void SetLayer(GameObject pillar, string layerName)
    {
        pillar.layer = LayerMask.NameToLayer(layerName);
        foreach (Transform child in pillar.transform)
        {
            child.gameObject.layer = pillar.layer;
        }
    }
}

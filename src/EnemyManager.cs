/*
 * Moves a chaser along the pillar path at a speed that rises to a limit. It ends the run when it
 * is close to the character on the character's target pillar. Init sets speed, position, target
 * and direction, so it must run before play. Update does nothing until the character's first jump
 * sets actived.
 */
using UnityEngine;

public class EnemyManager : MonoBehaviour
{
    public PillarManager pillarManager;

    public float safeDistance;

    public float startSpeed;
    public static float speed;
    public float speedIncrement;
    public float heightJump;
    public float jumpTime;
    public float speedLimit;

    public SceneManager sceneManager;

    private float y;
    /// <summary>
    /// Index of the pillar the chaser is heading to, which Move advances on arrival.
    /// </summary>
    public static int target;
    public static Vector3 direction;
    private float timer;
    private Vector3 straightPos;

    private float coolDown;

    public void Init()
    {
        speed = startSpeed;
        // Sessions below 4 start at half speed.
        if (SceneManager.session < 4)
        {
            speed *= 0.5f;
        }
        this.transform.position = pillarManager.root.position;
        target = 1;
        direction = (PillarManager.pillarPos[target] - PillarManager.pillarPos[target - 1]).normalized;
        coolDown = 0;
        timer = 0;
    }

    private void Update()
    {
        if (SceneManager.gameState == "Scene" && CharacterManager.actived)
        {
            Move();

            // Distance is tested only while the chaser is heading for the same pillar as the
            // character.
            if (target == PillarManager.currentPillarPos)
            {
                if ((this.transform.position - CharacterManager.character.transform.position).magnitude < safeDistance)
                {
                    sceneManager.Die(3);
                }
            }
        }
    }

    private void Move()
    {
        if (speed < speedLimit)
        {
            speed += speedIncrement * Time.deltaTime;
        }


        // If this frame's step would reach the target, the chaser snaps onto the pillar and turns
        // toward the next one, so it never overshoots a corner. At speed 2 and deltaTime 0.02 it
        // snaps within 0.04.
        if ((this.transform.position - PillarManager.pillarPos[target]).magnitude < speed * Time.deltaTime)
        {
            this.transform.position = PillarManager.pillarPos[target];
            target++;
            direction = (PillarManager.pillarPos[target] - PillarManager.pillarPos[target - 1]).normalized;
        }
        else
        {
            this.transform.position += speed * Time.deltaTime * direction;
        }
    }

    private void Jump()
    {
        coolDown += Time.deltaTime;

        if (coolDown > speed)
        {
            timer += Time.deltaTime;
            straightPos = Vector3.Lerp(PillarManager.pillarPos[target - 1], PillarManager.pillarPos[target], timer / jumpTime);
            y = heightJump * (timer * jumpTime - timer * timer);

            if (timer >= jumpTime)
            {
                timer = 0;
                this.transform.position = straightPos;
                target++;
                coolDown = 0;
                if (speed > speedLimit)
                {
                    speed -= speedIncrement;
                }
            }
            else
            {
                this.transform.position = straightPos + Vector3.up * y;
            }
        }
    }
}

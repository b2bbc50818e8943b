/*
 * Sizes the main camera from the screen aspect, places the fever text particle in world space, and
 * each frame eases the camera toward the midpoint between the current square pillar and the next
 * one, at the character's height. Awake finds the CharacterManager by object name, so that object
 * must already exist. While the shake timer is above zero, the shake jitters this object around
 * the shared originPos and snaps back when shakeTime is reached.
 */
using UnityEngine;
using UnityEngine.UI;

public class CamResize : MonoBehaviour
{
    public static Vector3 originPos;
    private Vector3 targetPos;
    public float offsetY;
    private float timer;
    CharacterManager characterManager;

    public float shakeTime = 1.0f;
    public float delayTime = 0.1f;
    public float shakeAmount = 0.05f;

    // Use this for initialization
    private void Awake()
    {
        // Orthographic size is half the visible height, so height/width × 5 keeps the visible
        // width at 10 world units; a 1920×1080 screen gives about 8.89.
        Camera.main.orthographicSize = (float)Screen.height / (float)Screen.width * 5.0f;
        characterManager = GameObject.Find("characterManager").GetComponent<CharacterManager>();
        // Maps the text's UI anchored position into world units: x is 5 × (1 + x/540) and y is
        // orthographicSize × (1 + y/960), so an anchored position of zero lands at (5,
        // orthographicSize).
        characterManager.feverTextParticle.transform.position = 5.0f * (1.0f + characterManager.feverTextRect.anchoredPosition.x / 540.0f) * Vector3.right + Camera.main.orthographicSize * (1.0f + characterManager.feverTextRect.anchoredPosition.y / 960.0f) * Vector3.up;
        characterManager.feverTextParticle.transform.SetParent(this.transform);
    }

    // Update is called once per frame
    void Update()
    {
        if (SceneManager.gameState == "Scene" && PillarManager.isReady)
        {
            // The x target is the midpoint of the two pillars, so pillars at x 2 and 4 give 3. The
            // z of -10 keeps the camera in front of the scene. Index currentSquarePillarPos + 1
            // must exist.
            targetPos = (PillarManager.squarePillarPos[PillarManager.currentSquarePillarPos].x + PillarManager.squarePillarPos[PillarManager.currentSquarePillarPos + 1].x) * Vector3.right * 0.5f + (offsetY + CharacterManager.straightPos.y) * Vector3.up + Vector3.back * 10;
            // A factor of deltaTime × 3 closes about that fraction of the remaining gap each
            // frame, so the camera follows smoothly instead of jumping.
            Camera.main.transform.position = Vector3.Lerp(Camera.main.transform.position, targetPos, Time.deltaTime * 3);
        }

        if (timer > 0)
        {
            CameraShake();
        }
    }

    public void CameraShake()
    {
        timer += Time.deltaTime;
        if (timer < shakeTime && timer != 0)
        {
            delayTime += Time.deltaTime;
            // A new random offset is picked only once more than 0.01 s has built up, which caps
            // how often the position changes.
            if (delayTime > 0.01f)
            {
                transform.position = originPos + Random.insideUnitSphere * shakeAmount;
                delayTime = 0;
            }
        }
        else
        {
            // 셰이킹이 끝나면 원래 상태로 돌아오도록 합니다.  
            timer = 0;
            delayTime = 0;
            transform.position = originPos;
        }
    }
}

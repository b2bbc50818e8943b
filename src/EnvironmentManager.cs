/*
 * Scatters animated background objects at random. Each frame it moves any that fall more than 10
 * units below the camera to 7–10 units above it, at a random horizontal offset, and restarts their
 * animation at a random point so they don't play in step.
 */
using UnityEngine;

public class EnvironmentManager : MonoBehaviour
{
    public Animator[] anims;

    // Use this for initialization
    public void Init()
    {
        for (int i = 0; i < anims.Length; i++)
        {
            anims[i].transform.position = Random.Range(-7.0f, 7.0f) * Vector3.right + Random.Range(-10.0f, 10.0f) * Vector3.up;
            anims[i].Play(0, 0, Random.value);
        }
    }

    // Update is called once per frame
    void Update()
    {
        for (int i = 0; i < anims.Length; i++)
        {
            if (anims[i].transform.position.y < Camera.main.transform.position.y - 10)
            {
                anims[i].transform.position = Camera.main.transform.position + Random.Range(7.0f, 10.0f) * Vector3.up + Random.Range(-6.0f, 6.0f) * Vector3.right;
                anims[i].Play(0, 0, Random.value);
            }
        }
    }
}

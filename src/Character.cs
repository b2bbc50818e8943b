/*
 * Plays the animator trigger named by the shared current number, such as "5".
 */
using UnityEngine;

public class Character : MonoBehaviour
{
    public Animator spriteAnim;

    public void UpdateNumber()
    {
        spriteAnim.SetTrigger(CharacterManager.currentNumber.ToString());
    }
}

/*
 * Handles a pillar the character lands on. When the character's trigger enters during the "Scene"
 * state, the landing must be within 0.168 of CharacterManager.straightPos; the pillar is then
 * marked reached, so it counts only once, and the fever timing is updated. Square pillars compare
 * their number with CharacterManager.currentNumber and either score or call Die(0). Other pillars
 * add their number to currentNumber and call Die(2) or Die(1) when the result leaves 0 to 9.
 * Update pushes pillars that fall more than 10 units below the camera onto
 * PillarManager.pillarPool.
 */
using UnityEngine;

public class Pillar : MonoBehaviour
{
	public Animator anim;
	public int theNumber;
	public SpriteRenderer numberSprite, pillarSprite, ring1Sprite, ring2Sprite, shadowSprite;
    public bool isReached, isSquare, isLast;
    public Animator[] ringAnims;
    public SceneManager sceneManager;
    public CharacterManager characterManager;
    public PillarManager pillarManager;
    
	void Update()
	{
		if (SceneManager.gameState == "Scene")
        {
            // The layer check keeps an already pooled pillar from being pushed onto the pool again
            // on later frames.
            if (Camera.main.transform.position.y - transform.position.y > 10f && gameObject.layer != LayerMask.NameToLayer("Invisible"))
            {
                PillarManager.pillarPool.Push(gameObject);
                gameObject.layer = LayerMask.NameToLayer("Invisible");
                foreach (Transform child in transform)
                {
                    child.gameObject.layer = LayerMask.NameToLayer("Invisible");
                }
            }
        }
	}

    public void ShuffleRing()
    {
        for (int i = 0; i < ringAnims.Length; i++)
        {
            // Starting each ring at a random normalized time puts rings on different pillars out
            // of phase.
            ringAnims[i].Play(0, 0, Random.value);
        }
    }

    void OnTriggerEnter(Collider other)
	{
		if (SceneManager.gameState == "Scene" && !isReached && other.tag == "Character")
        {
            if ((CharacterManager.character.transform.position - CharacterManager.straightPos).magnitude < 0.168f)
            {
                isReached = true;
                // Fever only builds when this jump came within feverTimeThreshold of the previous
                // one, and the timer resets on every reached pillar.
                if (!CharacterManager.isFevering && characterManager.timeSinceLastJump < characterManager.feverTimeThreshold)
                {
                    characterManager.AddFever();
                }
                characterManager.timeSinceLastJump = 0;
                if (isSquare)
                {
                    CharacterManager.forcedSingle = false;
                    if (CharacterManager.currentNumber == theNumber)
                    {
                        anim.SetTrigger("NumberFade");
                        PillarManager.currentSquarePillarPos++;
                        if (!CharacterManager.isFevering)
                        {
                            sceneManager.AddScore();
                        }
                        else
                        {
                            // During fever a match scores twice, and each point gets its own score
                            // animation and particle.
                            sceneManager.AddScore();
                            sceneManager.sceneScoreAnim.SetTrigger("Add");
                            characterManager.feverTextParticle.Play();
                            sceneManager.AddScore();
                            sceneManager.sceneScoreAnim.SetTrigger("Add");
                            characterManager.feverTextParticle.Play();
                        }
                    }
                    else
                    {
                        PillarManager.currentSquarePillarPos++;
                        sceneManager.Die(0);
                    }
                }
                else
                {
                    if (isLast)
                    {
                        CharacterManager.forcedSingle = true;
                    }
                    CharacterManager.currentNumber += theNumber;
                    anim.SetTrigger("NumberFade");
                    // For example, currentNumber 7 landing on 5 gives 12, which leads to Die(2),
                    // while 3 plus -5 gives -2, which leads to Die(1).
                    if (CharacterManager.currentNumber > -1 && CharacterManager.currentNumber < 10)
                    {
                        CharacterManager.currentCharacterComponent.UpdateNumber();
                        characterManager.charAnim.SetTrigger("Change");
                    }
                    else
                    {
                        PillarManager.currentSquarePillarPos++;
                        if (CharacterManager.currentNumber >= 10)
                        {
                            sceneManager.Die(2);
                        }
                        else
                        {
                            sceneManager.Die(1);
                        }
                    }
                }
            }
		}
	}
}

/*
 * Plays one fighter's side of a round as timed sprite poses. Battle fills the pose objects with
 * character or enemy sprites once, and each round it calls Reset, queues moves through the Add
 * methods and calls Play. A coroutine replays the queue until Stop or HideAll, or until a battle
 * marked finished by Victory swaps to its victory or defeat pose.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One queued move: motion is attack, block, damage or idle, and target is a zone name from
/// stringOffset, empty for idle.
/// </summary>
public class BattleMotion
{
    public string motion;
    public string target;

    public BattleMotion (string m,string t) {
        motion = m;
        target = t;
    }
}

public class BattleController : MonoBehaviour {
    [SerializeField]
    private BattleBodyController[] attackImages;
    [SerializeField]
    private BattleBodyController[] blockImages;
    [SerializeField]
    private BattleBodyController[] damageImages;
    [SerializeField]
    private BattleBodyController idleImage;
    [SerializeField]
    private BattleBodyController victory;
    [SerializeField]
    private BattleBodyController defeat;

    /// <summary>
    /// Maps zone names to indexes in the attack, block and damage pose arrays; a target outside
    /// these four keys throws when its move plays.
    /// </summary>
    private Dictionary<string, int> stringOffset = new Dictionary<string, int>() {
        {"Head", 0},
        {"Torso", 1},
        {"Groin", 2},
        {"Legs", 3},
    };

    private List<BattleMotion> bufferMotion = new List<BattleMotion> ();

    /// <summary>
    /// isPlayed keeps the replay loop going; isComplete and isVictory come from Victory and make
    /// the loop end on a final pose.
    /// </summary>
    private bool isPlayed;
    private bool isComplete;
    private bool isVictory;

    /// <summary>
    /// Sprite i goes to pose i, so the sprites array must not be longer than the pose array. A head
    /// sprite is set only when one is passed, as the enemy setup does and the character setup does
    /// not.
    /// </summary>
    private void SetGameObjectTextures(BattleBodyController[] bbc, Sprite[] sprites, Sprite textureHead = null)
    {
        int i = 0;
        foreach (var s in sprites) {
            bbc[i].body.sprite = s;

            if (textureHead != null) {
                bbc[i].head.sprite = textureHead;
            }
            i++;
        }
    }

    // Подготавливаем врага
    public void SetEnemyTextures(BattleEnemy enemy, BattleGroupController battleGroupController) {
        SetGameObjectTextures (attackImages, battleGroupController.GetTextureAttack (enemy), enemy.head);
        SetGameObjectTextures (blockImages, battleGroupController.GetTextureBlock (enemy), enemy.head);
        SetGameObjectTextures (damageImages, battleGroupController.GetTextureDamage (enemy), enemy.head);

        idleImage.body.sprite = battleGroupController.GetTextureIdle (enemy);
        idleImage.head.sprite = enemy.head;

        victory.body.sprite = battleGroupController.GetTextureVictory (enemy);
        victory.head.sprite = enemy.head;

        defeat.body.sprite = battleGroupController.GetTextureDefeat (enemy);
        defeat.head.sprite = enemy.head;
    }
        
    // Подготавливаем Персонажа
    public void SetCharacterTextures(BattleCharacterController battleCharacterController) {
        SetGameObjectTextures(attackImages, battleCharacterController.GetTextureAttack());
        SetGameObjectTextures(blockImages, battleCharacterController.GetTextureBlock());
        SetGameObjectTextures(damageImages, battleCharacterController.GetTextureDamage());

        idleImage.body.sprite = battleCharacterController.GetTextureIdle();
        victory.body.sprite = battleCharacterController.GetTextureVictory();
        defeat.body.sprite = battleCharacterController.GetTextureDefeat();
    }

    /// <summary>
    /// Play restarts from idle and HideAll stops any running sequence before a new one starts; an
    /// earlier result is cleared.
    /// </summary>
    public void Play() {
        HideAll ();
        idleImage.SetActive (true);

        isPlayed = true;
        isComplete = false;

        StartCoroutine (ShowAnimation ());
    }

    /// <summary>
    /// Only clears the flag, so the pass through the queue already running finishes before the loop
    /// exits.
    /// </summary>
    public void Stop() {
        isPlayed = false;
    }

    /// <summary>
    /// StopAllCoroutines also ends a running ShowAnimation, so no earlier sequence keeps toggling
    /// poses.
    /// </summary>
    public void HideAll() {
        isPlayed = false;
        StopAllCoroutines ();

        foreach (var a in attackImages) {
            a.SetActive (false);
        }

        foreach (var b in blockImages) {
            b.SetActive (false);
        }

        foreach (var c in damageImages) {
            c.SetActive (false);
        }

        idleImage.SetActive (false);
        victory.SetActive (false);
        defeat.SetActive (false);
    }

    /// <summary>
    /// Read inside ShowAnimation: the winner switches at its next idle move, the loser right after
    /// its current pose.
    /// </summary>
    public void Victory(bool isVictory) {
        isComplete = true;
        this.isVictory = isVictory;
    }

    public void SetComplete() {
        HideAll();
        if (isVictory) {
            victory.SetActive (true);
        } else {
            defeat.SetActive (true);
        }
    }

    public void AddAttack(string key) {
        bufferMotion.Add (new BattleMotion ("attack", key));
    }

    public void AddBlock(string key) {
        bufferMotion.Add (new BattleMotion ("block", key));
    }

    public void AddDamage(string key) {
        // A null key queues an idle move in place of a damage move.
        if (key != null)
            bufferMotion.Add (new BattleMotion ("damage", key));
        else
            bufferMotion.Add (new BattleMotion ("idle", string.Empty));
    }

    public void AddIdle() {
        bufferMotion.Add (new BattleMotion ("idle", string.Empty));
    }

    public void Reset() {
        bufferMotion.Clear ();
    }

    IEnumerator ShowAnimation()
    {
        // Each move waits 0.2 s; block and damage wait 0.1 s more before showing and then hold 0.2
        // s, attack and idle hold 0.3 s, so every move takes 0.5 s and a three-move round 1.5 s
        // per pass.
        float speed = 1f;
        // The buffer loops while isPlayed stays true and it holds moves, so the round's moves repeat
        // until Stop or HideAll is called.
        while (isPlayed && bufferMotion.Count > 0)
        {
            foreach (var motion in bufferMotion) {
                yield return new WaitForSeconds (speed * 0.2f);
                BattleBodyController pose;
                if (motion.motion == "idle") {
                    pose = idleImage;

                    // The winner reaches its final pose here, at its next idle move.
                    if (isComplete) {
                        SetComplete ();
                        yield break;
                    }
                } else if (motion.motion == "attack") {
                    pose = attackImages [stringOffset [motion.target]];
                    // The int Random.Range excludes the top, so one of three SoundName values
                    // plays.
                    AudioManager.Instance.Play ((SoundName)UnityEngine.Random.Range (13, 16), true, 0f);
                }
                else if (motion.motion == "block") {
                    pose = blockImages [stringOffset [motion.target]];
                    yield return new WaitForSeconds (speed * 0.1f);
                }
                else {
                    pose = damageImages [stringOffset [motion.target]];
                    yield return new WaitForSeconds (speed * 0.1f);
                    // Likewise one of two SoundName values.
                    AudioManager.Instance.Play ((SoundName)UnityEngine.Random.Range (17, 19), true, 0f);
                }

                idleImage.SetActive (false);
                pose.SetActive (true);

                if (motion.motion == "damage" || motion.motion == "block") {
                    yield return new WaitForSeconds (speed * 0.2f);
                } else {
                    yield return new WaitForSeconds (speed * 0.3f);
                }

                pose.SetActive (false);

                idleImage.SetActive (true);
                // The loser ends right after its current pose.
                if (isComplete && !isVictory) {
                    SetComplete ();
                    yield break;
                }
            }
        }
        // Covers a loop ended through Stop or an empty queue while the battle is already finished.
        if (isComplete) {
            SetComplete ();
        }
    }
}

using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SpiderAttack : MonoBehaviour
{
    AnimationClass anim;
    EnemyController spiderControl;
    HitBox hitBox;
    Enemy enemy;
    public bool near;
    public float attackTimer;
    bool chooseAttack;
   
    void Awake()
    {
        spiderControl = GetComponent<EnemyController>();
        anim = GetComponent<AnimationClass>();
        enemy = GetComponent<Enemy>();
        hitBox = GetComponentInChildren<HitBox>();
        
    }
    void Start()
    {
        // Hidden at start so nothing is hit before the first attack.
        hitBox.gameObject.SetActive(false);
        StartCoroutine(AttackUpdate());
    }

    /// <summary>
    /// Runs while health is above 0. While chasing, one pass starts an attack and shows the hitbox.
    /// The next pass, chasing or not, waits attackTimer seconds, then hides it, so each hit window
    /// lasts attackTimer.
    /// </summary>
    IEnumerator AttackUpdate()
    {
        while (enemy.health > 0)
        {
            if (enemy.eState == Enemy.EnemyState.CHASING || chooseAttack)
            {
                if (!chooseAttack)
                {
                    chooseAttack = true;
                    anim.MeleeAttack1(0);
                    hitBox.gameObject.SetActive(true);
                    hitBox.initiateAttack = true;
                }
                else
                {
                    yield return new WaitForSeconds(attackTimer);
                    hitBox.gameObject.SetActive(false);
                    chooseAttack = false;
                }
            }
            yield return null;
        }

    }
}

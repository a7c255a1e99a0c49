/*
 * Spine-animated fish: AniInit must run first to find the child skeleton, which the other
 * overrides use for the swim, die and hit-tint effects.
 */
using System.Collections;
using System.Collections.Generic;
using Spine.Unity;
using UnityEngine;
using System;

namespace NorvaBex.GameClient.Fish
{
    /// <summary>
    /// 使用Spine动画的鱼
    /// </summary>
    public class FishSpineBehaviour : FishBehaviour
    {

        SkeletonAnimation spineAni;
        
        public override void AniInit()
        {
            spineAni = GetComponentInChildren<SkeletonAnimation>();
        }

        public override void AniDefaultSet()
        {
            spineAni.AnimationState.SetAnimation(0, "swim", true);
            spineAni.GetComponent<MeshRenderer>().sortingOrder = fishOrder;
            spineAni.GetComponent<MeshRenderer>().material.color = Color.white;
            dieDelay = 1.5f;
        }

        public override System.Collections.IEnumerator PlayFishDieAni()
        {
            // The coroutine ends on its first step, while the die clip keeps playing on track 0.
            spineAni.AnimationState.SetAnimation(0, "die", false);
            yield break;
        }

        public override void TakeDamage(bool isMine)
        {
            damageStart = true;
            last = DateTime.Now;
            
            // Reddish tint (206, 89, 89 out of 255), applied only to the local player's hits;
            // damageStart and last are set on every hit.
            Color color = new Color(206.0f / 255.0f, 89.0f / 255.0f, 89.0f / 255.0f);
            if (isMine)
            {
                spineAni.skeleton.SetColor(color);
                PlayHitMusic();
            }

        }

        public override void ResetFishColor()
        {
            // Only skeletons whose name contains "fish" get their color reset, but damageStart is
            // cleared for all.
            if (spineAni.name.Contains("fish"))
                spineAni.skeleton.SetColor(Color.white);

            damageStart = false;
        }
    }
}

/*
 * Flies a bomb effect from startPos to endPos while shrinking it to half size over 1 s. It then
 * despawns the effect and spawns an explosion at its last position. If a callback and FishMgr both
 * exist, it kills fish through FishMgr.FishDieByBomb.
 */
using UnityEngine;
using DG.Tweening;

namespace NorvaBex.GameClient.Fish
{
    public class HeDanEffect : Effect {
        public void InitAction(int seatid, Vector3 startPos, Vector3 endPos, float moveTime, OnUseBomb onUseBomb)
        {
            transform.localPosition = startPos;
            transform.localScale = new Vector3(1, 1, 1);
            transform.DOScale(new Vector3(0.5f, 0.5f, 0.5f), 1f);

            transform.DOLocalMove(endPos, moveTime).OnComplete(() =>
            {
                // seatid is one above SeatID, so local SeatID 2 matches seatid 3 and shakes the
                // scene.
                if(seatid == (NetObjMgr.Instance.GetMainRole().GetShort("SeatID")+1))
                {
                    MB_Singleton<GlobalCSharpCallLua>.Get().ShakeScene("big");
                }
                MB_Singleton<EffectMgr>.Get().DespawnEffect(transform);
                Vector3 boomPos = Vector3.zero + transform.position;
                MB_Singleton<EffectMgr>.Get().CreateEffect(boomPos, EffectType.EFFECT_HEDAN_BOM);

               FishMgr fishMgr = FishMgr.Get();
                if (onUseBomb != null && fishMgr != null)
                {
                    fishMgr.FishDieByBomb(onUseBomb);
                }
            });
        }
    }
}

/*
 * Shows a floating score over a killed fish. SetInfo picks the local or other-player text, then
 * places and shrinks the label. Play grows the label and lifts it, and when the lift ends the
 * label returns itself to FishScoreMgr's pool after 0.1 s.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace NorvaBex.GameClient.Fish
{
    public class FishScore : MonoBehaviour {

        public Text scoreText;
        public Text scoreTextOther;
        public GameObject add;
        public GameObject baoji;
        public RectTransform rectTransform;
        public Font[] fonts; //0 是 免费获得字体， 1是 非免费获得字体

        Tween tween1;
        Tween tween2;

        Sequence sequence;

        /// <summary>
        /// 设置数值
        /// </summary>
        /// <param name="seatId"></param>
        /// <param name="score"></param>
        public void SetInfo(int seatId, Vector3 pos, long score, bool isBaoji)
        {
            // Only the local player's seat shows the main text and the add marker.
            if (seatId == NetObjMgr.Instance.GetMainRole().GetShort("SeatID"))
            {
                scoreTextOther.gameObject.SetActive(false);
                scoreText.gameObject.SetActive(true);
                scoreText.text = score + "";
                add.SetActive(true);
            }
            else
            {
                scoreTextOther.gameObject.SetActive(true);
                scoreText.gameObject.SetActive(false);
                scoreTextOther.text = score + "";
                add.SetActive(false);
            }

            rectTransform.anchoredPosition = new Vector2(pos.x, pos.y);
            // Starts at half size so the first tween grows it back to full over 0.4 s.
            rectTransform.localScale = Vector3.one * 0.5f;
            this.baoji.SetActive(isBaoji);
            Play(pos.y);
        }

        /// <summary>
        /// 播放数值动画
        /// </summary>
        void Play(float beginPos)
        {
            // A new sequence each time, as the last one has played out.
            sequence = DOTween.Sequence();
            tween1 = transform.DOScale(Vector3.one, 0.4f );
            // The rise is relative to the start: beginPos 200 ends at 230 after 1 s.
            tween2 = rectTransform.DOAnchorPosY(beginPos + 30, 1f).OnComplete(PlayOver );
            sequence.Append(tween1);
            sequence.Append(tween2);
        }

        void PlayOver()
        {
            Invoke("DespawnScore", 0.1f);
        }

        public void DespawnScore()
        {
            FishScoreMgr.Get().DespawnFishScore(this);
        }

        /// <summary>
        /// Pool despawn hook: killing both tweens and the pending invoke keeps a reused label from
        /// being moved or despawned by the earlier run.
        /// </summary>
        void OnDespawned()
        {
            tween1.Kill();
            tween2.Kill();
            CancelInvoke("DespawnScore");
        }
    }
}

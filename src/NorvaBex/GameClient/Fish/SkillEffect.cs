using UnityEngine;

namespace NorvaBex.GameClient.Fish
{
    /// <summary>
    /// A skill's effect on the UI (SummonBuff.prefab, instantiated under CanvasGS/EffectRoot over a summoned fish); it
    /// removes itself when it has played (it is instantiated, not pooled).
    /// </summary>
    public class SkillEffect : MonoBehaviour
    {
        const float ShowTime = 2f;

        /// <summary>
        /// Places the effect over a screen point (pixels).
        /// </summary>
        public void SetUIPos(Vector3 screenPos)
        {
            Vector3 pos = Camera.main.ScreenToWorldPoint(screenPos);
            transform.position = new Vector3(pos.x, pos.y, 0);
            Destroy(gameObject, ShowTime);
        }
    }
}

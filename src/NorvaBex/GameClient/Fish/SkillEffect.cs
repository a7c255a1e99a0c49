using UnityEngine;

namespace NorvaBex.GameClient.Fish
{
    /// <summary>
    /// A skill's effect on the UI (SummonBuff.prefab, instantiated under CanvasGS/EffectRoot over a summoned fish).
    /// </summary>
    public class SkillEffect : MonoBehaviour
    {
        /// <summary>Places the effect over a screen point (pixels).</summary>
        public void SetUIPos(Vector3 screenPos)
        {
            Vector3 pos = Camera.main.ScreenToWorldPoint(screenPos);
            transform.position = new Vector3(pos.x, pos.y, 0);
            // TODO(issue 4/5): remove the effect when it has played (it is instantiated, not pooled).
        }
    }
}

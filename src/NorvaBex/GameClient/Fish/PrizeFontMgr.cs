using UnityEngine.UI;

namespace NorvaBex.GameClient.Fish
{
    /// <summary>
    /// The big prize text shown to the local player for a skill kill (and, through FishMgr's check, the big-prize
    /// flag of a boss kill): prizeText shows the score for ShowTime seconds.
    /// </summary>
    public class PrizeFontMgr : MB_Singleton<PrizeFontMgr>
    {
        const float ShowTime = 2f;

        /// <summary>
        /// The prize font's label (hidden until a prize).
        /// </summary>
        public Text prizeText;

        void Awake()
        {
            SetInstance(this);
        }

        /// <summary>
        /// bet and hasBoss would pick among looks; there is one look, the score.
        /// </summary>
        public void CreatePrizeFont(int bet, bool hasBoss, int score)
        {
            prizeText.text = score.ToString();
            prizeText.gameObject.SetActive(true);
            CancelInvoke("HidePrizeFont");
            Invoke("HidePrizeFont", ShowTime);
        }

        void HidePrizeFont()
        {
            prizeText.gameObject.SetActive(false);
        }
    }
}

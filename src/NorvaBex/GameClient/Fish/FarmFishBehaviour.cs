/*
 * Runs a farmed fish's state and its on-screen status label. SetInfo resets the fish's flags from
 * a FarmFishInfo and FishInfo, gives all child renderers one sorting order, and takes a label from
 * FishScoreMgr, filling in its owner name and reward button. UpdateFarmFishInfo then sets the
 * label's panels, value text and the visible size model. Update keeps the label above the fish
 * each frame, and Die returns both fish and label. SetInfo must run before UpdateFarmFishInfo,
 * because it assigns m_farmFishInfo and m_fishStatusTf.
 */
using UnityEngine;
using UnityEngine.UI;

namespace NorvaBex.GameClient.Fish
{
    public class FarmFishBehaviour : FishBehaviour
    {
        [HideInInspector]
        public FarmFishInfo m_farmFishInfo;

        [HideInInspector]
        public Transform m_fishStatusTf;

        public void SetInfo(FarmFishInfo farmInfo, FishInfo _fishInfo, int pathId = -1)
        {
            if (suodingObj != null)
            {
                suodingObj.SetActive(false);
            }

            m_fishStatusTf = null;
            isOutScreen = false;
            isDying = false;
            isDead = false;
            hasShowed = false;
            fishInfo = _fishInfo;
            fishType = farmInfo.fishType;
            m_farmFishInfo = farmInfo;
            fishIndex = farmInfo.fishId;
            belongType = fishInfo.belongType;
            contactFishType = (int)fishInfo.contactFishType;
            rate = fishInfo.rate;
            limit = fishInfo.limit;
            fishName = fishInfo.name;
            outScreenOffset = fishInfo.outScreenOffset;
            // The order comes from the fish type, so every renderer of one fish draws on the same
            // layer.
            fishOrder = FishMgr.Get().GetFishOrder((FishType)fishType);
            Renderer[] renderers = GetComponentsInChildren<Renderer>();
            for (int i = 0; i < renderers.Length; i++)
            {
                renderers[i].sortingOrder = fishOrder;
            }

            SetCollide(true);
            SetSuoDing();
            PathId = pathId;
            m_fishStatusTf = MB_Singleton<FishScoreMgr>.Get().CreatefarmFishStatus();
            Button getBtn = m_fishStatusTf.Find("GetReward/Button").GetComponent<Button>();
            // The label is pooled, so the listener of the fish it last served is removed first.
            getBtn.onClick.RemoveAllListeners();
            getBtn.onClick.AddListener(GetReward);

            // Ownership compares the farm record's masterId with the main role's "Uid" string.
            bool isMy = m_farmFishInfo.masterId == NetObjMgr.Instance.GetMainRole().GetString("Uid");
            m_fishStatusTf.Find("FishOwner").SetActive(true);
            Transform myMasterName = m_fishStatusTf.Find("FishOwner/MyMasterName");
            Text otherMasterName = m_fishStatusTf.Find("FishOwner/OtherMasterName").GetComponent<Text>();
            myMasterName.gameObject.SetActive(isMy);
            otherMasterName.gameObject.SetActive(!isMy);
            // This can hide the FishOwner panel just shown, when the owner's reward is ready.
            UpdateFarmFishInfo();
            if (!isMy)
            {
                otherMasterName.text = m_farmFishInfo.masterName;
            }
        }

        void GetReward()
        {
            FishMgr.Get().FarmFishGetReward(fishIndex);
        }

        public void UpdateFarmFishInfo()
        {
            string uid = NetObjMgr.Instance.GetMainRole().GetString("Uid");
            // The two panels are exclusive: GetReward shows only when the reward is ready and the
            // viewer owns the fish; otherwise FishOwner shows.
            m_fishStatusTf.Find("FishOwner").SetActive(!m_farmFishInfo.canGetReward || m_farmFishInfo.masterId != uid);
            m_fishStatusTf.Find("GetReward").SetActive(m_farmFishInfo.canGetReward && m_farmFishInfo.masterId == uid);
            if (!m_farmFishInfo.canGetReward)
            {
                // costType 1 gives plain text, so fishValue 500 reads "500金币"; any other costType
                // gives cyan rich text with 魔晶.
                string text = m_farmFishInfo.costType == 1 ? m_farmFishInfo.fishValue + "金币" : "<color=#75F0F6FF>" + m_farmFishInfo.fishValue + "魔晶</color>";
                m_fishStatusTf.Find("FishOwner/FishValue").GetComponent<Text>().text = text;
            }

            SetFishSize();
        }

        void SetFishSize()
        {
            for (int i = 0; i < transform.childCount; i++)
            {
                // Only the child at index fishSize - 1 stays active, so fishSize 2 shows the
                // second child; 0 or a size past childCount hides them all.
                transform.GetChild(i).SetActive((i + 1) == m_farmFishInfo.fishSize);
            }
        }

        void Update()
        {
            if (m_fishStatusTf)
            {
                Vector3 pos = SuperUtils.SceneToUiPos(transform.position);
                // The label sits 60 UI units above the fish's projected position.
                m_fishStatusTf.localPosition = new Vector3(pos.x, pos.y + 60, 0);
            }
        }

        public override void Die()
        {
            isDying = true;
            SetCollide(false);
            isDying = false;
            isDead = true;
            FishMgr.Get().DespawnSingleFish(this);
            if (m_fishStatusTf)
            {
                MB_Singleton<FishScoreMgr>.Get().DespawnPrefab(m_fishStatusTf);
                // Clearing the field stops Update from moving a label already returned, and stops
                // a second Die from returning it again.
                m_fishStatusTf = null;
            }
        }
    }

}

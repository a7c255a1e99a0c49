using System;
using System.Collections;
using UnityEngine;

namespace NorvaBex.GameClient.Fish
{
    /// <summary>
    /// The fish: the component on the root of every fish prefab in the "FishXuLie" pool. FishMgr spawns it, calls
    /// SetInfo and hands it a FishMovement; the subclasses (FishSpineBehaviour, FarmFishBehaviour) override the
    /// animation hooks and Die.
    /// </summary>
    public class FishBehaviour : MonoBehaviour
    {
        /// <summary>
        /// The server's fish type id (a FishType value).
        /// </summary>
        [HideInInspector]
        public int fishType;
        /// <summary>
        /// The server's fish id, the key of FishMgr's fish map.
        /// </summary>
        [HideInInspector]
        public int fishIndex;
        /// <summary>
        /// The path id given to SetInfo; -1 for formation fish.
        /// </summary>
        public int PathId { get; set; }
        [HideInInspector]
        public FishMovement fishMovement;
        [HideInInspector]
        public FishInfo fishInfo;
        /// <summary>
        /// Category: 1-3 normal sizes, 4 boss, 6 gold, 7 大三元, 8 同类, 9 大四喜, 10 group, 11 energy,
        /// 12 dragon ball, 13 dice, 14 tinder, 15 torpedo and pond fish, 16 function fish.
        /// </summary>
        [HideInInspector]
        public int belongType;
        /// <summary>
        /// The linked fish type of a same-type bomb fish (FishType.Unknown for the others).
        /// </summary>
        [HideInInspector]
        public int contactFishType;
        [HideInInspector]
        public int rate;
        /// <summary>
        /// Half-extents in world units beyond which the fish counts as out of the screen.
        /// </summary>
        [HideInInspector]
        public Vector2 limit;
        [HideInInspector]
        public string fishName;
        [HideInInspector]
        public float outScreenOffset;
        [HideInInspector]
        public int fishOrder;

        [HideInInspector]
        public bool isOutScreen;
        [HideInInspector]
        public bool isDying;
        [HideInInspector]
        public bool isDead;
        /// <summary>
        /// Whether the fish has been on the screen since it was spawned.
        /// </summary>
        [HideInInspector]
        public bool hasShowed;

        /// <summary>
        /// The lock-on marker (optional child).
        /// </summary>
        public GameObject suodingObj;

        /// <summary>
        /// Seconds the die animation is given before the fish is removed.
        /// </summary>
        [HideInInspector]
        public float dieDelay;
        /// <summary>
        /// Hit tint state: set by TakeDamage, cleared by ResetFishColor.
        /// </summary>
        [HideInInspector]
        public bool damageStart;
        /// <summary>
        /// Time of the last hit.
        /// </summary>
        [HideInInspector]
        public DateTime last;

        /// <summary>
        /// Seconds the hit tint lasts after the last hit.
        /// </summary>
        const float HitTintTime = 0.2f;
        static readonly Color FrozenColor = new Color(0.5f, 0.8f, 1f);

        /// <summary>
        /// The transporter effect (optional child), shown for the fish types FishMgr names.
        /// </summary>
        public GameObject transporterObj;

        void Awake()
        {
            AniInit();
        }

        /// <summary>
        /// Per frame: the out-of-screen state, the hit tint's end and the end of the path. (FarmFishBehaviour
        /// declares its own Update, which hides this one, as in Unity.)
        /// </summary>
        void Update()
        {
            // Out of the screen while the centre is beyond limit (world units from the screen centre) less
            // outScreenOffset, which big fish use to count as out while only their edge still shows.
            Vector3 p = transform.position;
            isOutScreen = Mathf.Abs(p.x) > limit.x - outScreenOffset || Mathf.Abs(p.y) > limit.y - outScreenOffset;
            if (!isOutScreen)
            {
                hasShowed = true;
            }

            if (damageStart && (DateTime.Now - last).TotalSeconds > HitTintTime)
            {
                ResetFishColor();
            }

            if (fishMovement != null && fishMovement.isMoveEnd && !isDying && !isDead)
            {
                isDead = true;
                FishMgr.Get().DespawnSingleFish(this);
            }
        }

        /// <summary>
        /// (Re)initialises a pooled fish; does not change whether the object is active.
        /// </summary>
        public void SetInfo(int fishType, int fishIndex, FishInfo fishInfo, int pathId)
        {
            if (suodingObj != null)
            {
                suodingObj.SetActive(false);
            }

            isOutScreen = false;
            isDying = false;
            isDead = false;
            hasShowed = false;
            damageStart = false;
            this.fishInfo = fishInfo;
            this.fishType = fishType;
            this.fishIndex = fishIndex;
            belongType = fishInfo.belongType;
            contactFishType = (int)fishInfo.contactFishType;
            rate = fishInfo.rate;
            limit = fishInfo.limit;
            fishName = fishInfo.name;
            outScreenOffset = fishInfo.outScreenOffset;
            fishOrder = FishMgr.Get().GetFishOrder((FishType)fishType);
            Renderer[] renderers = GetComponentsInChildren<Renderer>();
            for (int i = 0; i < renderers.Length; i++)
            {
                renderers[i].sortingOrder = fishOrder;
            }

            AniDefaultSet();
            SetCollide(true);
            SetSuoDing();
            PathId = pathId;
        }

        public void SetFishMovement(FishMovement movement)
        {
            fishMovement = movement;
        }

        /// <summary>
        /// Normal death: the die animation plays with isDying set, dieDelay seconds later the fish is
        /// despawned. A dying or dead fish ignores it.
        /// </summary>
        public virtual void Die()
        {
            if (isDying || isDead)
            {
                return;
            }
            isDying = true;
            SetCollide(false);
            StartCoroutine(DieAndDespawn());
        }

        IEnumerator DieAndDespawn()
        {
            yield return StartCoroutine(PlayFishDieAni());
            yield return new WaitForSeconds(dieDelay);
            isDying = false;
            isDead = true;
            FishMgr.Get().DespawnSingleFish(this);
        }

        /// <summary>
        /// Death by a same-type bomb (SameBombMgr draws the link): a normal death; a second call does
        /// nothing.
        /// </summary>
        public void DieBySameBomb()
        {
            Die();
        }

        /// <summary>
        /// The fish's frozen look, an icy tint (its movement is stopped by FishMovement.SetSpeed(bool)).
        /// </summary>
        public void SetFrozen(bool frozen)
        {
            Renderer[] renderers = GetComponentsInChildren<Renderer>();
            for (int i = 0; i < renderers.Length; i++)
            {
                renderers[i].material.color = frozen ? FrozenColor : Color.white;
            }
        }

        /// <summary>
        /// A fish summoned by a player (OutFish.Flag 6) has just been spawned; its look is the SummonBuff
        /// effect FishMgr places over it, so the fish itself has nothing more to do.
        /// </summary>
        public void OnSummon()
        {
        }

        /// <summary>
        /// Shows (true) or hides (false) the fish's transporter effect.
        /// </summary>
        public void showTransporter(bool show)
        {
            if (transporterObj != null)
            {
                transporterObj.SetActive(show);
            }
        }

        /// <summary>
        /// A hit; isMine is true for the local player's hits (the tint and hit sound are theirs only).
        /// Without an argument (FishMgr.CircleCollider, the local player's skill) it is the local player's hit.
        /// </summary>
        public virtual void TakeDamage(bool isMine = true)
        {
            damageStart = true;
            last = DateTime.Now;
            if (isMine)
            {
                PlayHitMusic();
            }
        }

        /// <summary>
        /// Turns the fish's hit colliders on or off.
        /// </summary>
        protected void SetCollide(bool enable)
        {
            Collider2D[] colliders = GetComponentsInChildren<Collider2D>(true);
            for (int i = 0; i < colliders.Length; i++)
            {
                colliders[i].enabled = enable;
            }
        }

        /// <summary>
        /// The lock marker's state on spawn: no gun has locked a new fish, so it starts hidden
        /// (FishMgr.SetSuoDing shows it once a gun locks the fish).
        /// </summary>
        protected void SetSuoDing()
        {
            if (suodingObj != null)
            {
                suodingObj.SetActive(false);
            }
        }

        /// <summary>
        /// The hit sound: the fish's own voice (FishInfo.attackAudio), which only some fish have.
        /// </summary>
        protected void PlayHitMusic()
        {
            if (fishInfo != null && !string.IsNullOrEmpty(fishInfo.attackAudio))
            {
                GlobalCSharpCallLua.Get().PlayAudio(fishInfo.attackAudio);
            }
        }

        /// <summary>
        /// Caches the animation component; called once.
        /// </summary>
        public virtual void AniInit()
        {
        }

        /// <summary>
        /// Sets the default animation, sorting order and colour; called on each spawn after fishOrder.
        /// </summary>
        public virtual void AniDefaultSet()
        {
        }

        /// <summary>
        /// Plays the die animation; run as a coroutine from Die.
        /// </summary>
        public virtual IEnumerator PlayFishDieAni()
        {
            yield break;
        }

        /// <summary>
        /// Ends the hit tint.
        /// </summary>
        public virtual void ResetFishColor()
        {
            damageStart = false;
        }
    }
}

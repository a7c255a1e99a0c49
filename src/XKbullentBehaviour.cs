/*
 * Runs a beam-style cannon skill with a power meter that drains from 20 seconds while firing.
 * StartFire aims the cannon and, on the first open, starts the firing animation and effects. For
 * the local player it also polls a rectangular hit area every 0.3 s and sends each aim to the
 * server. Update drains the meter and, near empty, plays the end effects, then ends the skill
 * through GunLeave. Other players' cannons drain on their own and close after 8 seconds.
 * PlayEffect chooses which effect objects are visible for a numbered state.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using NorvaBex.GameClient;
using NorvaBex.GameClient.Fish;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;

public class XKBullentBehaviour : MonoBehaviour
{
    [SerializeField]
    private Transform m_vfxdianliu;
    [SerializeField]
    private Transform m_vfxyan;
    [SerializeField]
    private Transform m_vfxdianliu1;
    [SerializeField]
    private Transform m_vfxjuguangKai;
    [SerializeField]
    private Transform m_vfxjuguangjieshu;
    /// <summary>
    /// Meter length in seconds; _currentShowTime counts down from it and is refilled in OnDisable.
    /// </summary>
    private readonly float _totalShowTime = 20;
    float _speed = 1f; //玩家1 其他 1
    private float _currentTimePerShow;
    /// <summary>
    /// Width passed to the rectangle hit test.
    /// </summary>
    float xDistance = 1;
    float _currentShowTime;
    bool PowerChange;

    [SerializeField]
    Transform _firePos;

    /// <summary>
    /// True while firing; the player meter drains twice as fast, and hit polling continues only
    /// while this is set.
    /// </summary>
    bool hasFapao;

    [SerializeField]
    XKSkillCannon _CannonParent;

    [SerializeField]
    SkeletonGraphic m_spineAni;

    /// <summary>
    /// Set once the end effects have started, so they start only once; StartFire cannot reopen
    /// until PlayEffect(1) clears it.
    /// </summary>
    bool m_closeFapao;

    // Use this for initialization
    void Start()
    {
        _currentShowTime = _totalShowTime;
        PowerChange = false;
        hasFapao = false;
        // Every completed animation passes through NormalSpineCom.
        m_spineAni.AnimationState.SetCompleteEvent(NormalSpineCom);
    }

    public void NormalSpineCom (Spine.TrackEntry trackEntry)
    {
        // When the one-shot 'fapao' clip ends, the looping 'fapaozhong' clip takes over.
        if(trackEntry.ToString() == "fapao")
        {
            m_spineAni.AnimationState.SetAnimation(0, "fapaozhong", true);
        }
    }

    // Update is called once per frame
    void Update()
    {
        // The player meter drains 1 s per second before firing and 2 after. The shown percent is
        // time left over 20, e.g. 10 s left shows 50.
        if (_CannonParent.isPlayer && GunMgr.Get().bIsFiringPeriod)
        {
            if (hasFapao)
            {
                _speed = 2f;
            }
            else
            {
                _speed = 1f;
            }
                _currentShowTime -= Time.deltaTime * _speed;
                _CannonParent.SetPowerShow((int)((_currentShowTime / _totalShowTime) * 100));

                // The end effects start once, at 4 s left.
                if (_currentShowTime <= 4 && !m_closeFapao)
                {
                    m_closeFapao = true;
                    PlayEffect(3);
                }
                // At empty, the server is told firing has closed and the cannon leaves; hasFapao
                // is cleared first so this runs once.
                if (_currentShowTime <= 0 && hasFapao)
                {
                    hasFapao = false;
                    _CannonParent.SendToServeinit(0, false, true, false);
                    GunLeave();
                }
        }
        // Other players drain at 2 per second. After the 8 s ClosePart delay, 20 - 16 = 4 s
        // remain, shown as 20 until ClosePart sets it to 0.
        if (PowerChange && !_CannonParent.isPlayer)
        {
            _currentShowTime -= Time.deltaTime * 2;
            _CannonParent.SetPowerShow((int)((_currentShowTime / _totalShowTime) * 100));
        }
    }

    public void CloseJuguangKai()
    {
        Utilss.SetActive(m_vfxjuguangKai, false);
    }

    /// <summary>
    /// State 1 clears the firing flags and shows m_vfxdianliu and m_vfxyan. State 2 shows
    /// m_vfxdianliu1 and m_vfxjuguangKai. State 3 shows m_vfxjuguangjieshu, m_vfxdianliu and
    /// m_vfxjuguangKai, hides m_vfxjuguangKai after 0.5 s and sets the idle clip after 0.7 s. Any
    /// other value hides all five.
    /// </summary>
    public void PlayEffect(int type)
    {
        Utilss.SetActive(m_vfxjuguangjieshu,type == 3);//射击结束
        if (type == 1)
        {
            hasFapao = false;
            m_closeFapao = false;
        }
        else if (type == 3)
        {
            Invoke("CloseJuguangKai", 0.5f);
            StartCoroutine(Delay(0.7f, () =>
            {
                ShowRestEffect();
            }));
        }
        Utilss.SetActive(m_vfxdianliu, type == 1 || type == 3);
        Utilss.SetActive(m_vfxyan, type == 1);

        Utilss.SetActive(m_vfxdianliu1, type == 2);
        Utilss.SetActive(m_vfxjuguangKai, type == 2 || type == 3);
    }

    public void ClosePart()//非玩家结束射击
    {
        PowerChange = false;
        _CannonParent.SetPowerShow(0);
        PlayEffect(3);
    }



    public void StartFire(float angle, bool backRow, bool isOpenOrRefresh, bool isGunLive)//第三个判断是不是刷新 第三个，第四个判断是不是炮台是否活着
    {
        // A non-player cannon whose gun is no longer alive leaves at once.
        if (!isGunLive && !_CannonParent.isPlayer)
        {
            GunLeave();
            return;
        }
        //设置方向
        if (isOpenOrRefresh)
        {
            transform.localEulerAngles = new Vector3(0, 0, angle);

            
            //设置声音
            if (!hasFapao && !m_closeFapao)
            {
                hasFapao = true;
                PlayEffect(2);
                GlobalCSharpCallLua.Get().PlayAudio("xukong01");

                ShowFiringEffect();

                if (!_CannonParent.isPlayer)
                {
                    // Other players are closed by a timer rather than by the meter.
                    Invoke("ClosePart", 8f);
                    PowerChange = true;
                }
            }

            if (_CannonParent.isPlayer)//玩家 和 服务器数据来的时候不会检测。
            {
                // IsInvoking keeps repeated StartFire calls from stacking pollers.
                if (!IsInvoking("RectangleCollider"))
                {
                    InvokeRepeating("RectangleCollider", 0, 0.3f);
                }
            }
        }
        // The player's aim goes to the server on every call, whether or not it opened or
        // refreshed.
        if (_CannonParent.isPlayer)
        {
            _CannonParent.SendToServeinit(angle, false, isOpenOrRefresh,true);
        }
    }

    public void RectangleCollider()
    {
        // The poller cancels itself once firing has ended.
        if (!hasFapao)
        {
            CancelInvoke("RectangleCollider");
            return;
        }
        Vector3 gunPos = transform.position;
        Vector3 firePos = _firePos.transform.position;
        // Fish ids come from a rectangle between the gun and the fire point, xDistance wide. Ids
        // that no longer resolve to a fish are skipped locally, but the whole list is still sent.
        List<int> fishlist = FishMgr.Get().RectangleCollider(_CannonParent.seatId, gunPos, firePos, xDistance);
        foreach (int fishId in fishlist)
        {
            FishBehaviour curFish = FishMgr.Get().GetFishById(fishId);
            if (curFish == null)
                continue;
            curFish.TakeDamage(_CannonParent.isPlayer);
        }
        _CannonParent.SendToServeKillFish(fishlist);
    }

    void GunLeave()
    {
        hasFapao = false;
        ShowFireEndEffect();
        // The move callback ends the skill and hides this object, so both happen only after the
        // cannon's move finishes.
        GunMgr.Get().panelGunList[_CannonParent.seatId].MoveUpDownNormalCannon(true, () =>
        {
            _CannonParent.OnSkillEnd();
            gameObject.SetActive(false);
        },
               _CannonParent.transform);
        CancelInvoke("RectangleCollider");
    }

    /// <summary>
    ///复用所以两种状态
    /// </summary>
    public void ShowContinuousEffect(bool isShow)
    {
        Utilss.SetActive(m_spineAni.transform, isShow);
    }

    public void ShowRestEffect()
    {
        m_spineAni.AnimationState.SetAnimation(0, "daiji", true);
    }

    public void ShowchuchangEffect()
    {
        m_spineAni.AnimationState.SetAnimation(0, "chuchang", true);
    }

    void ShowFiringEffect()
    {
        m_spineAni.AnimationState.SetAnimation(0, "fapao", false);
    }

    void ShowFireEndEffect()
    {
        m_spineAni.AnimationState.SetAnimation(0, "jieshufapao", false);
    }

    IEnumerator Delay(float delay, Action action)
    {
        yield return new WaitForSeconds(delay);

        if (action != null)
        {
            action();
        }
    }

    /// <summary>
    /// Refills the meter, stops both timers, sets the looping 'chuchang' clip, hides every effect
    /// through state 4, then shows m_vfxdianliu again.
    /// </summary>
    void OnDisable()
    {
        PowerChange = false;
        _currentShowTime = _totalShowTime;
        CancelInvoke("RectangleCollider");
        CancelInvoke("ClosePart");
        ShowchuchangEffect();
        PlayEffect(4);
        Utilss.SetActive(m_vfxdianliu, true);

    }
}

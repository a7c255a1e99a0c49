/*
 * Drives a skill projectile that, once fired, travels in a straight line, bounces off the screen
 * edges, then slows to a stop and explodes. Init resets its Spine animation and particle groups,
 * and Fire sets its start direction and speed. Each frame, Update moves it through MoveLogic.
 * After four seconds of flight, ControlSpeed eases the speed down with a curve over three more
 * seconds, then calls ShowBombEffect and the owning TBSkillCannon's OnSkillEnd. While flying,
 * trigger hits on the named layer are reported to the cannon only when it belongs to the local
 * player, and OnDisable clears the flight state for reuse.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using DG.Tweening.Core.Easing;
using NorvaBex.GameClient;
using NorvaBex.GameClient.Context;
using NorvaBex.GameClient.Fish;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;

public class TBBullentBehaviour : MonoBehaviour
{
    [SerializeField]
    SkeletonGraphic m_spineAni;
    /// <summary>
    /// True from Fire until ControlSpeed has started the explode animation once.
    /// </summary>
    bool isDestorying;
    float _limitX;
    float _limitY;
    float _adaptionScaleY;
    readonly string at_jiaSu = "jiasu";
    readonly string at_daiji = "daiji";
    readonly string at_zhakai = "zhakai";
    Vector3 _speed;
    float _speedValue;
    /// <summary>
    /// Launch speed in units per second; ControlSpeed scales it down toward 0 at the end of flight.
    /// </summary>
    float _startSpeed = 12;
    float _normalRotateSpeed = 1f;
    /// <summary>
    /// Set by Fire and cleared when the bomb goes off or on disable; it gates flight timing,
    /// trigger hits and the idle sound loop.
    /// </summary>
    bool _isFlying;
    [SerializeField]
    AnimationCurve _curve;
    /// <summary>
    /// Seconds since Fire; it only advances while flying and is reset in OnDisable.
    /// </summary>
    float _currentTime;

    [SerializeField]
    TBSkillCannon _CannonParent;

    public bool isRotate { get; set; }

    [SerializeField]
    Transform[] m_goParticleList;
    float _currentRoatateSpeed;

    [SerializeField]
    AnimationCurve _rotateCurve;

    bool _isPreparedFiring;
    /// <summary>
    /// Setting this also turns on isRotate, whatever value is assigned.
    /// </summary>
    public bool isPrepareFiring { get { return _isPreparedFiring; } set { isRotate = true; _isPreparedFiring = value; } }
    float currentTimeForPrepareFiring;
    bool m_isPlayHuoyan;

    // Use this for initialization
    void Start()
    {
        // The bounce limits are the screen limits pulled in by 0.8 units; MoveLogic further scales
        // the Y limit by _adaptionScaleY.
        _limitX = ResolutionMgr.Get().curLimitX - 0.8f;
        _limitY = ResolutionMgr.Get().limitY - 0.8f;
        _adaptionScaleY = ResolutionMgr.Get().adaptionScaleY;
    }

    public void Init()
    {
        // m_goParticleList must hold at least six groups, since indexes 0 to 5 are used across
        // this class.
        m_isPlayHuoyan = false;
        m_spineAni.gameObject.SetActive(true);
        // Plays the non-looping 'jiasu' clip; two seconds later DelayPayDaiji switches to the
        // looping 'daiji' clip.
        m_spineAni.AnimationState.SetAnimation(0, at_jiaSu, false);
        Invoke("DelayPayDaiji",2f);
        PlayEffect(m_goParticleList[0], true);
        PlayEffect(m_goParticleList[2], false);
        PlayEffect(m_goParticleList[3], false);
        PlayEffect(m_goParticleList[4], false);
        PlayEffect(m_goParticleList[5], false);
    }

    // Update is called once per frame
    void Update()
    {
        MoveLogic();
        ControlSpeed();
    }

    public void Fire(float angle,bool backRow)
    {
        // A second Fire while already flying is ignored.
        if (_isFlying)
        {
            return;
        }
        _isFlying = true;
        isDestorying = true;
        var rotAngle = angle;
        if (PanDuanStatus(_CannonParent.seatId)) rotAngle = rotAngle + 180;

        GlobalCSharpCallLua.Get().PlayAudio("fapao");
        // For a back-row shot the sprite is turned an extra 180 degrees.
        angle = backRow ? angle + 180 : angle;

        var startPos = transform.position;
        // Z is flattened to 0 so the projectile moves in the 2D plane.
        startPos = new Vector3 (startPos.x, startPos.y, 0);

        _speedValue = _startSpeed;

        _speed = GetSpeedVec(_speedValue, angle, backRow);

        transform.position = startPos;
        transform.localEulerAngles = new Vector3(0f, 0f, angle);
        gameObject.SetActive(true);
        PlayEffect(m_goParticleList[4], true);

    }

    /// <summary>
    /// In both cases the result points along the sprite's rotated up axis: for a back row it
    /// rotates down and then negates, which equals rotating up. With angle 0 and no back row this
    /// gives (0, 12, 0); Fire's back-row call passes 180, which gives (0, -12, 0).
    /// </summary>
    public Vector3 GetSpeedVec(float speed, float angle, bool isBackRow)
    {
        var dir = isBackRow ? Vector3.down : Vector3.up;
        var quaDir = new Quaternion() { eulerAngles = new Vector3(0, 0, angle) };
        dir = quaDir * dir;
        Vector3 speedVec = isBackRow ? -speed * dir.normalized : speed * dir.normalized;

        return speedVec;
    }

    /// <summary>
    /// Seats are compared 1-based, using the local role's SeatID plus one. Seats 1-2 and 3 or more
    /// count as opposite rows, so with local SeatID 0 (seat 1) an index of 3 returns true and 2
    /// returns false; the local seat itself returns false.
    /// </summary>
    public bool PanDuanStatus(int index)
    {
        bool isBackRow = false;
        var seatID = NetObjMgr.Instance.GetMainRole().GetShort("SeatID", 0) + 1;

        if (index != seatID)
        {
            if (seatID <= 2)
            {
                if (index >= 3)
                {
                    isBackRow = true;
                }
            }
            else if (index <= 2)
            {
                isBackRow = true;
            }
        }
        return isBackRow;
    }

    public void MoveLogic()
    {
        // Lerp with t = 1 returns its second argument, so this is a plain step of speed times
        // smoothDeltaTime.
        transform.position = Vector3.Lerp(transform.position, transform.position + _speed * Time.smoothDeltaTime, 1);

        var posX = transform.position.x;
        var posY = transform.position.y;
        var speedX = _speed.x;
        var speedY = _speed.y;

        // An axis is reversed only while moving outward past its limit, so a projectile still
        // beyond the edge on the next frame is not flipped back. The vertical check is tested
        // first, so at most one axis flips per frame.
        if(posY > _limitY * _adaptionScaleY && speedY > 0 || posY < -_limitY * _adaptionScaleY && speedY < 0)
        {
            _speed.y = -1 * speedY;
            ShowCrashEffect(transform.position);
        }
        else if(posX > _limitX && speedX > 0 || posX < -_limitX && speedX < 0)
        {
            _speed.x = -1 *speedX;
            ShowCrashEffect(transform.position);
        }
    }


    void ControlSpeed()
    {
        if (!_isFlying)
        {
            return;
        }
        _currentTime += Time.deltaTime;

        // Flight has two phases: full speed for the first 4 s, then a 3 s slowdown.
        if(_currentTime >= 4)
        {
            // The flame effect starts once per flight, and a coroutine switches it off 2.8 s
            // later.
            if (!m_isPlayHuoyan)
            {
                m_isPlayHuoyan = true;
                PlayEffect(m_goParticleList[5], true);//火焰出现
                PlayEffect(m_goParticleList[1], false);

                PlayEffect(m_goParticleList[4], false);
                StartCoroutine(Delay(2.8f, () => {
                PlayEffect(m_goParticleList[5], false);//火焰消失
                }));
            }
            
            // percent runs from 0 to 1 over seconds 4 to 7, e.g. 5.5 s gives 0.5. The speed is the
            // start speed times one minus the curve value, so a curve value of 0.5 gives 6.
            var percent = (_currentTime-4) / 3;
            var curvePercent = _curve.Evaluate(percent);

            _speedValue = (1 -curvePercent) * _startSpeed;

            // Only the magnitude changes; the direction, including any bounce, is kept.
            _speed = _speed.normalized * _speedValue;

            if (isDestorying)
            {
                m_spineAni.AnimationState.SetAnimation(0, at_zhakai, false);
                isDestorying = false;
            }

            // At 7 s the bomb effect plays, flight ends and the cannon is told the skill is over;
            // this runs once because _isFlying is cleared.
            if (percent >= 1)
            {
                ShowBombEffect();
                _isFlying = false;
                _CannonParent.OnSkillEnd();
            }
        }
    }

    public void SetRotation(Vector3 dir)
    {
        var quaternion = new Quaternion();
        quaternion.SetFromToRotation(Vector3.up, dir);
        transform.localEulerAngles = new Vector3(0f, 0f, quaternion.eulerAngles.z);
    }
    

    void OnTriggerEnter2D(Collider2D other)
    {
        if (!_isFlying)return;

        // Builds a one-bit mask from the other object's layer and tests it against the named
        // layer.
        int otherLayerMask = 1 << other.gameObject.layer;
        if ((otherLayerMask & LayerMask.GetMask("Layer8")) > 0)
        {
            // Only the player's own cannon reports hits; the hit effect is shown for every cannon.
            if (_CannonParent.isPlayer)
            {
                _CannonParent.BulletHitFish(transform.position, other.gameObject);
            }

            EffectMgr.Get().CreateEffect(transform.position, EffectType.EFFECT_TONGBAOGUI_HITFISH);
        }
    }

    public void DelayPayDaiji()
    {
        m_spineAni.AnimationState.SetAnimation(0, at_daiji, true);
        if (_CannonParent.isPlayer)
        {
            GlobalCSharpCallLua.Get().PlayAudio("tongbao06");
            StartCoroutine(LoopMusic());
        }


    }


    /// <summary>
    /// Replays the idle sound every 1.8 s, rescheduling itself until a check finds _isFlying set.
    /// </summary>
    IEnumerator LoopMusic()
    {
        yield return new WaitForSeconds(1.8f);
        if (!_isFlying)
        {
            GlobalCSharpCallLua.Get().PlayAudio("tongbao06");
            StartCoroutine(LoopMusic());
        }
    }

    public void ShowRotateEffect()
    {
        PlayEffect(m_goParticleList[1], true);
    }

    public void ShowPrepareFireEffect()
    {
        ShowRotateEffect();
        PlayEffect(m_goParticleList[2], true);
        // For the player only: stops the idle loop sound and plays two charge sounds.
        if (_CannonParent.isPlayer)
        {
            GlobalCSharpCallLua.Get().StopAudio("tongbao06");
            GlobalCSharpCallLua.Get().PlayAudio("tongbao01");
            GlobalCSharpCallLua.Get().PlayAudio("tongbao07");
        }
 
    }

    public void ShowFiringEffect()
    {
        PlayEffect(m_goParticleList[2], false);
    }

    /// <summary>
    /// Hides the Spine body and group 1, and shows explosion group 3.
    /// </summary>
    void ShowBombEffect()
    {
        PlayEffect(m_goParticleList[1], false);
        m_spineAni.gameObject.SetActive(false);
        PlayEffect(m_goParticleList[3], true);
        GlobalCSharpCallLua.Get().PlayAudio("tongbao03");
    }

    void ShowCrashEffect(Vector3 pos)
    {
        GlobalCSharpCallLua.Get().ShakeScene("small");
        EffectMgr.Get().CreateEffect(pos, EffectType.EFFECT_TONGBAOGUI_PENGZHUANG);
        GlobalCSharpCallLua.Get().PlayAudio("tongbao04");
    }

    /// <summary>
    /// Turning a group off only deactivates it; turning it on activates it and restarts each direct
    /// child's ParticleSystem together with its own children, so every direct child must carry one.
    /// </summary>
    void PlayEffect(Transform tr, bool isPlay)
    {
        if (!isPlay)
        {
            Utilss.SetActive(tr, false);
            return;
        }
        Utilss.SetActive(tr, true);
        foreach (Transform item in tr)
        {
            item.GetComponent<ParticleSystem>().Play(true);
        }
    }

    IEnumerator Delay(float delayTime, Action action)
    {
        yield return new WaitForSeconds(delayTime);

        if (action != null)
        {
            action();
        }
    }

    /// <summary>
    /// During prepare-firing, the rotation speed follows the rotate curve over 5 s, scaled by 2 and
    /// raised by the normal speed, so a curve value of 0.5 gives 2; after 5 s it drops to 0. While
    /// flying it is a third of the current speed, 4 at launch; otherwise it is the normal speed of
    /// 1.
    /// </summary>
    void ControlIconRotate()
    {
        float currentRotateSpeed = 0;
        if (isRotate)
        {
            if (isPrepareFiring)
            {
                currentTimeForPrepareFiring += Time.deltaTime;
                if (currentTimeForPrepareFiring <= 5)
                {
                    currentRotateSpeed = _rotateCurve.Evaluate(currentTimeForPrepareFiring / 5) * 2;
                    currentRotateSpeed += _normalRotateSpeed;
                }
            }
            else if (_isFlying)
            {
                currentRotateSpeed = _speedValue / 3;
            }
            else
            {
                currentRotateSpeed = _normalRotateSpeed;
            }
        }


        SetIconRotate(currentRotateSpeed);
    }

    void SetIconRotate(float speed)
    {
        // Moves the stored speed halfway toward the target on each call.
        _currentRoatateSpeed = Mathf.Lerp(_currentRoatateSpeed, speed, 0.5f);
        var rotateVec = Vector3.forward * 10 * speed;
    }

    /// <summary>
    /// Resets the flight, prepare and rotation state so the next Init and Fire start from zero
    /// time.
    /// </summary>
    void OnDisable()
    {
        _currentTime = 0f;
        _isFlying = false;
        m_spineAni.gameObject.SetActive(false);
        isRotate = false;
        currentTimeForPrepareFiring = 0f;
    }
}

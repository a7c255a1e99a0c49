/*
 * Shows JSON entries in the grid's rows; with more than maxLine entries the rows scroll endlessly
 * toward the Model child. InitView starts the slides and queues the leftover entries; Update then
 * recycles one row every time seconds, round-robin, swapping its entry for a queued one.
 */
using SimpleJson;
using System.Collections;
using System.Collections.Generic;
using System.Timers;
using UnityEngine;
using DG.Tweening;
using System;

public class AutoScro : MonoBehaviour {

    [SerializeField]
    private Transform m_grid;

    private List<Transform> TFList = new List<Transform>();
    private Transform modelTf;
    private Queue<JsonObject> MsgData = new Queue<JsonObject>();

    private int maxLine;
    /// <summary>
    /// Row spacing in hundredths of a world unit; InitTweenPos divides it by 100.
    /// </summary>
    private float singleHigh;
    /// <summary>
    /// Seconds between recycles, and also the slide time for each row slot.
    /// </summary>
    private float time;
    private float checkTime;
    private int index;
    private bool m_canUpdate;
    private int m_pageType;

    void GetChild()
    {
        modelTf = transform.Find("Model");
        TFList = new List<Transform>();
        for (int i = 0; i < m_grid.childCount; i++)
        {
            TFList.Add(m_grid.GetChild(i));
        }
    }

    public void InitView(string dataSt , int _maxLine , int _singleHigh ,float _time,int type)
    {
        JsonArray jsonArray = SimpleJson.SimpleJson.DeserializeObject(dataSt) as JsonArray;
        GetChild();

        checkTime = 0;
        index = 0;
        m_canUpdate = false;
        maxLine = _maxLine;
        singleHigh=_singleHigh;
        time = _time;
        m_pageType = type;
     
        MsgData=new Queue<JsonObject>();
        MsgData.Clear();
        foreach(Transform tf in TFList)
        {
            Utilss.SetActive(tf,false);
        }

        if(jsonArray.Count > maxLine)
        {
            // With exactly one entry over maxLine, the first entry is appended again, so 5 entries
            // with maxLine 4 become 6 and one more goes to the queue.
            if (jsonArray.Count == maxLine + 1) jsonArray.Add(jsonArray[0]);
            for (int i = 0; i < jsonArray.Count; i++)
            {
                JsonObject json = SimpleJson.SimpleJson.DeserializeObject(jsonArray[i].ToString()) as JsonObject;

                if (i < TFList.Count)
                {
                    InitTweenPos(i, i, json, true);
                }
                else
                {
                    MsgData.Enqueue(json);
                }
                m_canUpdate = true;
            }
        }
        else
        {
            for (int i = 0; i < jsonArray.Count; i++)
            {
                JsonObject json = SimpleJson.SimpleJson.DeserializeObject(jsonArray[i].ToString()) as JsonObject;
                // Needs at least as many grid rows as entries; these rows stay in place with no
                // tween.
                InitItem(TFList[i], json,m_pageType);
            }
        }
    }


    void InitItem(Transform tf,JsonObject jsData,int type)
    {
         
        // Only type 1 fills texts, from the Name and Gold keys; other types just show the row.
        if (type == 1)
        {
            tf.Find("PName").GetComponent<UnityEngine.UI.Text>().text=Utilss.GetString(jsData, "Name", String.Empty);
            tf.Find("Gold").GetComponent<UnityEngine.UI.Text>().text = Utilss.GetString(jsData, "Gold", String.Empty);
        }
        Utilss.SetActive(tf, true);
    }

    public void InitTweenPos(int tweenP, int index, JsonObject msg, bool needCb)
    {
        Transform tf = TFList[tweenP];
        // A row is recycled on the tick its tween ends, so that tween is completed, not cancelled:
        // its entry goes back to the queue. InitView (needCb) drops the old list's tweens instead.
        tf.DOKill(!needCb);
        InitItem(TFList[tweenP], msg,m_pageType);
        // The row starts index+1 slots below Model; with singleHigh 60 and time 2, index 2 starts
        // 1.8 units down over 6 seconds, so all rows move 0.3 units a second.
        tf.position = new Vector3(modelTf.position.x, modelTf.position.y - (index + 1) * singleHigh/100f , 0);
        tf.DOMove(new Vector3(modelTf.position.x, modelTf.position.y, modelTf.position.z), time*(index+1)).SetEase(Ease.Linear).OnComplete(() =>
        {
            MsgData.Enqueue(msg);
        });   
    }

    public void OnDisable()
    {
        // Only InitView sets this back to true, so re-enabling the object alone does not restart
        // scrolling.
        m_canUpdate = false;
    }

    void Update ()
    {
        if(gameObject.activeInHierarchy && m_canUpdate)
        {
            checkTime += Time.deltaTime;

            if (checkTime >= time)
            {
                checkTime = 0;
                if (index > TFList.Count - 1) index = 0;
                // Dequeue runs before the kill in InitTweenPos puts this row's old entry back, so
                // an entry must already be waiting at each tick.
                InitTweenPos(index++, TFList.Count - 1, MsgData.Dequeue(), false);
            }
        }
	}
}

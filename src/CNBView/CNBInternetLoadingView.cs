/*
 * A modal that first shows a looping spinner and can then switch to a tip window with a title, a
 * message and an OK button. Awake finds its parts by child name, starts the spinner and hooks up
 * closing. Callers either open the tip right away or after a delay. OnNoVideo fills in the "video
 * not ready" text, logs the event and opens the tip with no delay.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using CNBUtil;

namespace CNBView{
public class CNBInternetLoadingView: CNBWindowBase
{
    private Dictionary<string, GameObject> _allObjects;


    private Button backBtn;
    private Transform loading;
    private Transform tipWindow;

    private Text titleText;
    private Text contentText;

    void Awake()
    {
        OnAwake();
        // Children are looked up by name. A name missing from the prefab makes the indexers below
        // throw KeyNotFoundException.
        _allObjects =  GameUIUtils.CollectAllGameObjects(gameObject);
        backBtn = _allObjects["okBtn"].GetComponent<Button>();
        loading = _allObjects["Loading"].transform;
        tipWindow = _allObjects["TipWindow"].transform;
        titleText = _allObjects["title"].GetComponent<Text>();
        contentText = _allObjects["contentText"].GetComponent<Text>();

        loading.gameObject.SetActive(true);
        tipWindow.gameObject.SetActive(false);

        // The tip starts at zero scale, hidden until ShowContainer brings it in.
        tipWindow.DOScale(Vector3.zero, 0f);

        // DOTween
        loading.DOLocalRotate(new Vector3(0f, 0f, -360f), 1f, RotateMode.FastBeyond360)
                .SetEase(Ease.Linear)
                .SetLoops(-1)
                .SetUpdate(true)
                .SetAutoKill(true);

        AfterMaskHideAnim = ()=>
        {
            // This removes the view through the top-window manager by its registered name.
            Singleton<CNBWindow.CNBTopWindow>.Instance.CloseView("CNBInternetLoadingView");
        };


        backBtn.onClick.AddListener(()=>
        {
            Dismiss();
        });
    }

    void Start()
    {
      
    }

    public void Init(string titile, string content)
    {
        titleText.text = titile;
        contentText.text = content;
    }

    /// <summary>
    /// 打开提示窗口
    /// </summary>
    public void OpenTip()
    {
        loading.gameObject.SetActive(false);
        ShowContainer();
    }
    /// <summary>
    /// 自动打开提示窗口
    /// </summary>
    /// <param name="delay"></param>
    public void AutoOpenTip(float delay = 2f)
    {
        // Logs the video_not_shown event before swapping the spinner for the tip.
        StartCoroutine(CNBCoroutineUtil.DelayAction(delay,
        ()=>
        {
            // 展示视频无效event
            Singleton<EventLogger>.Instance.LogEvent ("video_not_ready", "action", "video_not_show");
            loading.gameObject.SetActive(false);
            ShowContainer();
        }));
    }

    public void OnNoVideo()
    {
        Init("OOPS!", "Video not ready.");
        // 没有视频展示video_not_ready
        Singleton<EventLogger>.Instance.LogEvent ("video_not_ready", "action", "show");
        // Even with zero delay the tip opens through the coroutine, so both the "show" and
        // "video_not_show" events are logged.
        AutoOpenTip(0f);
    }
}
}

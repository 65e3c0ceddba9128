/*
 * Jigsaw popup. When it is shown, the pieces under topParts tween onto their same-named bottom
 * points over 2 seconds, drag is enabled, and a hand hint loops from the first bottom point to the
 * first top point. Each piece reported through OnPartHover flies onto the collider it touched, is
 * re-parented under topParts in name order and counted. When the count reaches the number of
 * bottom points, Complete fades in the done image, raises the finish events, closes the popup and,
 * on close, messages the game view.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class JigsawSecondPopController : BasePopUp
{
    [Space] public Transform topPartsPoints;
    public Transform topParts;

    public Transform bottomPartsPoints;
    public Image part1;
    public Image part2;
    public Image part3;
    public Image part4;
    public Image part5;
    public Image maskLight;
    public Image[] maskLights;

    /// <summary>
    /// All top pieces, collected in Init; Sort orders them by name and reapplies that order to the
    /// ones parented under topParts.
    /// </summary>
    List<Transform> m_Childs = new List<Transform>();
    /// <summary>
    /// Pieces placed so far; completion fires when it equals bottomPartsPoints.childCount.
    /// </summary>
    private int m_Count = 0;

    public RectTransform handTip;
    public Text currentText;
    public Text totalText;
    public Image doneImage;
    public ParticleSystem doneParticle;
    public string crackSoundName = "UI/puzzle";
    public string placeSoundName = string.Empty;
    public event System.Action OnFinished;
	public bool finishShowDoneImage = true;
	public UnityEngine.Events.UnityEvent jigsawFinishedEvent = new UnityEngine.Events.UnityEvent();

    protected override void OnStart()
    {
        base.OnStart();
        // The bottom point count is both the displayed total and the completion target.
        totalText.text = bottomPartsPoints.childCount.ToString();
        foreach (Transform t in topParts)
        {
            // Dragging stays off until the opening animation in Init finishes.
            t.GetComponent<UGUIDrag>().enabled = false;
        }
    }
    protected override void OnShow()
    {
        base.OnShow();
        StartCoroutine(Init());
    }

    private System.Collections.IEnumerator Init()
    {
        yield return new WaitForSeconds(0.3f);

        AudioManager.Instance.PlaySoundEffect(crackSoundName);

        for (int i = 0; i < topParts.childCount; i++)
        {
            Transform child = topParts.GetChild(i);
            // Each top piece needs a bottom point of the same name, or bottomPoint is null and this
            // throws.
            Transform bottomPoint = bottomPartsPoints.Find(child.name);
            child.DOLocalMove(bottomPoint.localPosition, 2).SetEase(Ease.InOutQuart);
            child.DOScale(bottomPoint.localScale, 2);
            // FastBeyond360 rotates through the full angle difference instead of taking the
            // shortest path.
            child.DOLocalRotate(bottomPoint.localEulerAngles, 2, RotateMode.FastBeyond360);
            child.GetComponent<UGUIDrag>().enabled = false;
            m_Childs.Add(child);
        }

        // Matches the 2 second tweens, so drag is enabled only once the pieces have arrived.
        yield return new WaitForSeconds(2);

        for (int i = 0; i < topParts.childCount; i++)
        {
            Transform child = topParts.GetChild(i);
            child.GetComponent<UGUIDrag>().enabled = true;
        }

        yield return new WaitForSeconds(0.3f);
        if (handTip)
        {
            handTip.transform.position = bottomPartsPoints.GetChild(0).position;
            handTip.gameObject.SetActive(true);

            // Loops -1 means the hint repeats until it is killed or the object goes away.
            handTip.DOMove(topPartsPoints.GetChild(0).transform.position, 2).SetLoops(-1, LoopType.Restart);
        }
    }

    /// <summary>
    /// Tweens are chained by delays: a 0.5 s move onto the target, a 1.2x pop from 0.5 s, then from
    /// 1 s a 1.5 s shrink back to 1 and two extra full turns onto the target's angle. The piece is
    /// counted only when that rotation completes.
    /// </summary>
    public void OnPartHover(CollisionTriggerTool tool)
    {
        Transform part = tool.transform;

        Transform currentPos = tool.currentCollider.transform;
        part.DOMove(currentPos.position, 0.5f);
        part.DOScale(Vector3.one * 1.2f, 0.4f).SetDelay(0.5f);
        AudioManager.Instance.PlaySoundEffect("UI/Click");

        part.DOScale(Vector3.one, 1.5f).SetEase(Ease.InBack).SetDelay(1f);
        part.DOLocalRotate(currentPos.localEulerAngles + new Vector3(0, 0, 720f), 1.5f, RotateMode.FastBeyond360).SetEase(Ease.InOutQuart).SetDelay(1).OnComplete(() =>
        {
            part.SetParent(topParts);
            Sort();
            if (placeSoundName != string.Empty)
            {
                AudioManager.Instance.PlaySoundEffect(placeSoundName);
            }
            doneParticle.transform.position = part.transform.position;
            doneParticle.Play();
            AudioManager.Instance.PlaySoundEffect("UI/shiny");
            m_Count++;
            currentText.text = m_Count.ToString();
            if (m_Count == bottomPartsPoints.childCount)
            {
                BlockLayer.Show("BlockLayer2");
                StartCoroutine(Complete());
            }
        });
        
        HideLight();

        // The target collider, the drag component and the tool itself are destroyed, so neither
        // the piece nor the slot can be used again.
        Destroy(tool.currentCollider);
        Destroy(tool.drager);
        Destroy(tool);
    }

    void Sort()
    {
        // string.Compare orders text, not numbers: part1, part10 and part2 sort in that order.
        m_Childs.Sort((x, y) => { return string.Compare(x.name, y.name); });

        for (int i = 0; i < m_Childs.Count; i++)
        {
            if (m_Childs[i].parent == topParts)
            {
                m_Childs[i].SetSiblingIndex(i);
            }
        }
    }

    /// <summary>
    /// With finishShowDoneImage on, pieces fade out over 0.3 s while doneImage fades in over 1 s;
    /// jigsawFinishedEvent fires either way.
    /// </summary>
    System.Collections.IEnumerator Complete()
    {
        if (finishShowDoneImage)
        {
            foreach (Transform child in topParts.transform)
            {
                child.GetComponent<Image>().DOFade(0, 0.3f);
            }
            
            doneImage.DOFade(1, 1);
        }
		
		jigsawFinishedEvent.Invoke();
        
        yield return new WaitForSeconds(1f);

        doneParticle.transform.position = doneImage.transform.position;
        doneParticle.Play();
        AudioManager.Instance.PlaySoundEffect("UI/shiny");
        yield return new WaitForSeconds(1.5f);

        //Notify to Game Manager
        string jigsawName = name.Substring(0, name.IndexOf("Popup"));
        
        // jigsawName is this object's name up to "Popup", e.g. StarPopup(Clone) gives Star, so the
        // view controller receives OnStarDone; a name without "Popup" makes IndexOf return -1 and
        // Substring throw.
        BlockLayer.Remove(0f);

        // Deferred to onCloseEvent so OnFinished and the SendMessage run when the popup closes;
        // SendMessage by default requires a receiver.
        onCloseEvent.AddListener(() =>
        {
            if (OnFinished != null)
            {
                OnFinished();
            }
            GamePageManager.gamePageInstance.baseGameViewController.SendMessage("On" + jigsawName + "Done", this);
        });

        Close();
    }

    /// <summary>
    /// DOKill stops any pending fade, so show and hide can interrupt each other; HideLight waits
    /// 0.4 s before fading out.
    /// </summary>
    public void ShowLight()
    {
        if (maskLight != null)
        {
            maskLight.DOKill();
            maskLight.DOFade(1, 0.2f);
        }

        if (maskLights != null)
        {
            foreach (Image img in maskLights)
            {
                img.DOKill();
                img.DOFade(1, 0.2f);
            }
        }
    }
    public void HideLight()
    {
        if (maskLight != null)
        {
            maskLight.DOKill();
            maskLight.DOFade(0f, 0.2f).SetDelay(0.4f);
        }
        if (maskLights != null)
        {
            foreach (Image img in maskLights)
            {
                img.DOKill();
                img.DOFade(0f, 0.2f).SetDelay(0.4f);
            }
        }
    }
}

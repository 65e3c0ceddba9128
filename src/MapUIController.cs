/*
 * Sets up the map page buttons. Each level button forwards its click to the view controller.
 * ShowUI drops the home, sound and store buttons into place and syncs the sound toggle with the
 * saved audio setting.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class MapUIController : MonoBehaviour
{
	public void Init()
	{
		ToolIconButton[] chooseButtons = this.chooseBtnParent.GetComponentsInChildren<ToolIconButton>();
		for (int i = 0; i < chooseButtons.Length; i++)
		{
			// Copying into btn gives each closure its own button instead of sharing the loop
			// variable.
			ToolIconButton btn = chooseButtons[i];
			btn.onClickEvent.AddListener(delegate()
			{
				MapPageManager.Instance.viewController.OnSlimeClick(btn);
			});
		}
	}

	public IEnumerator ShowUI()
	{
		yield return new WaitForSeconds(0.1f);
		this.btnHome.DOAnchorPosY(-60f, 0.2f, false).SetEase(Ease.OutBack);
		AudioManager.Instance.PlaySoundEffect("UI/RopeSwing", 1f, 0f);
		(this.btnSound.transform as RectTransform).DOAnchorPosY(-60f, 0.2f, false).SetEase(Ease.OutBack).SetDelay(0.2f);
		AudioManager.Instance.PlaySoundEffect("UI/RopeSwing", 1f, 0.2f);
		this.btnStore.DOAnchorPosY(-60f, 0.2f, false).SetEase(Ease.OutBack);
		AudioManager.Instance.PlaySoundEffect("UI/RopeSwing", 1f, 0.4f);
		int audio = PlayerPrefs.GetInt("audio", 1);
		// The saved value is 1 for sound on, which is the default, and 0 for muted, so the toggle
		// is on when muted. The listener is added after isOn is set, so it does not fire for this
		// sync.
		this.btnSound.GetComponent<Toggle>().isOn = (audio == 0);
		this.btnSound.GetComponent<Toggle>().onValueChanged.AddListener(this.OnAudioChange);
	}

	private void OnAudioChange(bool isOn)
	{
		AudioManager.Instance.PlaySoundEffect("UI/button_common", 1f, 0f);
		this.btnSound.GetComponent<Toggle>().isOn = isOn;
		// Example: switching the toggle on stores 0 and sets the listener volume to 0, and
		// switching it off stores 1 and sets the volume to 1.
		PlayerPrefs.SetInt("audio", (!isOn) ? 1 : 0);
		AudioListener.volume = (!isOn) ? 1 : 0;
		PlayerPrefs.Save();
	}

	public Toggle btnSound;

	public RectTransform btnHome;

	public RectTransform btnMoregame;

	public RectTransform btnStore;

	private Sequence m_HandTipQue;

	public Transform chooseBtnParent;

	private Dictionary<string, Vector2> cachedChooseBtnPosition = new Dictionary<string, Vector2>();
}

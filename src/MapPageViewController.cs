/*
 * Runs the map page's scene side. It plays the intro armature animation with input blocked, and
 * reacts to a level button click with a particle, sounds and a delayed scene load. While enabled,
 * it unlocks every choose button when the unlock-content message arrives.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Bone2D;
using UnityEngine;

public class MapPageViewController : MonoBehaviour
{
	private void Awake()
	{
	}

	public void Init()
	{
	}

	public IEnumerator ShowAnim()
	{
		BlockLayer.Show("BlockLayer2");
		AudioManager.Instance.PlaySoundEffect("blue_c", 1f, 3f);
		// Input stays blocked until the choose animation ends. The coroutine itself only waits 0.1
		// seconds, so callers are not held until then.
		this.mainArmature.PlayAnimation("choose", delegate()
		{
			this.mainArmature.PlayAnimation("choosestandby", null, 0f);
			AudioManager.Instance.PlaySoundEffect("Vo/3", 1f, 0f);
			BlockLayer.Remove(0f);
		}, 0f);
		yield return new WaitForSeconds(0.1f);
	}

	private void SetBlur(int blur)
	{
		this.blurMat.SetInt("_TexSizeX", blur);
		this.blurMat.SetInt("_TexSizeY", blur);
	}

	private int GetBlur()
	{
		return this.blurMat.GetInt("_TexSizeX");
	}

	private void Update()
	{
	}

	private IEnumerator DelayCallBack(float delay, Action callback)
	{
		yield return new WaitForSeconds(delay);
		if (callback != null)
		{
			callback();
		}
	}

	public void OnSlimeClick(ToolIconButton btn)
	{
		AudioManager.Instance.PlaySoundEffect("UI/shiny", 1f, 0f);
		this.clickParticle.transform.position = btn.transform.position;
		this.clickParticle.Play();
		AudioManager.Instance.PlaySoundEffect("choose", 1f, 0f);
		// The button's position among its siblings picks the level. After 1.5 seconds, LoadNextLv
		// maps it to a scene while input stays blocked.
		this.m_NextLv = btn.transform.GetSiblingIndex();
		BlockLayer.Show("BlockLayer2");
		base.StartCoroutine(this.DelayCallBack(1.5f, delegate()
		{
			this.LoadNextLv();
		}));
	}

	private void LoadNextLv()
	{
		// Sibling 0 loads Level2 and sibling 1 loads Level3. Any other index falls back to Level1.
		string sceneName = "Level1";
		if (this.m_NextLv == 0)
		{
			sceneName = "Level2";
		}
		else if (this.m_NextLv == 1)
		{
			sceneName = "Level3";
		}
		Loading loading = Loading.Create(sceneName, 1f);
		loading.OnLoadStart += delegate(Loading obj)
		{
			// The ad is requested only when ads are not removed by purchase and the chosen index
			// is 1.
			if (!PluginManager.Instance.IsAdRemovedByIAP && this.m_NextLv == 1)
			{
				PluginManager.Instance.adsPlugin.ShowAd(2722);
			}
		};
		BlockLayer.Remove(0f);
	}

	private void OnEnable()
	{
		// Adding the listener here and removing it in OnDisable keeps it registered only while the
		// object is enabled.
		Messenger.AddListener("event_unlock_content", this.UnlockToolsAndDecoras);
		this.SetBlur(2048);
	}

	private void OnDisable()
	{
		Messenger.RemoveListener("event_unlock_content", this.UnlockToolsAndDecoras);
		this.SetBlur(2048);
	}

	private void UnlockToolsAndDecoras()
	{
		foreach (ToolIconButton toolIconButton in MapPageManager.Instance.uiController.chooseBtnParent.GetComponentsInChildren<ToolIconButton>())
		{
			toolIconButton.Unlock(true);
		}
	}

	public Transform container;

	public Armature mainArmature;

	public SpriteRenderer maskWhite;

	public Material blurMat;

	public ParticleSystem clickParticle;

	private int m_NextLv = 1;
}

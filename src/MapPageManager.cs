/*
 * Manages the map page. When loading is removed, it starts the view's intro animation and the UI
 * slide-in, and may show the rating popup.
 */
using UnityEngine;

public class MapPageManager : GamePageManager
{
	protected override void Awake()
	{
		MapPageManager.Instance = this;
	}

	protected override void Init()
	{
		this.viewController.Init();
		this.uiController.Init();
	}

	protected override void PreLoadComplete()
	{
		base.PreLoadComplete();
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
	}

	protected override void OnLoadingRemoved()
	{
		this.viewController.StartCoroutine(this.viewController.ShowAnim());
		this.uiController.StartCoroutine(this.uiController.ShowUI());
		int lvCompleteCount = UnlockManager.instance.GetLvCompleteCount();
		// The popup shows when the saved count is a positive multiple of 6, such as 6 or 12, and
		// the rate flag is not set. A count of 0 or 7 shows nothing.
		if (lvCompleteCount > 0 && lvCompleteCount % 6 == 0 && !UnlockManager.instance.GetRateused())
		{
			BasePopUp.Show<RateUsPopUp>("RateUsPopUp", null);
		}
	}

	public static MapPageManager Instance;

	[Space]
	public MapPageViewController viewController;

	public MapUIController uiController;
}

/*
 * Drives an NGUI menu and settings panel. InitData finds the child objects by name, stores them in
 * fields, and routes every button's click to the single ClickBtn handler, which chooses an action
 * by the clicked object's name. Panels slide on and off screen with TweenPosition between fixed
 * positions, usually x=50 (shown) and x=1000 (hidden), over 0.5 s. Button sprites reflect the
 * music, effect and difficulty values read from SetupUtil. InitData must run before any other
 * member, because every field it fills is null until then. While the ClickType flag is set, clicks
 * are ignored so two slide animations cannot overlap.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PanelSetting : MonoBehaviour
{
	/// <summary>
	/// Set by InitData rather than on creation, so GetInstance returns null until InitData has run
	/// at least once, and the most recent caller wins.
	/// </summary>
	protected static PanelSetting mInstance;

	public WorldMap map;

	/// <summary>
	/// Optional: the language button's click handler is hooked up only when a child named
	/// btnLanguage carrying a UISprite exists.
	/// </summary>
	private UISprite Language;

	private GameObject btnEffect;

	public GameObject btnReturn;

	public GameObject btnGear;

	public GameObject btnNet;

	private GameObject btnSound;

	private GameObject btnSave;

	private GameObject btnReset;

	private GameObject btnType1;

	private GameObject btnType2;

	private GameObject btnType3;

	private GameObject btnReturn0;

	private GameObject mLeftObj;

	private GameObject mLeft;

	private GameObject mLeft1;

	private UISprite mBg2;

	private GameObject mLeft2;

	private GameObject mRight;

	private GameObject mRight2;

	private GameObject mTop;

	private GameObject mSetting;

	private GameObject mBag;

	private GameObject btnMap;

	private GameObject btnSetting;

	private GameObject btnAment;

	private GameObject btnUp;

	private GameObject btnRank;

	private GameObject btnNewComer;

	private GameObject NewBG;

	private GameObject btnDairy;

	private GameObject QuiverNum;

	private GameObject MagazineNum;

	private GameObject btnClose;

	private GameObject Upgrade;

	private GameObject btnPay1;

	private GameObject btnPay2;

	private GameObject btnPay3;

	private GameObject btnPay4;

	/// <summary>
	/// Set while ChangeType or OpenUpGrade is running. ClickBtn ignores every click until the 0.5 s
	/// wait ends and the flag is cleared.
	/// </summary>
	private bool ClickType;

	public static PanelSetting GetInstance()
	{
		return mInstance;
	}

	/// <summary>
	/// Fills the fields by walking the child hierarchy, attaches the click handler, then puts the
	/// panel into its home layout. Every named child except btnLanguage must exist, otherwise the
	/// matching UIEventListener.Get call below throws on a null field.
	/// </summary>
	public void InitData()
	{
		mInstance = this;
		// Takes the first parent UICamera whose object is named "Camera 1". If there is none,
		// component stays null and the UIAnchor assignments below throw.
		UICamera[] cameras = base.gameObject.GetComponentsInParent<UICamera>();
		UICamera component = null;
		foreach (UICamera uiCamera in cameras)
		{
			if (uiCamera.gameObject.name == "Camera 1")
			{
				component = uiCamera;
				break;
			}
		}
		// Unity's default search includes this object itself and only active children. If a name
		// appears more than once, the last match in traversal order overwrites the field.
		Transform[] componentsInChildren = base.gameObject.GetComponentsInChildren<Transform>();
		foreach (Transform transform in componentsInChildren)
		{
			if (transform.name == "btnReturn")
			{
				btnReturn = transform.gameObject;
			}
			if (transform.name == "btnReturn0")
			{
				btnReturn0 = transform.gameObject;
			}
			if (transform.name == "btnSound")
			{
				btnSound = transform.gameObject;
			}
			if (transform.name == "btnSave")
			{
				btnSave = transform.gameObject;
			}
			if (transform.name == "btnReset")
			{
				btnReset = transform.gameObject;
			}
			if (transform.name == "btnType1")
			{
				btnType1 = transform.gameObject;
			}
			if (transform.name == "btnType2")
			{
				btnType2 = transform.gameObject;
			}
			if (transform.name == "btnType3")
			{
				btnType3 = transform.gameObject;
			}
			if (transform.name == "btnGear")
			{
				btnGear = transform.gameObject;
			}
			if (transform.name == "btnNet")
			{
				btnNet = transform.gameObject;
			}
			// The anchor is bound to the UI camera and stays in place. Its first child is stored
			// instead, so the tweens in OpenAnthorScene move the child relative to the anchored
			// edge.
			if (transform.name == "Left")
			{
				transform.gameObject.GetComponent<UIAnchor>().uiCamera = component.cachedCamera;
				mLeft = transform.GetChild(0).gameObject;
			}
			if (transform.name == "Right")
			{
				transform.gameObject.GetComponent<UIAnchor>().uiCamera = component.cachedCamera;
			}
			if (transform.name == "Left1")
			{
				transform.gameObject.GetComponent<UIAnchor>().uiCamera = component.cachedCamera;
				mLeft1 = transform.GetChild(0).gameObject;
			}
			if (transform.name == "Left2")
			{
				transform.gameObject.GetComponent<UIAnchor>().uiCamera = component.cachedCamera;
				mLeft2 = transform.GetChild(0).gameObject;
			}
			if (transform.name == "Right2")
			{
				transform.gameObject.GetComponent<UIAnchor>().uiCamera = component.cachedCamera;
				mRight2 = transform.GetChild(0).gameObject;
			}
			if (transform.name == "Setting")
			{
				mSetting = transform.gameObject;
			}
			if (transform.name == "Bag")
			{
				mBag = transform.gameObject;
			}
			if (transform.name == "Top")
			{
				mTop = transform.gameObject;
			}
			if (transform.name == "btnMap")
			{
				btnMap = transform.gameObject;
			}
			if (transform.name == "btnSetting")
			{
				btnSetting = transform.gameObject;
			}
			if (transform.name == "btnAment")
			{
				btnAment = transform.gameObject;
			}
			if (transform.name == "btnDairy")
			{
				btnDairy = transform.gameObject;
			}
			if (transform.name == "QuiverNum")
			{
				QuiverNum = transform.gameObject;
			}
			if (transform.name == "MagazineNum")
			{
				MagazineNum = transform.gameObject;
			}
			if (transform.name == "btnClose")
			{
				btnClose = transform.gameObject;
			}
			// The logo object. OpenAnthorScene slides it vertically, and the language check at the
			// end of InitData picks its sprite.
			if (transform.name == "IconSprite")
			{
				mLeftObj = transform.gameObject;
			}
			if (transform.name == "btnUp")
			{
				btnUp = transform.gameObject;
			}
			if (transform.name == "btnNewComer")
			{
				btnNewComer = transform.gameObject;
			}
			if (transform.name == "NewBG")
			{
				NewBG = transform.gameObject;
			}
			if (transform.name == "btnRank")
			{
				btnRank = transform.gameObject;
			}
			if (transform.name == "Upgrade")
			{
				Upgrade = transform.gameObject;
			}
			if (transform.name == "btnPay1")
			{
				btnPay1 = transform.gameObject;
			}
			if (transform.name == "btnPay2")
			{
				btnPay2 = transform.gameObject;
			}
			if (transform.name == "btnPay3")
			{
				btnPay3 = transform.gameObject;
			}
			if (transform.name == "btnPay4")
			{
				btnPay4 = transform.gameObject;
			}
			if (transform.name == "btnEffect")
			{
				btnEffect = transform.gameObject;
			}
			if (transform.name == "btnLanguage")
			{
				Language = transform.GetComponent<UISprite>();
			}
			if (transform.name == "Bg2")
			{
				mBg2 = transform.GetComponent<UISprite>();
			}
		}
		// Each button shares one handler that chooses its action by GameObject name, so renaming a
		// child in the scene breaks both the lookup above and the action in ClickBtn.
		UIEventListener.Get(btnReturn.gameObject).onClick = ClickBtn;
		UIEventListener.Get(btnSound.gameObject).onClick = ClickBtn;
		UIEventListener.Get(btnSave.gameObject).onClick = ClickBtn;
		UIEventListener.Get(btnReset.gameObject).onClick = ClickBtn;
		UIEventListener.Get(btnType1.gameObject).onClick = ClickBtn;
		UIEventListener.Get(btnType2.gameObject).onClick = ClickBtn;
		UIEventListener.Get(btnType3.gameObject).onClick = ClickBtn;
		UIEventListener.Get(btnMap.gameObject).onClick = ClickBtn;
		UIEventListener.Get(btnSetting.gameObject).onClick = ClickBtn;
		UIEventListener.Get(btnAment.gameObject).onClick = ClickBtn;
		UIEventListener.Get(btnGear.gameObject).onClick = ClickBtn;
		UIEventListener.Get(btnNet.gameObject).onClick = ClickBtn;
		UIEventListener.Get(btnDairy.gameObject).onClick = ClickBtn;
		UIEventListener.Get(btnClose.gameObject).onClick = ClickBtn;
		UIEventListener.Get(btnUp.gameObject).onClick = ClickBtn;
		UIEventListener.Get(btnNewComer.gameObject).onClick = ClickBtn;
		UIEventListener.Get(btnRank.gameObject).onClick = ClickBtn;
		UIEventListener.Get(btnReturn0.gameObject).onClick = ClickBtn;
		UIEventListener.Get(btnPay1.gameObject).onClick = ClickBtn;
		UIEventListener.Get(btnPay2.gameObject).onClick = ClickBtn;
		UIEventListener.Get(btnPay3.gameObject).onClick = ClickBtn;
		UIEventListener.Get(btnPay4.gameObject).onClick = ClickBtn;
		UIEventListener.Get(btnEffect.gameObject).onClick = ClickBtn;
		if (Language != null)
		{
			UIEventListener.Get(Language.gameObject).onClick = ClickBtn;
		}
		// Registered under the same string that the btnReset confirmation dialog receives, and
		// that string matches the ClearSave method's name.
		NotificationCenter.DefaultCenter().AddObserver(this, "ClearSave");
		// Home state: purchased pay buttons are hidden, counters are filled, the logo background
		// is hidden, and the side panels slide to their shown positions (type false).
		updataGrade();
		SetLogo(false);
		OpenAnthorScene(false, 0);
		NGUITools.SetActive(btnNewComer, false);
		NGUITools.SetActive(NewBG, false);
		// The newcomer button and its background stay hidden unless the current chapter is one of
		// the three listed ids.
		if (ServerManage.play.chapterId == 22040 || ServerManage.play.chapterId == 11130 || ServerManage.play.chapterId == 11140)
		{
			NGUITools.SetActive(NewBG, true);
			NGUITools.SetActive(btnNewComer, true);
		}
		// Only Chinese and English swap the logo sprite. MakePixelPerfect then resizes the widget
		// to the new sprite's native size; any other language leaves the sprite unchanged.
		if (HRLanguageManager.GetInstance().Language == HRLanguageManager.WINLANGUAGE.Chinese)
		{
			mLeftObj.GetComponent<UISprite>().spriteName = "mainlogo_CH";
			mLeftObj.GetComponent<UISprite>().MakePixelPerfect();
		}
		if (HRLanguageManager.GetInstance().Language == HRLanguageManager.WINLANGUAGE.English)
		{
			mLeftObj.GetComponent<UISprite>().spriteName = "mainlogo";
			mLeftObj.GetComponent<UISprite>().MakePixelPerfect();
		}
	}

	/// <summary>
	/// Hides each pay button whose ware flag equals 1 and refreshes the ammo labels. The mapping is
	/// crossed: wares2 hides btnPay3 and wares3 hides btnPay2, which matches the BuyInfo ids used
	/// in ClickBtn. Buttons are only ever hidden here, never shown again.
	/// </summary>
	private void updataGrade()
	{
		if (SetupUtil.GetInstance().getSetUpInfo().wares1 == 1)
		{
			btnPay1.SetActive(false);
		}
		if (SetupUtil.GetInstance().getSetUpInfo().wares2 == 1)
		{
			btnPay3.SetActive(false);
		}
		if (SetupUtil.GetInstance().getSetUpInfo().wares3 == 1)
		{
			btnPay2.SetActive(false);
		}
		if (SetupUtil.GetInstance().getSetUpInfo().wares4 == 1)
		{
			btnPay4.SetActive(false);
		}
		// Shown as "current/max". For example, 3 magazines out of a maximum of 10 gives "3/10".
		MagazineNum.GetComponent<UILabel>().text = ServerManage.play.magazine + "/" + SetupUtil.GetInstance().getMaxMagazine();
		QuiverNum.GetComponent<UILabel>().text = ServerManage.play.quiver + "/" + SetupUtil.GetInstance().getMaxQuiver();
	}

	/// <summary>
	/// true enables the Bg2 sprite and slides mLeft2 from x=-600 to x=20 at y=60. false reverses
	/// the slide and disables the sprite.
	/// </summary>
	public void SetLogo(bool state)
	{
		mBg2.enabled = state;
		SetTween(mLeft2, new Vector3(-600f, 60f, 0f), new Vector3(20f, 60f, 0f), state);
	}

	public void SetReturn(bool a)
	{
		btnReturn.SetActive(a);
		btnReturn0.SetActive(a);
	}

	/// <summary>
	/// Opening plays Theme1, opens the PanelSet scene under this transform, then runs InitData.
	/// InitData must come before the Show* calls because they read the fields it fills.
	/// </summary>
	public void OpenSetting(bool type)
	{
		if (type)
		{
			HRMusicManager.GetInstance().PlayBkMusic("Theme1");
			SceneManage.GetInstance().OpenScene("PanelSet", base.gameObject.transform);
			InitData();
			ShowCurDifficulty();
			ShowCurMusic();
			ShowCurEffect();
			MagazineNum.GetComponent<UILabel>().text = ServerManage.play.magazine + "/" + SetupUtil.GetInstance().getMaxMagazine();
			QuiverNum.GetComponent<UILabel>().text = ServerManage.play.quiver + "/" + SetupUtil.GetInstance().getMaxQuiver();
		}
		else
		{
			// Closing restores the current chapter's music before the scene is removed.
			HRMusicManager.GetInstance().PlayBkMusic(ServerManage.play.chapterId);
			SceneManage.GetInstance().CloseScene("PanelSet");
		}
	}

	/// <summary>
	/// A stored value of 0 shows the "_act" sprite and any other value shows the plain one. The
	/// btnSound handler flips the value between 0 and 1.
	/// </summary>
	private void ShowCurMusic()
	{
		int music = SetupUtil.GetInstance().getSetUpInfo().music;
		if (music == 0)
		{
			btnSound.GetComponent<UISprite>().spriteName = "sound_act";
		}
		else
		{
			btnSound.GetComponent<UISprite>().spriteName = "sound";
		}
		btnSound.GetComponent<UISprite>().MakePixelPerfect();
	}

	private void ShowCurEffect()
	{
		int efficiency = SetupUtil.GetInstance().getSetUpInfo().efficiency;
		if (efficiency == 0)
		{
			btnEffect.GetComponent<UISprite>().spriteName = "effects_act";
		}
		else
		{
			btnEffect.GetComponent<UISprite>().spriteName = "effects";
		}
		btnEffect.GetComponent<UISprite>().MakePixelPerfect();
	}

	/// <summary>
	/// Highlights exactly one of the three buttons for difficulty 0, 1 or 2. Any other value leaves
	/// the sprite names as they were, though all three are still resized.
	/// </summary>
	private void ShowCurDifficulty()
	{
		int difficulty = SetupUtil.GetInstance().getSetUpInfo().difficulty;
		if (difficulty == 0)
		{
			btnType1.GetComponent<UISprite>().spriteName = "easy_act";
			btnType2.GetComponent<UISprite>().spriteName = "hard";
			btnType3.GetComponent<UISprite>().spriteName = "hell";
		}
		else if (difficulty == 1)
		{
			btnType1.GetComponent<UISprite>().spriteName = "easy";
			btnType2.GetComponent<UISprite>().spriteName = "hard_act";
			btnType3.GetComponent<UISprite>().spriteName = "hell";
		}
		else if (difficulty == 2)
		{
			btnType1.GetComponent<UISprite>().spriteName = "easy";
			btnType2.GetComponent<UISprite>().spriteName = "hard";
			btnType3.GetComponent<UISprite>().spriteName = "hell_act";
		}
		btnType1.GetComponent<UISprite>().MakePixelPerfect();
		btnType2.GetComponent<UISprite>().MakePixelPerfect();
		btnType3.GetComponent<UISprite>().MakePixelPerfect();
	}

	/// <summary>
	/// With curType 0, mBag slides out to x=1000 while mSetting slides in to x=50. Any other value
	/// plays both slides the other way.
	/// </summary>
	private IEnumerator ChangeType(int curType)
	{
		ClickType = true;
		TweenPosition tp = mBag.GetComponent<TweenPosition>();
		tp.enabled = true;
		if (curType == 0)
		{
			tp.from = new Vector3(50f, 0f, 0f);
			tp.to = new Vector3(1000f, 0f, 0f);
		}
		else
		{
			tp.from = new Vector3(1000f, 0f, 0f);
			tp.to = new Vector3(50f, 0f, 0f);
		}
		tp.duration = 0.5f;
		tp.ResetToBeginning();
		tp.Play();
		TweenPosition tp1 = mSetting.GetComponent<TweenPosition>();
		tp1.enabled = true;
		if (curType == 0)
		{
			tp1.from = new Vector3(1000f, 0f, 0f);
			tp1.to = new Vector3(50f, 0f, 0f);
		}
		else
		{
			tp1.from = new Vector3(50f, 0f, 0f);
			tp1.to = new Vector3(1000f, 0f, 0f);
		}
		tp1.duration = 0.5f;
		tp1.ResetToBeginning();
		tp1.Play();
		// The wait equals the tween duration, so ClickType clears just as both slides finish.
		yield return new WaitForSeconds(0.5f);
		ClickType = false;
	}

	/// <summary>
	/// Adds a TweenPosition if the object has none. true plays from→to and false plays to→from; for
	/// example, SetLogo(false) plays (20,60,0) → (-600,60,0).
	/// </summary>
	public void SetTween(GameObject obj, Vector3 from, Vector3 to, bool curType)
	{
		TweenPosition tweenPosition = obj.GetComponent<TweenPosition>();
		if (tweenPosition == null)
		{
			tweenPosition = obj.AddComponent<TweenPosition>();
		}
		tweenPosition.enabled = true;
		if (curType)
		{
			tweenPosition.from = from;
			tweenPosition.to = to;
		}
		else
		{
			tweenPosition.from = to;
			tweenPosition.to = from;
		}
		tweenPosition.duration = 0.5f;
		tweenPosition.ResetToBeginning();
		tweenPosition.Play();
	}

	/// <summary>
	/// type true hides the home layout: mBag slides to x=1000, the logo drops from y=-180 to
	/// y=-600, and the edge groups move 200 units outward. false brings everything back. Only a
	/// negative state skips the logo slide; every call in this class passes 0 or 1.
	/// </summary>
	public void OpenAnthorScene(bool type, int state)
	{
		TweenPosition component = mBag.GetComponent<TweenPosition>();
		component.enabled = true;
		if (type)
		{
			component.from = new Vector3(50f, 0f, 0f);
			component.to = new Vector3(1000f, 0f, 0f);
		}
		else
		{
			component.from = new Vector3(1000f, 0f, 0f);
			component.to = new Vector3(50f, 0f, 0f);
		}
		component.duration = 0.5f;
		component.ResetToBeginning();
		component.Play();
		if (state >= 0)
		{
			TweenPosition component2 = mLeftObj.GetComponent<TweenPosition>();
			component2.enabled = true;
			if (type)
			{
				component2.from = new Vector3(0f, -180f, 0f);
				component2.to = new Vector3(0f, -600f, 0f);
			}
			else
			{
				component2.from = new Vector3(0f, -600f, 0f);
				component2.to = new Vector3(0f, -180f, 0f);
			}
			component2.duration = 0.5f;
			component2.ResetToBeginning();
			component2.Play();
		}
		// With type true, mLeft moves to (-200,0), mLeft1 and mRight2 move diagonally off their
		// lower corners, and mTop rises by 200. Each one returns to (0,0,0) when type is false.
		SetTween(mLeft, new Vector3(0f, 0f, 0f), new Vector3(-200f, 0f, 0f), type);
		SetTween(mLeft1, new Vector3(0f, 0f, 0f), new Vector3(-200f, -200f, 0f), type);
		SetTween(mRight2, new Vector3(0f, 0f, 0f), new Vector3(200f, -200f, 0f), type);
		SetTween(mTop, new Vector3(0f, 0f, 0f), new Vector3(0f, 200f, 0f), type);
	}

	/// <summary>
	/// Slides mSetting out to x=1000 when type is true and back to x=50 when false. Unlike
	/// ChangeType, this does not set ClickType.
	/// </summary>
	public void OpenSaveScene(bool type)
	{
		TweenPosition component = mSetting.GetComponent<TweenPosition>();
		component.enabled = true;
		if (type)
		{
			component.from = new Vector3(50f, 0f, 0f);
			component.to = new Vector3(1000f, 0f, 0f);
		}
		else
		{
			component.from = new Vector3(1000f, 0f, 0f);
			component.to = new Vector3(50f, 0f, 0f);
		}
		component.duration = 0.5f;
		component.ResetToBeginning();
		component.Play();
	}

	/// <summary>
	/// Works like ChangeType but swaps mBag with the Upgrade panel, and true brings Upgrade in to
	/// x=50.
	/// </summary>
	private IEnumerator OpenUpGrade(bool type)
	{
		ClickType = true;
		TweenPosition tp = mBag.GetComponent<TweenPosition>();
		tp.enabled = true;
		if (type)
		{
			tp.from = new Vector3(50f, 0f, 0f);
			tp.to = new Vector3(1000f, 0f, 0f);
		}
		else
		{
			tp.from = new Vector3(1000f, 0f, 0f);
			tp.to = new Vector3(50f, 0f, 0f);
		}
		tp.duration = 0.5f;
		tp.ResetToBeginning();
		tp.Play();
		TweenPosition tp1 = Upgrade.GetComponent<TweenPosition>();
		tp1.enabled = true;
		if (type)
		{
			tp1.from = new Vector3(1000f, 0f, 0f);
			tp1.to = new Vector3(50f, 0f, 0f);
		}
		else
		{
			tp1.from = new Vector3(50f, 0f, 0f);
			tp1.to = new Vector3(1000f, 0f, 0f);
		}
		tp1.duration = 0.5f;
		tp1.ResetToBeginning();
		tp1.Play();
		yield return new WaitForSeconds(0.5f);
		ClickType = false;
	}

	/// <summary>
	/// Reached through the confirmation dialog opened by btnReset. It wipes the save, reloads the
	/// start scene, then closes this panel.
	/// </summary>
	private void ClearSave()
	{
		SetupUtil.GetInstance().ClearSave();
		SceneManage.GetInstance().LoadStart();
		SceneManage.GetInstance().CloseScene("PanelSet");
	}

	/// <summary>
	/// Returns at once while a guarded slide is running. Otherwise it runs at most one branch
	/// chosen by the clicked object's name, then plays the click sound for any name, including ones
	/// no branch handles.
	/// </summary>
	private void ClickBtn(GameObject go)
	{
		if (ClickType)
		{
			return;
		}
		if (go.name == "btnClose")
		{
			OpenSetting(false);
		}
		else if (go.name == "btnNewComer")
		{
			OpenSetting(false);
		}
		else if (go.name == "btnSound")
		{
			// 1 - value toggles between 0 and 1, so 0 becomes 1 and 1 becomes 0.
			SetupUtil.GetInstance().changeMusic(1 - SetupUtil.GetInstance().getSetUpInfo().music);
			ShowCurMusic();
		}
		else if (go.name == "btnEffect")
		{
			SetupUtil.GetInstance().changeEffict(1 - SetupUtil.GetInstance().getSetUpInfo().efficiency);
			ShowCurEffect();
		}
		else if (go.name == "btnReset")
		{
			// Only asks for confirmation here; the save is actually wiped in ClearSave.
			SceneManage.GetInstance().m_UIPanelCombat.ShowInfo(HRLanguageManager.GetTextByKey("TEXT16"), "ClearSave");
		}
		else if (go.name == "btnType1")
		{
			// A difficulty change updates the highlight, then reloads the start scene and closes
			// the panel.
			SetupUtil.GetInstance().changeHard(0);
			ShowCurDifficulty();
			SceneManage.GetInstance().LoadStart();
			SceneManage.GetInstance().CloseScene("PanelSet");
		}
		else if (go.name == "btnType2")
		{
			SetupUtil.GetInstance().changeHard(1);
			ShowCurDifficulty();
			SceneManage.GetInstance().LoadStart();
			SceneManage.GetInstance().CloseScene("PanelSet");
		}
		else if (go.name == "btnType3")
		{
			SetupUtil.GetInstance().changeHard(2);
			ShowCurDifficulty();
			SceneManage.GetInstance().LoadStart();
			SceneManage.GetInstance().CloseScene("PanelSet");
		}
		else if (go.name == "btnMap")
		{
			int chapterId = ServerManage.play.chapterId;
			map.OpenWorldMap(chapterId);
		}
		else if (go.name == "btnSetting")
		{
			// Shows btnReturn, whose branch undoes this with ChangeType(1), and hides btnReturn0.
			StartCoroutine(ChangeType(0));
			OpenAnthorScene(true, 0);
			SetLogo(true);
			btnReturn.SetActive(true);
			btnReturn0.SetActive(false);
		}
		else if (go.name == "btnAment")
		{
			// Shows btnReturn0, whose branch runs OpenUpGrade(false): mBag slides back to x=50 and
			// Upgrade slides to x=1000.
			SceneManage.GetInstance().m_AchieveUI.OpenAchievement();
			OpenAnthorScene(true, 0);
			SetLogo(true);
			btnReturn.SetActive(false);
			btnReturn0.SetActive(true);
		}
		else if (go.name == "btnDairy")
		{
			// Hides the home layout without touching the logo background or either return button.
			SceneManage.GetInstance().m_TaskUI.OpenTask();
			OpenAnthorScene(true, 1);
		}
		else if (go.name == "btnReturn")
		{
			btnReturn.SetActive(false);
			btnReturn0.SetActive(false);
			StartCoroutine(ChangeType(1));
			OpenAnthorScene(false, 0);
			SetLogo(false);
		}
		else if (go.name == "btnReturn0")
		{
			btnReturn.SetActive(false);
			btnReturn0.SetActive(false);
			StartCoroutine(OpenUpGrade(false));
			OpenAnthorScene(false, 0);
			SetLogo(false);
		}
		else if (go.name == "btnRank")
		{
			SceneManage.GetInstance().OpenRank();
		}
		else if (go.name == "btnUp")
		{
			OpenAnthorScene(true, 1);
			SetLogo(true);
			btnReturn.SetActive(false);
			btnReturn0.SetActive(true);
			StartCoroutine(OpenUpGrade(true));
		}
		else if (go.name == "btnPay1")
		{
			// btnPay2 buys id 3 and btnPay3 buys id 2, matching the crossed mapping in
			// updataGrade, which then hides the purchased button.
			SceneManage.GetInstance().m_UIPanelCombat.ShowText(HRLanguageManager.GetTextByKey("SettingLabel1"), 0);
			SetupUtil.GetInstance().BuyInfo(1);
			updataGrade();
		}
		else if (go.name == "btnPay2")
		{
			SceneManage.GetInstance().m_UIPanelCombat.ShowText(HRLanguageManager.GetTextByKey("SettingLabel2"), 0);
			SetupUtil.GetInstance().BuyInfo(3);
			updataGrade();
		}
		else if (go.name == "btnPay3")
		{
			SceneManage.GetInstance().m_UIPanelCombat.ShowText(HRLanguageManager.GetTextByKey("SettingLabel3"), 0);
			SetupUtil.GetInstance().BuyInfo(2);
			updataGrade();
		}
		else if (go.name == "btnPay4")
		{
			SceneManage.GetInstance().m_UIPanelCombat.ShowText(HRLanguageManager.GetTextByKey("SettingLabel4"), 0);
			SetupUtil.GetInstance().BuyInfo(4);
			updataGrade();
		}
		else if (go.name == "btnSave")
		{
			// Slides mSetting out and hides btnReturn. This branch does not start a guarded
			// coroutine.
			SceneManage.GetInstance().m_Save.OpenSave();
			OpenSaveScene(true);
			btnReturn.SetActive(false);
		}
		else if (go.name == "btnGear")
		{
			SceneManage.GetInstance().OpenShop();
		}
		else if (go.name == "btnNet")
		{
			SceneManage.GetInstance().m_MapMenu.OpenMenu();
		}
		else if (go.name == "btnLanguage")
		{
			// A stored 0 switches to 1 (Chinese), and any other value switches to 0 (English).
			// Both branches reload the text and post ResetLanguage so observers can refresh.
			if (SetupUtil.GetInstance().getSetUpInfo().language == 0)
			{
				SetupUtil.GetInstance().changeLanguage(1);
				HRLanguageManager.GetInstance().Language = HRLanguageManager.WINLANGUAGE.Chinese;
				ServerManage.LoadLanguage0();
				NotificationCenter.DefaultCenter().PostNotification(null, "ResetLanguage");
			}
			else
			{
				SetupUtil.GetInstance().changeLanguage(0);
				HRLanguageManager.GetInstance().Language = HRLanguageManager.WINLANGUAGE.English;
				ServerManage.LoadLanguage0();
				NotificationCenter.DefaultCenter().PostNotification(null, "ResetLanguage");
			}
		}
		HRMusicManager.GetInstance().PlayVoice("Click");
	}
}

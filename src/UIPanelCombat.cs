/*
 * Drives the combat HUD as a Unity MonoBehaviour. Find subscribes to NotificationCenter names and
 * binds child widgets by name, and InitData, which needs the body and m_UIRole that Find reads
 * from obj, places the player and sets per-chapter panels. Each frame Update feeds touches, plus
 * keys from KeyDown, into RoleAction, which maps screen rectangles to a move stick, an attack
 * stick, a throw/pick button and two map buttons. RoleAction writes shared fields such as move,
 * attack, AttackPress, point and the press counters; FixedUpdate, FixRay and FixRay2 turn them
 * into movement, aim lines, boss targeting and firing through OnClicked. Coroutines and
 * InvokeRepeating run the loading bar, game-over screens, toasts, thunder flashes, the time limit
 * and the map-name display.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using PublicXml;
using UnityEngine;

public class UIPanelCombat : MonoBehaviour
{
	/// <summary>
	/// Seconds left on the chapter's limit. loadWaitingTime loads it from the assessment table and
	/// CountTimeLimit takes one off each second; at zero or below the timer label is blanked.
	/// </summary>
	public int LimitTime;

	/// <summary>
	/// Loading-bar segments cloned by CreatLoading. loadindSprite shows the first i of them in list
	/// order, so the order of this list is the order the bar fills.
	/// </summary>
	public List<UnityEngine.GameObject> listloadEffect = new List<UnityEngine.GameObject>();

	/// <summary>
	/// Charge count for the weapon with model ID 3000. While it is from 0 to 4, FixedUpdate adds
	/// one every time3000Each seconds up to 5 and copies it into propA.vlaue when that weapon is
	/// held.
	/// </summary>
	public int durable3000 = 5;

	/// <summary>
	/// Seconds per regained charge. With 5 seconds and a count of 2, the count reaches 3 after 5 s,
	/// 4 after 10 s and 5 after 15 s.
	/// </summary>
	private float time3000Each = 5f;

	private string text0 = string.Empty;

	/// <summary>
	/// Seconds left in the multi-kill window. Update lowers it by the frame time and, once it is
	/// zero or below, calls stopMultiKill on every frame.
	/// </summary>
	public float KillTime;

	public UnityEngine.GameObject obj;

	public UnityEngine.GameObject Control;

	public UnityEngine.GameObject Control1;

	public UnityEngine.GameObject ButtonLeft;

	public UnityEngine.GameObject Area;

	public UnityEngine.GameObject Boss;

	public UnityEngine.GameObject Loading;

	public UnityEngine.GameObject LoadSprite;

	public UnityEngine.GameObject LoadSprite1;

	public UnityEngine.GameObject MovePoint0;

	public UnityEngine.GameObject LoadingNext;

	public UIControl mControl1;

	public UIControl mControl;

	public float VectorStart;

	public float timeStart;

	public float timeNow;

	public UISprite sprite;

	public UnityEngine.Camera Camera0;

	public UnityEngine.BoxCollider mBoxTexture;

	public UnityEngine.GameObject mBackGround;

	public UILabel LabelGold;

	public UILabel LabelZuan;

	public UILabel LabelNewInfo;

	public UILabel LabelNum;

	public UILabel LabelTime;

	public UILabel LabelKill;

	public UISprite BackLabel;

	public UISprite Blood0;

	public UILabel Def1;

	public UILabel Def2;

	public UISprite WeaponWaiting;

	public UILabel LabelText1;

	public UILabel LabelMap;

	/// <summary>
	/// Control scheme that FixedUpdate and Update read. Values of 0 or below aim with the attack
	/// stick through FixRay, 1 aims along the move stick through FixRay2, and a negative value also
	/// skips touch handling in Update. KeyDown and the auto-fire branch of RoleAction read
	/// ServerManage.SetType directly, not this copy.
	/// </summary>
	protected int SetType;

	public UISprite WeaponShow;

	public UISprite Weapondurable;

	public int start;

	public UIRole m_UIRole;

	public UnityEngine.Rigidbody body;

	/// <summary>
	/// Aim point in screen pixels, built as the screen centre plus an offset. OnClicked and FixRay
	/// subtract the centre again to get the direction, so a value equal to the centre gives a zero
	/// direction.
	/// </summary>
	public Vector3 attackPos = new Vector3(0f, 0f, 0f);

	/// <summary>
	/// Prop currently offered for pickup, set by each UpDataWeapon notification. ThrowAndPick acts
	/// on it and nulls it after a pickup; when it is null, ThrowAndPick drops the held weapon.
	/// </summary>
	public prop Getp = new prop();

	public UnityEngine.GameObject btn1;

	public UnityEngine.GameObject Center;

	public UnityEngine.GameObject btn2;

	public UnityEngine.GameObject btn3;

	public UnityEngine.GameObject GameOver;

	public UnityEngine.GameObject Back4;

	public UnityEngine.GameObject Back6;

	public UISprite Back7;

	public UnityEngine.GameObject Back8;

	public UnityEngine.GameObject AttackTager;

	public UnityEngine.GameObject TagerPos;

	public UnityEngine.GameObject PrefabText;

	private List<string> TextList = new List<string>();

	private List<string> MusicList = new List<string>();

	private List<int> ColorList = new List<int>();

	public WorldMap world;

	public UnityEngine.GameObject BlackGroup;

	public UISprite Black;

	public UnityEngine.GameObject LOGO1;

	public UnityEngine.GameObject LOGO2;

	public UILabel LabelLoading;

	public int newcomerCounrt;

	/// <summary>
	/// Set when a game-over screen starts and cleared by the revive buttons. While it is true,
	/// Update resets all input and returns early.
	/// </summary>
	public bool death;

	private string mfunctionNameyes = string.Empty;

	private string mfunctionNameno = string.Empty;

	/// <summary>
	/// Guard that stops OnOpenGameOver and OnOpenGameOver2 from starting a second coroutine while
	/// one runs. The coroutines and the three buttons clear it.
	/// </summary>
	private bool gameoverplaying;

	public float loadnum;

	public int k;

	public UnityEngine.Vector3 point;

	private int count;

	/// <summary>
	/// Number of dots LoadingShow draws. It cycles 2, 3, 1, 2 and so on, because it is raised
	/// before being drawn.
	/// </summary>
	private int LOAD = 1;

	private float timeNowtest;

	private float timeStarttest;

	/// <summary>
	/// Baseline step length: the first non-zero distance the body moves in one FixedUpdate while
	/// moving. FixedUpdate treats a later step shorter than 95% of it as blocked.
	/// </summary>
	protected float movelength;

	/// <summary>
	/// Body position at the end of the previous moving FixedUpdate. InitData seeds it, and the
	/// difference to the current position gives the step direction and length.
	/// </summary>
	public UnityEngine.Vector3 position0;

	/// <summary>
	/// Pointer object made by ShowNewComerFiger. Only one is kept at a time, because each creation
	/// site first checks that it is null. InitData destroys it, and several chapter checks hide,
	/// show or destroy it.
	/// </summary>
	public UnityEngine.GameObject newcomer;

	public float time3000Now;

	public float time3000Start;

	/// <summary>
	/// Boss whose Light0 highlight is on. FixRay and FixRay2 turn that highlight off before
	/// lighting a newly hit boss, so at most one highlight set here is on.
	/// </summary>
	private UIBOSS boss;

	/// <summary>
	/// Seconds until the highlighted AttackTager loses its Light0 and is cleared. A boss hit sets
	/// it to 1, and FixRay or FixRay2 counts it down.
	/// </summary>
	private float timeClose;

	/// <summary>
	/// Release-triggered button state. RoleAction sets 1 while a touch is on the button, Update
	/// turns 1 into 2 on the first frame with no touches, and 2 runs ThrowAndPick once and goes
	/// back to 0.
	/// </summary>
	public int ThrowPress;

	/// <summary>
	/// Same press-then-release rule as ThrowPress, for the settings or exit button in the upper
	/// left.
	/// </summary>
	public int MapPress;

	/// <summary>
	/// Same rule for the world-map button. KeyDown's n key writes 2 straight away, which skips the
	/// press phase.
	/// </summary>
	public int MapPress2;

	/// <summary>
	/// True while the attack stick is held. A pending attack fires in Update only after this
	/// returns to false, that is, on release.
	/// </summary>
	public bool AttackPress;

	/// <summary>
	/// Set when a touch lands in the cancel rectangle. Update consumes it and drops the pending
	/// attack without firing.
	/// </summary>
	public bool AttackPressCancel;

	/// <summary>
	/// Pending-shot flag. WeaponWaitingTimeCount clears it every frame while a cooldown runs, and
	/// FrozeRay-style checks in FixRay and FixRay2 clear it when the role is frozen.
	/// </summary>
	protected bool attack;

	private bool OnlyAttack;

	private bool move;

	/// <summary>
	/// Cooldown seconds left. WeaponWaitingTimeCount clamps it to exactly 0 when it runs out, which
	/// the == 0f tests in FixRay, FixRay2 and KeyDown depend on.
	/// </summary>
	private float WeaponWaitingTime0;

	/// <summary>
	/// Full length of the current cooldown, used as the denominator of the WeaponWaiting fill.
	/// </summary>
	private float WeaponWaitingTime1;

	/// <summary>
	/// True only while the panel shows the held weapon because no prop is offered.
	/// UpDataWeaponWaitingTime ignores cooldowns while it is false.
	/// </summary>
	public bool IsWeapon;

	/// <summary>
	/// Index of the next queued toast in TextList, MusicList and ColorList.
	/// </summary>
	private int curIndex;

	/// <summary>
	/// Most recent toast or info panel. ShowText pushes its children two depth steps back before
	/// showing a new one.
	/// </summary>
	public GameObject lasttext;

	private bool infoshow;

	private GameObject info;

	/// <summary>
	/// Display counter for the map label. playMapNameAndTask raises it after each swap, and its
	/// parity decides whether the assessment text or the map name shows next.
	/// </summary>
	private int coutMapShowTask;

	/// <summary>
	/// Text drawn after the loading dots. LoadingShow also measures its width to place the label.
	/// </summary>
	private string textloading0;

	public float timeEach = 1f;

	/// <summary>
	/// Each notification name registered here matches a method of the same name on this class. The
	/// child search after it fills the widget fields that the rest of the class uses.
	/// </summary>
	public void Find()
	{
		NotificationCenter.DefaultCenter().AddObserver(this, "loadEffect");
		NotificationCenter.DefaultCenter().AddObserver(this, "UpDataWeapon");
		NotificationCenter.DefaultCenter().AddObserver(this, "UpDataMapName");
		NotificationCenter.DefaultCenter().AddObserver(this, "UpDataWeaponWaitingTime");
		NotificationCenter.DefaultCenter().AddObserver(this, "UpDataRoleBloodAndArmor");
		NotificationCenter.DefaultCenter().AddObserver(this, "loadGoldAndDemon");
		NotificationCenter.DefaultCenter().AddObserver(this, "PlayThunder");
		NotificationCenter.DefaultCenter().AddObserver(this, "ShowAssess");
		NotificationCenter.DefaultCenter().AddObserver(this, "ExitToMain");

		// Children are matched by exact name. A child that is missing or renamed leaves its field
		// as the inspector set it.
		Transform[] c = GetComponentsInChildren<Transform>();
		foreach (Transform transform in c)
		{
			if (transform.name == "Control")
			{
				Control = transform.gameObject;
				mControl = transform.GetComponent<UIControl>();
			}
			else if (transform.name == "Control1")
			{
				Control1 = transform.gameObject;
				mControl1 = transform.GetComponent<UIControl>();
			}
			else if (transform.name == "ButtonLeft")
			{
				ButtonLeft = transform.gameObject;
			}
			else if (transform.name == "Area")
			{
				Area = transform.gameObject;
			}
			else if (transform.name == "MovePoint0")
			{
				MovePoint0 = transform.gameObject;
			}
			else if (transform.name == "GameOver")
			{
				GameOver = transform.gameObject;
				// The game-over panel stays hidden until OnOpenGameOver looks it up again and its
				// coroutine shows it.
				NGUITools.SetActive(GameOver, false);
			}
			else if (transform.name == "BackGround")
			{
				mBackGround = transform.gameObject;
			}
			else if (transform.name == "Center")
			{
				Center = transform.gameObject;
			}
			else if (transform.name == "TagerPos")
			{
				TagerPos = transform.gameObject;
			}
			else if (transform.name == "Label0")
			{
				PrefabText = transform.gameObject;
				// Label0 is the hidden template that ShowText and ShowInfo clone for every toast
				// and dialog.
				NGUITools.SetActive(PrefabText, false);
			}
			else if (transform.name == "Loading")
			{
				Loading = transform.gameObject;
				NGUITools.SetActive(Loading, true);
			}
			else if (transform.name == "LoadSprite")
			{
				LoadSprite = transform.gameObject;
				NGUITools.SetActive(LoadSprite, false);
			}
			else if (transform.name == "BlackGroup")
			{
				BlackGroup = transform.gameObject;
			}
			else if (transform.name == "LoadSprite1")
			{
				LoadSprite1 = transform.gameObject;
			}
			else if (transform.name == "LoadingNext")
			{
				LoadingNext = transform.gameObject;
			}
			else if (transform.name == "Back4")
			{
				Back4 = transform.gameObject;
			}
			else if (transform.name == "Back6")
			{
				Back6 = transform.gameObject;
			}
			else if (transform.name == "Back7")
			{
				Back7 = transform.gameObject.GetComponent<UISprite>();
			}
			else if (transform.name == "Back8")
			{
				Back8 = transform.gameObject;
			}
			else if (transform.name == "LabelGold")
			{
				LabelGold = transform.GetComponent<UILabel>();
			}
			else if (transform.name == "LabelLoading")
			{
				LabelLoading = transform.GetComponent<UILabel>();
			}
			else if (transform.name == "WeaponWaiting")
			{
				WeaponWaiting = transform.GetComponent<UISprite>();
			}
			else if (transform.name == "Blood0")
			{
				Blood0 = transform.GetComponent<UISprite>();
			}
			else if (transform.name == "Def1")
			{
				Def1 = transform.GetComponent<UILabel>();
			}
			else if (transform.name == "Def2")
			{
				Def2 = transform.GetComponent<UILabel>();
			}
			else if (transform.name == "BackLabel")
			{
				BackLabel = transform.GetComponent<UISprite>();
			}
			else if (transform.name == "LabelMap")
			{
				LabelMap = transform.GetComponent<UILabel>();
			}
			else if (transform.name == "LabelTime")
			{
				LabelTime = transform.GetComponent<UILabel>();
			}
			else if (transform.name == "LabelNum")
			{
				LabelNum = transform.GetComponent<UILabel>();
			}
			else if (transform.name == "LabelText1")
			{
				LabelText1 = transform.GetComponent<UILabel>();
			}
			else if (transform.name == "LabelNewInfo")
			{
				LabelNewInfo = transform.GetComponent<UILabel>();
			}
			else if (transform.name == "Labelzuan")
			{
				LabelZuan = transform.GetComponent<UILabel>();
			}
			else if (transform.name == "WeaponShow")
			{
				WeaponShow = transform.GetComponent<UISprite>();
			}
			else if (transform.name == "Weapondurable")
			{
				Weapondurable = transform.GetComponent<UISprite>();
			}
			else if (transform.name == "LabelKill")
			{
				LabelKill = transform.GetComponent<UILabel>();
			}
			else if (transform.name == "LOGO1")
			{
				LOGO1 = transform.gameObject;
			}
			else if (transform.name == "LOGO2")
			{
				LOGO2 = transform.gameObject;
			}
		}
		// obj must already be assigned. The role component and rigidbody read from it here are
		// used by InitData, Update and the aiming methods.
		m_UIRole = obj.GetComponent<UIRole>();
		body = obj.GetComponent<Rigidbody>();
		Weapondurable.enabled = false;
		// CreatLoading clones the LoadSprite found above, so it has to run after the child search.
		CreatLoading();
		NGUITools.SetActive(LoadSprite1, false);
		NGUITools.SetActive(LoadingNext, false);
		if (Loading != null)
		{
			UIEventListener uIEventListener = UIEventListener.Get(Loading.gameObject);
			// A tap on Loading goes on to the chapter only once LoadingNext is active;
			// ClickLoading ignores it until then.
			uIEventListener.onClick = ClickLoading;
		}
		LabelNewInfo.text = string.Empty;
		// Hides the loading label and stops any running LoadingShow repeat.
		CloseLoading();
		newcomerCounrt = 0;
	}

	/// <summary>
	/// Sizes the Black overlay by ServerManage.difficulty: 0 gives 6000×3000, 1 gives 4000×2000 and
	/// 2 gives 3000×1500. Any other value keeps the current size. It then hides the background,
	/// shows BlackGroup and writes 0 to ServerManage.SetType.
	/// </summary>
	public void CloserBlack()
	{
		if (Black != null)
		{
			if (ServerManage.difficulty == 0)
			{
				Black.width = 6000;
				Black.height = 3000;
			}
			else if(ServerManage.difficulty == 1)
			{
				Black.width = 4000;
				Black.height = 2000;
			}
			else if(ServerManage.difficulty == 2)
			{
				Black.width = 3000;
				Black.height = 1500;
			}
		}

		NGUITools.SetActive(mBackGround, false);
		NGUITools.SetActive(BlackGroup, true);
		ServerManage.SetType = 0;
	}
	
	/// <summary>
	/// Zero position means no override, so the player is placed at the saved play position.
	/// </summary>
	public void InitData()
	{
		InitData(new UnityEngine.Vector3(0f, 0f, 0f));
	}
	
	/// <summary>
	/// A pos0 of Vector3.zero is read as "no override", so a spawn at exactly the origin cannot be
	/// asked for through this parameter.
	/// </summary>
	public void InitData(Vector3 pos0)
	{
		// Depth is pinned at -150 whether the saved position or pos0 is used.
		obj.transform.localPosition = new UnityEngine.Vector3(ServerManage.play.postion_X, ServerManage.play.postion_Y, -150f);
		obj.transform.localEulerAngles = new UnityEngine.Vector3(0f, 0f, 0f);
		if(pos0 != Vector3.zero)
			obj.transform.localPosition = new UnityEngine.Vector3(pos0.x, pos0.y, -150f);
		// Resetting the attack timers makes the weapon-frequency gap in RoleAction count from the
		// moment the chapter starts.
		timeStart = Time.time;
		timeNow = Time.time;
		timeNowtest = Time.time;
		sprite = obj.GetComponentInChildren<UISprite>();
		mBoxTexture = obj.transform.GetComponent<BoxCollider>();
		if (mBoxTexture != null)
		{
			UIEventListener uIEventListener = UIEventListener.Get(mBoxTexture.gameObject);
		}
		if (mBackGround != null)
		{
			UIEventListener uIEventListener2 = UIEventListener.Get(mBackGround.gameObject);
			// Press, drag and click on the background all end in OnClicked2, which feeds the mouse
			// position to RoleAction as a single touch.
			uIEventListener2.onPress = OnPressTexture;
			uIEventListener2.onDrag = OnDragGroup;
			uIEventListener2.onClick = OnClicked2;
		}
		// The same four chapter IDs that hide Back4 here also make Update ignore the map buttons.
		if (ServerManage.play.chapterId == 22040 || ServerManage.play.chapterId == 11110 || ServerManage.play.chapterId == 11130 || ServerManage.play.chapterId == 11140)
		{
			NGUITools.SetActive(Back4, false);
		}
		else
		{
			NGUITools.SetActive(Back4, true);
		}
		// Chapter 11130 hides Control1, the attack stick. RoleAction then skips its rectangle,
		// because that branch needs Control1.activeSelf.
		if (ServerManage.play.chapterId == 11130)
		{
			NGUITools.SetActive(Control1, false);
		}
		else
		{
			NGUITools.SetActive(Control1, true);
		}
		// Chapter 11140 hides Control, the move stick. FixedUpdate, FixRay and FixRay2 check
		// Control.activeSelf to choose which pointer and hint to show.
		if (ServerManage.play.chapterId == 11140)
		{
			NGUITools.SetActive(Control, false);
		}
		else
		{
			NGUITools.SetActive(Control, true);
		}
		// Seeds the step baseline so the first FixedUpdate step is measured from the spawn point.
		position0 = body.transform.localPosition;
		LabelGold.text = ServerManage.play.gold.ToString();
		LabelZuan.text = AssessUtil.GetInstance().GetAllStar().ToString();
		// After Find, the label starts empty. These three checks leave text only when it is TEXT26
		// in chapter 20320, and they hide the label when it is empty.
		if (LabelNewInfo != null && LabelNewInfo.text == string.Empty)
		{
			NGUITools.SetActive(LabelNewInfo.gameObject, false);
		}
		if (LabelNewInfo != null && LabelNewInfo.text != HRLanguageManager.GetTextByKey("TEXT26"))
		{
			LabelNewInfo.text = string.Empty;
		}
		if (LabelNewInfo != null && LabelNewInfo.text == HRLanguageManager.GetTextByKey("TEXT26") && ServerManage.play.chapterId != 20320)
		{
			LabelNewInfo.text = string.Empty;
		}
		time3000Now = Time.time;
		time3000Start = Time.time;
		// Charges are restored to the maximum of 5 on every InitData. They are pushed into propA
		// only when the held weapon is model 3000.
		durable3000 = 5;
		if (ServerManage.play.propA.modelID == 3000)
		{
			ServerManage.play.propA.vlaue = durable3000;
			m_UIRole.value = ServerManage.play.propA.vlaue;
			NotificationCenter.DefaultCenter().PostNotification(this, "UpDataWeapon");
		}
		KillTime = 0f;

		// CloserBlack writes 0 to ServerManage.SetType just before SetType is copied from it, so
		// SetType reads 0 after this.
		CloserBlack();
		SetType = ServerManage.SetType;
		// Removes a pointer left from the previous chapter before any chapter check can create a
		// new one.
		if(newcomer != null)
		{
			Destroy(newcomer.gameObject);
		}

		if (ServerManage.play.chapterId == 11140)
		{
			SceneManage.GetInstance().GetWeapon();
		}
		// Chapters 11130 and 11140 enlarge Black to 8000×4000, replacing the size CloserBlack
		// chose by difficulty; other chapters only enable it.
		if (ServerManage.play.chapterId == 11140 || ServerManage.play.chapterId == 11130)
		{
			Black.width = 8000;
			Black.height = 4000;
		}
		else
		{
			Black.enabled = true;
		}

		// Back6 sits at x 0 for chapter IDs 10000 to 100000 inclusive and at x -1000 otherwise; y
		// is kept. TaskNpc may still deactivate it later.
		if(ServerManage.play.chapterId <= 100000 && ServerManage.play.chapterId >= 10000)
		{
			Back6.transform.localPosition = new Vector3(0, Back6.transform.localPosition.y, 0);
		}
		else
		{
			Back6.transform.localPosition = new Vector3(-1000, Back6.transform.localPosition.y, 0);
		}
	}
	
	/// <summary>
	/// Revives and always restarts in chapter 20010, whatever chapter the player died in.
	/// </summary>
	public void OnClickedbtn1(UnityEngine.GameObject obj)
	{
		death = false;
		ShowText(HRLanguageManager.GetTextByKey("TEXT45"), 0);
		ServerManage.revive();
		HRMusicManager.GetInstance().PlayVoice("Relive");
		HRMusicManager.GetInstance().PlayBkMusic(ServerManage.play.chapterId);
		Destroy(GameOver);
		SceneManage.GetInstance().InitNew(20010);
		gameoverplaying = false;
	}
	
	/// <summary>
	/// Chapter IDs from 100 to 100000 revive through ServerManage.revive. Others revive locally at
	/// the saved X/Y. Both paths then reload the current chapter.
	/// </summary>
	public void OnClickedbtn2(UnityEngine.GameObject obj)
	{
		death = false;
		ShowText(HRLanguageManager.GetTextByKey("TEXT45"), 0);
		if(ServerManage.play.chapterId <= 100000 && ServerManage.play.chapterId >= 100)
		{
			ServerManage.revive();
		}
		else
		{
			ServerManage.reviveLocal(ServerManage.play.chapterId, new Vector2(ServerManage.play.postion_X, ServerManage.play.postion_Y));
		}
		HRMusicManager.GetInstance().PlayVoice("Relive");
		HRMusicManager.GetInstance().PlayBkMusic(ServerManage.play.chapterId);
		Destroy(GameOver);
		SceneManage.GetInstance().InitNew(ServerManage.play.chapterId);
		gameoverplaying = false;
	}

	/// <summary>
	/// Revive in place costs 500 gold. With 499 gold, only the TEXT8 toast shows and the game-over
	/// panel stays. A successful revive sets wudiTime to 1 and clears the GameOver flag.
	/// </summary>
	public void OnClickedbtn3(UnityEngine.GameObject obj)
	{
		if (ServerManage.play.gold >= 500)
		{
			ShowText(HRLanguageManager.GetTextByKey("TEXT45"), 0);
			death = false;
			ServerManage.reLife();
			m_UIRole.wudiTime = 1f;
			HRMusicManager.GetInstance().PlayBkMusic(ServerManage.play.chapterId);
			m_UIRole.UpdataRole();
			Destroy(GameOver);
			PropUtil.GetInstance().changeGold(-500);
			SceneManage.GetInstance().GameOver = false;
			gameoverplaying = false;
		}
		else
		{
			ShowText(HRLanguageManager.GetTextByKey("TEXT8"), 0);
		}
	}
	
	/// <summary>
	/// The panel is opened under this object, and the children are searched afterwards, so the
	/// GameOver panel and buttons that OpenScene adds are bound here. The panel starts hidden and
	/// the coroutine fades it in.
	/// </summary>
	public void OnOpenGameOver()
	{
		if (gameoverplaying)
		{
			return;
		}
		death = true;
		gameoverplaying = true;
		SceneManage.GetInstance().OpenScene("GameOver", base.gameObject.transform);
		SceneManage.GetInstance().GameOver = false;
		Transform[] c = GetComponentsInChildren<Transform>();
		foreach (Transform transform in c)
		{
			if (transform.name == "GameOver")
			{
				GameOver = transform.gameObject;
				NGUITools.SetActive(GameOver, false);
			}
			else if (transform.name == "btn1")
			{
				btn1 = transform.gameObject;
			}
			else if (transform.name == "btn2")
			{
				btn2 = transform.gameObject;
			}
			else if (transform.name == "btn3")
			{
				btn3 = transform.gameObject;
			}
		}
		if (btn1 != null)
		{
			UIEventListener uIEventListener = UIEventListener.Get(btn1);
			uIEventListener.onClick = OnClickedbtn1;
		}
		if (btn2 != null)
		{
			UIEventListener uIEventListener2 = UIEventListener.Get(btn2);
			uIEventListener2.onClick = OnClickedbtn2;
		}
		if (btn3 != null)
		{
			UIEventListener uIEventListener3 = UIEventListener.Get(btn3);
			uIEventListener3.onClick = OnClickedbtn3;
		}
		// In these three chapters, btn1 and btn3 are hidden and passed to the coroutine so its
		// fade-in keeps them hidden. Only btn2, revive in the current chapter, stays visible.
		if (ServerManage.play.chapterId == 22040 || ServerManage.play.chapterId == 11130 || ServerManage.play.chapterId == 11140)
		{
			StartCoroutine(OnOpenGameOverWait(btn1, btn3));
			NGUITools.SetActive(btn3, false);
			NGUITools.SetActive(btn1, false);
		}
		else
		{
			StartCoroutine(OnOpenGameOverWait(null, null));
		}
	}

	/// <summary>
	/// Stops the multi-kill window, waits 2 s, switches to the Theme1 music and shows the panel.
	/// Each child then fades in except those named like the excluded buttons. The guard flag clears
	/// after 2 s more, unless a button has cleared it already.
	/// </summary>
	private IEnumerator OnOpenGameOverWait(GameObject obj, GameObject obj1)
	{
		MonsterCenter.GetInstance().stopMultiKill();
		KillTime = 0f;
		yield return new WaitForSeconds(2f);
		HRMusicManager.GetInstance().PlayBkMusic("Theme1");
		NGUITools.SetActive(GameOver, true);
		for (int i = 0; i < GameOver.transform.childCount; i++)
		{
			// Children are matched to the excluded buttons by name, and a match is kept inactive
			// instead of faded in.
			if ((obj != null && obj.name == GameOver.transform.GetChild(i).name) || (obj1 != null && obj1.name == GameOver.transform.GetChild(i).name))
			{
				NGUITools.SetActive(obj, false);
			}
			else
			{
				OverEffect(GameOver.transform.GetChild(i).gameObject);
			}
		}
		yield return new WaitForSeconds(2f);
		gameoverplaying = false;
	}
	
	/// <summary>
	/// Alternative game-over path that opens m_PanelOver after 3 s. The flag is set after
	/// StartCoroutine, but the coroutine only reaches its first wait before returning, so the guard
	/// is in place before the panel opens.
	/// </summary>
	public void OnOpenGameOver2()
	{
		if (gameoverplaying)
		{
			return;
		}
		death = true;
		StartCoroutine(OnOpenGameOverWait2());
		gameoverplaying = true;
	}
	
	private IEnumerator OnOpenGameOverWait2()
	{
		KillTime = 0f;
		MonsterCenter.GetInstance().stopMultiKill();
		yield return new WaitForSeconds(3f);
		SceneManage.GetInstance().m_PanelOver.OpenOver(true);
		gameoverplaying = false;
	}
	
	/// <summary>
	/// Fades a UISprite from fully transparent to its current alpha. Objects without a UISprite are
	/// left unchanged.
	/// </summary>
	public void OverEffect(GameObject obj)
	{
		UISprite widget = obj.GetComponent<UISprite>();
		if (widget != null)
		{
			TweenColor localTween = obj.GetComponent<TweenColor>();
			if (localTween == null)
			{
				localTween = obj.AddComponent<TweenColor>();
			}
			localTween.from = new UnityEngine.Color(widget.color.r, widget.color.g, widget.color.b, 0f);
			localTween.to = new UnityEngine.Color(widget.color.r, widget.color.g, widget.color.b, widget.color.a);
			localTween.ResetToBeginning();
			localTween.enabled = true;
			localTween.Play(true);
		}
	}
	
	/// <summary>
	/// Builds 15 segments spaced 50 px to the right of LoadSprite. The sprite names cycle through
	/// six frames by i % 6 + 1; for example, i = 7 gives sprite "Loadin002" and object name
	/// "Loadin008". The template is made inactive again after each clone.
	/// </summary>
	private void CreatLoading()
	{
		if (listloadEffect.Count <= 15)
		{
			for (int i = 0; i < 15; i++)
			{
				UnityEngine.GameObject gameObject = UnityEngine.Object.Instantiate<UnityEngine.GameObject>(LoadSprite);
				NGUITools.SetActive(LoadSprite, true);
				gameObject.transform.parent = LoadSprite.transform.parent;
				UISprite component = gameObject.GetComponent<UISprite>();
				component.spriteName = "Loadin00" + (i % 6 + 1);
				gameObject.name = "Loadin00" + (i + 1);
				component.MakePixelPerfect();
				gameObject.transform.localPosition = LoadSprite.transform.localPosition + new UnityEngine.Vector3((float)(i * 50), 0f, 0f);
				gameObject.transform.localScale = Vector3.one;
				gameObject.transform.localEulerAngles = Vector3.zero;
				NGUITools.SetActive(LoadSprite, false);
				listloadEffect.Add(gameObject);
			}
		}
	}
	
	public void loadGoldAndDemon(Notification ev)
	{
		LabelGold.text = ServerManage.play.gold.ToString();
		LabelZuan.text = AssessUtil.GetInstance().GetAllStar().ToString();
	}
	
	/// <summary>
	/// ev.data is the number of segments to show. Setting the GameOver flag makes Update ignore
	/// input until loadWaitingTime clears it.
	/// </summary>
	public void loadEffect(Notification ev)
	{
		int i = (int)ev.data;
		StartCoroutine(loadindSprite(i));
		SceneManage.GetInstance().GameOver = true;
	}
	
	/// <summary>
	/// Shows the first i segments, 0.005 s apart; for example, i = 4 lights segments 0 to 3. Only a
	/// value of exactly 15 shows LoadingNext and hides the segments again, so any other value
	/// leaves the tap-to-continue step unreachable.
	/// </summary>
	private IEnumerator loadindSprite(int i)
	{
		NGUITools.SetActive(Loading, true);
		NGUITools.SetActive(LoadSprite, true);
		for (int j = 0; j < listloadEffect.Count; j++)
		{
			NGUITools.SetActive(LoadSprite1, true);
			NGUITools.SetActive(MovePoint0, true);
			if (j <= i - 1)
			{
				NGUITools.SetActive(listloadEffect[j], true);
				yield return new WaitForSeconds(0.005f);
			}
		}
		if (i == 15)
		{
			NGUITools.SetActive(LoadingNext, true);
			for (int j = 0; j < listloadEffect.Count; j++)
			{
				NGUITools.SetActive(listloadEffect[j], false);
			}
			NGUITools.SetActive(LoadSprite, false);
		}
	}
	
	/// <summary>
	/// Calls ClickLoading with no sender. It still does nothing unless LoadingNext is active.
	/// </summary>
	private void ClickTime()
	{
		ClickLoading(null);
	}
	
	/// <summary>
	/// Accepts the tap only after a full bar, when LoadingNext is active. It then plays the
	/// difficulty sound and starts the post-loading sequence.
	/// </summary>
	private void ClickLoading(UnityEngine.GameObject go)
	{
		if (!LoadingNext.activeSelf)
		{
			return;
		}
		HRMusicManager.GetInstance().PlayDiffecty();
		CancelInvoke("ClickTime");
		StartCoroutine(loadWaitingTime());
	}
	
	/// <summary>
	/// Back6 is shown only if some task has TypeID 1. Each such task whose NPC exists in NPC_XML
	/// sets Back7's sprite from the NPC's RoleID, so the last matching task decides the picture.
	/// </summary>
	public void TaskNpc()
	{
		List<PublicXml.Task> task = TaskUtil.GetInstance().getTask();
		NGUITools.SetActive(Back6, false);
		for (int i = 0; i < task.Count; i++)
		{
			if (task[i].TypeID == 1)
			{
				NGUITools.SetActive(Back6, true);
				int npcContactID = task[i].NpcContactID;
				if (XMLUtil.GetInstance().NPC_XML.ContainsKey(npcContactID))
				{
					Back7.spriteName = XMLUtil.GetInstance().NPC_XML[npcContactID].RoleID.ToString();
					Back7.PMakePixelPerfect();
				}
			}
		}
	}
	
	public void TaskNpcEffect(bool active)
	{
		NGUITools.SetActive(Back8, active);
	}
	
	/// <summary>
	/// Runs once the loading screen is dismissed. It starts the music, reopens any menu that
	/// ExitToMain or editing asked for, hides the loading widgets and starts the chapter timers.
	/// After 0.5 s it lets monsters be found and input resume.
	/// </summary>
	private IEnumerator loadWaitingTime()
	{
		// Chapter 11110 gets random background music; every other chapter plays its own track.
		if (ServerManage.play.chapterId != 11110)
		{
			HRMusicManager.GetInstance().PlayBkMusic(ServerManage.play.chapterId);
		}
		else
		{
			MonsterCenter.GetInstance().RandomBKM();
		}
		if (SceneManage.GetInstance().menu)
		{
			SceneManage.GetInstance().OpenSetting();
		}
		// net and menu are both set by ExitToMain, so returning through that path reopens the map
		// menu at its second button and clears net.
		if (SceneManage.GetInstance().net && SceneManage.GetInstance().menu)
		{
			SceneManage.GetInstance().net = false;
			SceneManage.GetInstance().m_MapMenu.OpenMenu();
			SceneManage.GetInstance().m_MapMenu.OnClickBtn2();
		}
		if(XMLUtil.GetInstance().IsEdit && SceneManage.GetInstance().menu)
		{
			XMLUtil.GetInstance().IsEdit = false;
			SceneManage.GetInstance().m_MapMenu.OpenMenu();
			SceneManage.GetInstance().m_MapMenu.OnClickBtn1();
		}
		TaskNpc();
		yield return new WaitForSeconds(0.1f);
		NGUITools.SetActive(Loading, false);
		NGUITools.SetActive(LoadSprite1, false);
		NGUITools.SetActive(LoadingNext, false);
		NGUITools.SetActive(MovePoint0, false);
		SceneManage.GetInstance().test = false;
		HRMusicManager.GetInstance().PlayVoice("Portal");
		TaskUtil.GetInstance().UITaskOpen();
		LabelTime.text = string.Empty;
		// Only chapters with an assessment entry get the time limit and the three repeating
		// invokes. CountTimeLimit and CountTimeLimit2 run every second and MapShowTask every 5 s,
		// all starting after 0.1 s. Other chapters show the map name once.
		if (XMLUtil.GetInstance().Assess_XML.ContainsKey(ServerManage.play.chapterId))
		{
			AssessUtil.GetInstance().reSetCache();
			LimitTime = XMLUtil.GetInstance().Assess_XML[ServerManage.play.chapterId].TIME_LIMIT;
			if (LimitTime > 0)
			{
				LabelTime.text = StringUtil.GetInstance().intToMin(LimitTime);
			}
			else
			{
				LabelTime.text = string.Empty;
			}
			InvokeRepeating("CountTimeLimit", 0.1f, 1f);
			InvokeRepeating("CountTimeLimit2", 0.1f, 1f);
			InvokeRepeating("MapShowTask", 0.1f, 5f);
		}
		else
		{
			MapShowTask();
		}
		// A positive star result from the result panel is sent once here. StarDic records the time
		// against the result ID, adding the entry or overwriting it.
		if (SceneManage.GetInstance().m_PanelStarResult.isopen && SceneManage.GetInstance().m_PanelStarResult.star > 0)
		{
			SelfMapCenter.GetInstance().SendMapScore(SceneManage.GetInstance().m_PanelStarResult.star, SceneManage.GetInstance().m_PanelStarResult.ResultID);
			if (!SceneManage.GetInstance().m_PanelStarResult.StarDic.ContainsKey(SceneManage.GetInstance().m_PanelStarResult.ResultID))
			{
				SceneManage.GetInstance().m_PanelStarResult.StarDic.Add(SceneManage.GetInstance().m_PanelStarResult.ResultID, Time.time);
			}
			else
			{
				SceneManage.GetInstance().m_PanelStarResult.StarDic[SceneManage.GetInstance().m_PanelStarResult.ResultID] = Time.time;
			}
		}
		SceneManage.GetInstance().m_PanelStar.Close();
		SceneManage.GetInstance().m_PanelStarResult.Close();
		SceneManage.GetInstance().Reward.CloseRewards();
		obj.transform.localEulerAngles = new Vector3(0f, 0f, 0f);
		yield return new WaitForSeconds(0.5f);
		SceneManage.GetInstance().m_MonsterManage.MonsterFind();
		// Coming back from a menu only clears the menu flag and leaves GameOver as the settings
		// screen set it. Otherwise GameOver is cleared, which resumes input handling in Update.
		if (SceneManage.GetInstance().menu)
		{
			SceneManage.GetInstance().menu = false;
		}
		else
		{
			SceneManage.GetInstance().GameOver = false;
		}
		SceneManage.GetInstance().LoadOver = true;
	}

	private void Update()
	{
		if(KillTime > 0)
		{
			KillTime -= Time.deltaTime;
		}
		else
		{
			MonsterCenter.GetInstance().stopMultiKill();
			KillTime = 0;
		}

		// Keys go through RoleAction before touches, so keyboard and touch input change the same
		// fields in the same frame.
		KeyDown();
		// The cooldown runs before input, so it clears attack first and this frame's input can
		// then set it again.
		WeaponWaitingTimeCount();
		count = Input.touchCount;
		if (SetType >= 0)
		{
			// During game over or death, every control is reset and the method returns. That also
			// skips the release handling and firing below for this frame.
			if (SceneManage.GetInstance().GameOver || death)
			{
				attack = false;
				move = false;
				AttackPress = false;
				mControl.ResetControl();
				mControl1.ResetControl();
				ServerManage.PressAttackTime = 0f;
				point = new Vector3(0f, 0f, 0f);
				if (body != null)
				{
					body.velocity = new Vector3(0f, 0f, 0f);
				}
				if (m_UIRole != null && m_UIRole.m_MoveCamera != null)
				{
					m_UIRole.m_MoveCamera.Back();
				}
				return;
			}
			// No touches counts as release. Every button in the pressed state 1 moves to 2 so its
			// action fires further down.
			if (count == 0)
			{
				ServerManage.PressAttackTime = 0f;
				move = false;
				AttackPress = false;
				mControl.ResetControl();
				mControl1.ResetControl();
				point = new Vector3(0f, 0f, 0f);
				if (body != null)
				{
					body.velocity = new Vector3(0f, 0f, 0f);
				}
				if (ThrowPress == 1)
				{
					ThrowPress = 2;
				}
				if (MapPress == 1)
				{
					MapPress = 2;
				}
				if (MapPress2 == 1)
				{
					MapPress2 = 2;
				}
				if (m_UIRole != null && m_UIRole.m_MoveCamera != null)
				{
					m_UIRole.m_MoveCamera.Back();
				}
			}
			else 
            {
				if (count == 1)
				{
					if (SceneManage.GetInstance().GameOver)
					{
						return;
					}
					float x0 = Input.GetTouch(0).position.x;
					float y0 = Input.GetTouch(0).position.y;
					RoleAction(x0, y0, count);
				}
				else if (count > 1)
				{
					if (SceneManage.GetInstance().GameOver)
					{
						return;
					}
					// Each touch is passed the total touch count, so RoleAction does not reset the
					// other stick while two fingers are down.
					for (int i = 0; i < count; i++)
					{
						float x0 = Input.GetTouch(i).position.x;
						float y0 = Input.GetTouch(i).position.y;
						RoleAction(x0, y0, count);
					}
				}
			}
		}
		if (ThrowPress == 2)
		{
			ThrowAndPick();
			ThrowPress = 0;
		}
		if(MapPress == 2)
		{
			MapPress = 0;
			// The four listed chapters ignore the button. Chapter IDs from 10000 to 100000 open
			// settings and set the GameOver flag, which blocks input; others ask TEXT80 with
			// ExitToMain as the yes action.
			if (ServerManage.play.chapterId != 22040 && ServerManage.play.chapterId != 11110 && ServerManage.play.chapterId != 11130 && ServerManage.play.chapterId != 11140)
			{
				if (ServerManage.play.chapterId <= 100000 && ServerManage.play.chapterId >= 10000)
				{
					SceneManage.GetInstance().GameOver = true;
					SceneManage.GetInstance().OpenSetting();
					HRMusicManager.GetInstance().PlayVoice("Click");
				}
				else
				{
					ShowInfo(HRLanguageManager.GetTextByKey("TEXT80"), "ExitToMain");
				}
			}
		}
		if(MapPress2 == 2)
		{
			MapPress2 = 0;
			if (ServerManage.play.chapterId != 22040 && ServerManage.play.chapterId != 11110 && ServerManage.play.chapterId != 11130 && ServerManage.play.chapterId != 11140)
			{
				if(ServerManage.play.chapterId <= 100000 && ServerManage.play.chapterId >= 10000)
				{
					int num = ServerManage.play.chapterId;
					SceneManage.GetInstance().world.OpenWorldMap(num);
					HRMusicManager.GetInstance().PlayVoice("Click");
				}
			}
		}
		// A pending attack fires when the stick is not held and the role is not frozen. If a
		// target is locked, the aim is first moved onto it and the aim pass runs again.
		// AttackPressCancel drops the shot instead of firing.
		if (attack && !AttackPress && m_UIRole != null && m_UIRole.m_BUFF.frozen == 0)
		{
			if (AttackTager != null)
			{
				Vector3 vector = new Vector3((float)Screen.width / 2f, (float)Screen.height / 2f, 0f);
				attackPos = vector + AttackTager.transform.localPosition - m_UIRole.transform.localPosition;
				if (SetType <= 0)
				{
					FixRay();
				}
				if (SetType == 1)
				{
					FixRay2();
				}
			}
			if (AttackPressCancel)
			{
				AttackPressCancel = false;
				attack = false;
				return;
			}
			OnClicked(attackPos);
			attack = false;
			m_UIRole.wudiTime = 0f;
		}
	}
	/// <summary>
	/// Yes action of the TEXT80 dialog. It reloads the chapter kept in play0 and sets menu and net,
	/// which loadWaitingTime uses to reopen settings and the map menu.
	/// </summary>
	void ExitToMain()
	{
		SceneManage.GetInstance().InitNew(ServerManage.play0.chapterId);
		SceneManage.GetInstance().menu = true;
		SceneManage.GetInstance().net = true;
	}
	
	/// <summary>
	/// While idle it clears the role's move vector and shows per-chapter hint text. While moving it
	/// passes point to the role, with a redirect when the body is blocked. It then runs the aim
	/// pass for the scheme and regains model-3000 charges.
	/// </summary>
	private void FixedUpdate()
	{
		float num = 0f;
		if (!move)
		{
			if (body != null && SetType >= 0)
			{
				m_UIRole.point = new Vector3(0f, 0f, 0f);
			}
			ShowNewComerText(HRLanguageManager.GetTextByKey("TEXT21"));
			ShowNewComerText11130(HRLanguageManager.GetTextByKey("LTEXTCOMER"));
			if (!Control.activeSelf)
			{
				ShowNewComerText11140(HRLanguageManager.GetTextByKey("LTEXTCOMER2"));
			}
			else
			{
				Show2NewComerText11140(HRLanguageManager.GetTextByKey("LTEXTCOMER3"));
			}
			if(newcomer == null && ServerManage.play.chapterId == 11130)
			{
				newcomer = SceneManage.GetInstance().ShowNewComerFiger(Control.transform, new Vector3(-50, 0, 0), new Vector3(100, 0, 0), UITweener.Style.Loop);
			}
		}
		// Movement needs a non-zero stick offset, a non-negative scheme and an active move stick.
		// Otherwise the role's point keeps whatever the idle branch or the previous step set.
		if (move && body != null && point.magnitude != 0f && SetType >= 0 && Control.activeSelf)
		{
			ShowNewComerText(HRLanguageManager.GetTextByKey("TEXT18"));
			ShowNewComerText11130(HRLanguageManager.GetTextByKey("LTEXTCOMER"));
			if (newcomer != null && ServerManage.play.chapterId == 11130)
			{
				NGUITools.SetActive(newcomer, false);
			}
			m_UIRole.wudiTime = 0f;
			m_UIRole.point = point;
			if (movelength == 0f)
			{
				movelength = (body.transform.localPosition - position0).magnitude;
			}
			num = (body.transform.localPosition - position0).magnitude;
			// A step counts as blocked when it is shorter than 95% of the baseline, is not zero,
			// and the role has a recorded collision. For example, with a baseline of 10, a step of
			// 9 is under 9.5 and triggers the check.
			if(num < movelength * 0.95f && num != 0 && m_UIRole.mcollision != null) 
			{
				Vector3 vector = m_UIRole.mcollision.transform.localPosition - m_UIRole.transform.localPosition;
				// When the stick's x agrees with the actual x movement and its y points toward the
				// collider, point becomes a unit x vector. -x is used only when y did not change.
				// The y case below works the same way with the axes swapped.
				if (point.normalized.x * (body.transform.localPosition - position0).x > 0f && point.normalized.y * vector.y > 0f)
                {
					if ((body.transform.localPosition - position0).x > 0f)
                    {
                        m_UIRole.point = new Vector3(1f, 0, 0);
                    }
                    else if ((body.transform.localPosition - position0).x < 0f)
                    {
                        if ((body.transform.localPosition - position0).y == 0f)
                        {
                            m_UIRole.point = new Vector3(-1f, 0, 0);
                        }
                    }
				}
				else if (point.normalized.y * (body.transform.localPosition - position0).y > 0f)
                {
					if (point.normalized.x * vector.x > 0f)
                    {
						if ((body.transform.localPosition - position0).y > 0f)
                        {
                            if ((body.transform.localPosition - position0).x == 0f)
                            {
                                m_UIRole.point = new Vector3(0, 1, 0);
                            }
                        }
                        else if ((body.transform.localPosition - position0).y < 0f)
                        {
                            if ((body.transform.localPosition - position0).x == 0f)
                            {
                                m_UIRole.point = new Vector3(0, -1f, 0);
                            }
                        }
					}
				}
			}
			// The baseline position moves every moving frame, so each step is measured against the
			// frame before.
			position0 = body.transform.localPosition;
		}
		if (SetType <= 0)
		{
			FixRay();
		}
		else if (SetType == 1)
		{
			FixRay2();
		}
		// Regaining happens only from 0 to 4. At 5, or below 0, the else branch keeps the timer
		// start at now, so after a charge is spent the first one comes back a full interval later.
		if (durable3000 < 5 && durable3000 >= 0)
		{
			time3000Now = Time.time;
			if (time3000Now - time3000Start >= time3000Each)
			{
				time3000Start = Time.time;
				durable3000++;
				if (ServerManage.play.propA.modelID == 3000)
				{
					ServerManage.play.propA.vlaue = durable3000;
					m_UIRole.value = ServerManage.play.propA.vlaue;
					NotificationCenter.DefaultCenter().PostNotification(this, "UpDataWeapon");
				}
			}
		}
		else
		{
			time3000Now = Time.time;
			time3000Start = Time.time;
		}
	}
	
	/// <summary>
	/// Aim pass for the stick scheme. It shows the aim line while the attack stick is held, rotates
	/// the role toward the stick and shortens the line to the nearest wall or boss. It arms attack
	/// when the cooldown is over and locks onto bosses within range.
	/// </summary>
	private void FixRay()
	{
		if (m_UIRole != null && m_UIRole.m_BUFF.frozen == 1)
		{
			attack = false;
			return;
		}
		// Counts down the boss lock. When it runs out, the target's highlight is turned off and
		// AttackTager is cleared, but only if the target has a UIBOSS.
		if (timeClose > 0f)
		{
			timeClose -= Time.deltaTime;
			if (timeClose <= 0f && AttackTager != null)
			{
				timeClose = 0f;
				UIBOSS component = AttackTager.transform.GetComponent<UIBOSS>();
				if (component != null)
				{
					component.Light0.enabled = false;
					AttackTager = null;
				}
			}
		}
		// The aim line and its end marker show only while the stick is held and the role can
		// attack.
		if (m_UIRole != null && m_UIRole.Find != null)
		{
			m_UIRole.Find.enabled = AttackPress;
			m_UIRole.Find0.enabled = AttackPress;
			if (!m_UIRole.CanAttack)
			{
				m_UIRole.Find.enabled = m_UIRole.CanAttack;
				m_UIRole.Find0.enabled = m_UIRole.CanAttack;
			}
			// Chapter 11140 without a move stick keeps a pointer on the attack stick while it is
			// not held. Once the move stick is active, the pointer is destroyed.
			if (!AttackPress)
			{
				if (newcomer == null && ServerManage.play.chapterId == 11140 && !Control.activeSelf)
				{
					newcomer = SceneManage.GetInstance().ShowNewComerFiger(Control1.transform, new Vector3(-50f, 0, 0f), new Vector3(100f, 0, 0f), UITweener.Style.Loop);
				}
				else if (ServerManage.play.chapterId == 11140 && !Control.activeSelf)
				{
					NGUITools.SetActive(newcomer, true);
				}
				else if (ServerManage.play.chapterId == 11140 && Control.activeSelf && newcomer != null)
				{
					Destroy(newcomer);
				}
			}
			if (AttackPress)
			{
				if (newcomer != null && ServerManage.play.chapterId == 11140)
				{
					NGUITools.SetActive(newcomer.gameObject, false);
				}
				ShowNewComerText(HRLanguageManager.GetTextByKey("TEXT18"));
				Vector3 vector = new Vector3((float)Screen.width / 2f, (float)Screen.height / 2f, 0f);
				Vector3 vector2 = attackPos - vector;
				Vector3 from = vector2;
				Vector3 to = new Vector3(1f, 0f, 0f);
				float rotateAngle = getRotateAngle(to.x, to.y, from.x, from.y);
				m_UIRole.direction.transform.localEulerAngles = new Vector3(0f, 0f, rotateAngle);
				// Range by weapon type. With distance 300 and domain 40, type 1 gives 340 and
				// other types 150 + 40 = 190. distance is truncated to int before halving, so 301
				// also gives 190.
				if (m_UIRole.m_Weapon.weaponType == 1)
				{
					m_UIRole.Find.width = (int)m_UIRole.m_Weapon.distance + (int)m_UIRole.m_Weapon.domain;
				}
				else
				{
					m_UIRole.Find.width = (int)m_UIRole.m_Weapon.distance / 2 + (int)m_UIRole.m_Weapon.domain;
				}
				m_UIRole.Find0.transform.localPosition = new Vector3((float)m_UIRole.Find.width, 0f, 0f);
                RaycastHit raycastHit = default(RaycastHit);
                // Every collider on the ray from the role toward the stick direction is tested.
                // Only names containing Wall or BOSS count, and the nearest of them is kept.
                RaycastHit[] hitInfos = Physics.RaycastAll(m_UIRole.transform.position, vector2.normalized);
                for (int j = 0; j < hitInfos.Length; j++)
                {
                    RaycastHit hitInfo = hitInfos[j];
                    if (hitInfo.transform.gameObject.name.Contains("Wall") || hitInfo.transform.gameObject.name.Contains("BOSS"))
                    {
                        if (raycastHit.transform == null)
                        {
                            raycastHit = hitInfo;
                        }
                        else if (hitInfo.transform != null && raycastHit.transform != null)
                        {
                            float distance = hitInfo.distance;
                            float distance2 = raycastHit.distance;
                            if (distance2 > distance)
                            {
                                raycastHit = hitInfo;
                            }
                        }
                    }
                }
                // A running cooldown cancels the pending shot before the hit is looked at.
                if (WeaponWaitingTime0 > 0f)
                {
                    attack = false;
                }
                if (raycastHit.transform != null && raycastHit.transform.gameObject != null)
                {
                    float num = 0f;
                    if (m_UIRole.m_Weapon.weaponType == 1)
                    {
                        num = (int)m_UIRole.m_Weapon.distance + (int)m_UIRole.m_Weapon.domain;
                    }
                    else
                    {
                        num = (int)m_UIRole.m_Weapon.distance / 2 + (int)m_UIRole.m_Weapon.domain;
                    }
					// The aim offset is turned into world units through Camera0, passed with the
					// hit distance to ServerManage.vlenth, and converted into the role's local
					// space. vector4.magnitude is then compared with the range.
					Vector3 vector3 = Camera0.ScreenToWorldPoint(attackPos) - Camera0.ScreenToWorldPoint(vector);
                    Vector3 v0 = ServerManage.vlenth(vector3, raycastHit.distance);
                    Vector3 vector4 = CountVectorFromObj(m_UIRole.gameObject, v0);
                    // A boss within range while a shot is pending gets the highlight, which is
                    // moved from any previous boss. It becomes AttackTager for 1 s.
                    if (raycastHit.transform.name.Contains("BOSS") && vector4.magnitude <= num && attack)
                    {
                        if (boss != null)
                        {
                            boss.Light0.enabled = false;
                        }
                        UIBOSS component2 = raycastHit.transform.GetComponent<UIBOSS>();
                        if (component2 != null)
                        {
                            boss = component2;
                            if (boss != null)
                            {
                                boss.Light0.enabled = true;
                            }
                            AttackTager = component2.gameObject;
                            timeClose = 1f;
                        }
                    }
                    // Here attack is set whenever a wall or boss was hit and the cooldown is over,
                    // so holding the stick against something arms a shot for release.
                    if (WeaponWaitingTime0 <= 0f)
                    {
                        attack = true;
                    }
                    else
                    {
                        attack = false;
                    }
                    // The aim line ends at the hit if it is within range, otherwise at full range.
                    if (vector4.magnitude <= num)
                    {
                        m_UIRole.Find.width = (int)vector4.magnitude;
						m_UIRole.Find0.transform.localPosition = new Vector3((float)m_UIRole.Find.width, 0f, 0f);
                    }
                    else
                    {
                        m_UIRole.Find.width = (int)num;
						m_UIRole.Find0.transform.localPosition = new Vector3((float)m_UIRole.Find.width, 0f, 0f);
                    }
                }
                // The model-3000 weapon fires at a live locked boss while the stick is still held,
                // as soon as the cooldown is exactly 0.
                if (ServerManage.play.propA.modelID == 3000 && AttackTager != null && AttackTager.GetComponent<UIBOSS>() != null && AttackTager.GetComponent<UIBOSS>().live && attack && WeaponWaitingTime0 == 0f)
                {
					attackPos = vector + AttackTager.transform.localPosition - m_UIRole.transform.localPosition;
                    OnClicked(attackPos);
                    attack = false;
                    m_UIRole.wudiTime = 0f;
                }
			}
		}
	}
	
	/// <summary>
	/// Aim pass for scheme 1, where the move stick also aims. It works like FixRay but is driven by
	/// move and point. When the cooldown is over it never arms attack itself; it only clears it, so
	/// shots come from RoleAction's frequency check.
	/// </summary>
	private void FixRay2()
	{
		if (m_UIRole != null && m_UIRole.m_BUFF.frozen == 1)
		{
			attack = false;
			return;
		}
		if (timeClose > 0f)
		{
			timeClose -= Time.deltaTime;
			if (timeClose <= 0f && AttackTager != null)
			{
				timeClose = 0f;
				UIBOSS component = AttackTager.transform.GetComponent<UIBOSS>();
				if (component != null)
				{
					component.Light0.enabled = false;
					AttackTager = null;
				}
			}
		}
		if (m_UIRole != null && m_UIRole.Find != null)
		{
			m_UIRole.Find.enabled = move;
			m_UIRole.Find0.enabled = move;
			if (!m_UIRole.CanAttack)
			{
				m_UIRole.Find.enabled = m_UIRole.CanAttack;
				m_UIRole.Find0.enabled = m_UIRole.CanAttack;
			}
			if (!move)
			{
                if (newcomer == null && ServerManage.play.chapterId == 11140 && !Control.activeSelf)
                {
                    newcomer = SceneManage.GetInstance().ShowNewComerFiger(Control1.transform, new Vector3(-50f, 0, 0f), new Vector3(100f, 0, 0f), UITweener.Style.Loop);
                }
                else if (ServerManage.play.chapterId == 11140 && !Control.activeSelf)
                {
                    NGUITools.SetActive(newcomer, true);
                }
                else if (ServerManage.play.chapterId == 11140 && Control.activeSelf && newcomer != null)
                {
                    Destroy(newcomer);
                }
			}
			if (move)
			{
				if (newcomer != null && ServerManage.play.chapterId == 11140)
                {
					NGUITools.SetActive(newcomer.gameObject, false);
                }
                ShowNewComerText(HRLanguageManager.GetTextByKey("TEXT18"));
                Vector3 vector = new Vector3((float)Screen.width / 2f, (float)Screen.height / 2f, 0f);
				Vector3 vector2 = point;
                Vector3 from = vector2;
                Vector3 to = new Vector3(1f, 0f, 0f);
                float rotateAngle = getRotateAngle(to.x, to.y, from.x, from.y);
                m_UIRole.direction.transform.localEulerAngles = new Vector3(0f, 0f, rotateAngle);
                if (m_UIRole.m_Weapon.weaponType == 1)
                {
                    m_UIRole.Find.width = (int)m_UIRole.m_Weapon.distance + (int)m_UIRole.m_Weapon.domain;
                }
                else
                {
                    m_UIRole.Find.width = (int)m_UIRole.m_Weapon.distance / 2 + (int)m_UIRole.m_Weapon.domain;
                }
				m_UIRole.Find0.transform.localPosition = new Vector3((float)m_UIRole.Find.width, 0f, 0f);
                RaycastHit raycastHit = default(RaycastHit);
                RaycastHit[] hitInfos = Physics.RaycastAll(m_UIRole.transform.position, vector2.normalized);
                for (int j = 0; j < hitInfos.Length; j++)
                {
                    RaycastHit hitInfo = hitInfos[j];
                    if (hitInfo.transform.gameObject.name.Contains("Wall") || hitInfo.transform.gameObject.name.Contains("BOSS"))
                    {
                        // A hit at index 0 is taken when it is a wall or boss. Later matches
                        // replace it only when one is already held and the new one is nearer.
                        if (j == 0)
                        {
                            raycastHit = hitInfo;
                        }
                        else if (hitInfo.transform != null && raycastHit.transform != null)
                        {
                            float distance = hitInfo.distance;
                            float distance2 = raycastHit.distance;
                            if (distance2 > distance)
                            {
                                raycastHit = hitInfo;
                            }
                        }
                    }
                }
                if (WeaponWaitingTime0 > 0f)
                {
                    attack = false;
                }
                if (raycastHit.transform != null && raycastHit.transform.gameObject != null)
                {
                    float num = 0f;
                    if (m_UIRole.m_Weapon.weaponType == 1)
                    {
                        num = (int)m_UIRole.m_Weapon.distance + (int)m_UIRole.m_Weapon.domain;
                    }
                    else
                    {
                        num = (int)m_UIRole.m_Weapon.distance / 2 + (int)m_UIRole.m_Weapon.domain;
                    }
					Vector3 vector3 = Camera0.ScreenToWorldPoint(attackPos) - Camera0.ScreenToWorldPoint(vector);
                    Vector3 v0 = ServerManage.vlenth(vector3, raycastHit.distance);
                    Vector3 vector4 = CountVectorFromObj(m_UIRole.gameObject, v0);
                    if (raycastHit.transform.name.Contains("BOSS") && vector4.magnitude <= num && attack)
                    {
                        if (boss != null)
                        {
                            boss.Light0.enabled = false;
                        }
                        UIBOSS component2 = raycastHit.transform.GetComponent<UIBOSS>();
                        if (component2 != null)
                        {
                            boss = component2;
                            if (boss != null)
                            {
                                boss.Light0.enabled = true;
                            }
                            AttackTager = component2.gameObject;
                            timeClose = 1f;
                        }
                    }
                    if (WeaponWaitingTime0 <= 0f)
                    {
                    }
                    else
                    {
                        attack = false;
                    }
                    if (vector4.magnitude <= num)
                    {
                        m_UIRole.Find.width = (int)vector4.magnitude;
                        m_UIRole.Find0.transform.localPosition = new Vector3((float)m_UIRole.Find.width, 0f, 0f);
                    }
                    else
                    {
                        m_UIRole.Find.width = (int)num;
                        m_UIRole.Find0.transform.localPosition = new Vector3((float)m_UIRole.Find.width, 0f, 0f);
                    }
                }
                if (ServerManage.play.propA.modelID == 3000 && AttackTager != null && AttackTager.GetComponent<UIBOSS>() != null && AttackTager.GetComponent<UIBOSS>().live && attack && WeaponWaitingTime0 == 0f)
                {
                    attackPos = vector + AttackTager.transform.localPosition - m_UIRole.transform.localPosition;
                    OnClicked(attackPos);
                    attack = false;
                    m_UIRole.wudiTime = 0f;
                }
			}
		}
	}
	
	/// <summary>
	/// Converts a world-space offset into obj1's local space by moving the object, reading its
	/// local position and putting it back. For example, under a parent scaled 0.5, a world offset
	/// of (1,0,0) gives (2,0,0). A null object gives zero.
	/// </summary>
	public Vector3 CountVectorFromObj(GameObject obj1, Vector3 pos)
	{
		if (obj1 != null)
		{
			Vector3 localPosition = obj1.transform.localPosition;
			obj1.transform.position = obj1.transform.position + pos;
			Vector3 localPosition2 = obj1.transform.localPosition;
			obj1.transform.localPosition = localPosition;
			return localPosition2 - localPosition;
		}
		return Vector3.zero;
	}
	
	private void OnCliked()
	{
	}
	
	/// <summary>
	/// Classifies one touch in screen pixels, with y measured from the bottom, against fixed
	/// rectangles in order: move stick, throw, map, world map and attack stick, with a cancel zone
	/// as the fallback. i is the number of touches; the value 1 lets one control reset the others.
	/// </summary>
	private void RoleAction(float x0, float y0, int i)
	{

		float num = 1f;
		float num2 = 0f;
		float num3 = 0f;
		// Rectangles scale with the screen height above 720. A 1080-high screen gives a factor of
		// 1.5, so the move zone becomes 600 px square. Smaller screens keep a factor of 1.
		if (Screen.height >= 720f)
		{
			num = (float)Screen.height / 720f;
		}
		float num4 = 400f * num;//左移动范围
		float num5 = 400f * num;

		// Throw button: the top-right 200×120 block, scaled. On a 1280×720 screen that is x 1080
		// to 1280 and y 600 to 720.
		float XLeft = (float)Screen.width - 200f * num;
		float YTop = (float)Screen.height - 120f * num;
		float XRight = (float)Screen.width;
		float YBot = (float)Screen.height;

		float num6x1 = (float)Screen.width - 400f * num;//右点范围
		float num7x1 = 0f;
		float num8x1 = (float)Screen.width;
		float num9x1 = 400f * num;
		float num10 = 0f;//地图X起始
		float num11 = (float)Screen.height - 178f * num;//地图Y起始
		float num12 = 100f * num;//地图X范围
		float num13 = (float)Screen.height - 50f * num;
		float num14 = 0f;
		float num15 = (float)Screen.height - 278f * num;
		float num16 = 100f * num;
		float num17 = (float)Screen.height - 178f * num;

		float num18 = (float)Screen.width / 2 - 200f * num;
		float num19 = (float)Screen.height / 2 - 200f * num;
		float num20 = (float)Screen.width / 2 + 200f * num;
		float num21 = (float)Screen.height / 2 + 200f * num;

		float num22 = (float)Screen.width - 400f * num;
		float num23 = 400f * num;
		float num24 = (float)Screen.width;
		float num25 = 600f * num;
		if (x0 >= num2 && x0 <= num4 && y0 >= num3 && y0 <= num5)
		{
			if (Control.activeSelf)
			{
				move = true;
				// The touch is divided by the scale factor so it is in the same units as the
				// stick's local position; point is the offset from the stick centre.
				Vector3 big_dot = new Vector3(x0 / num, y0 / num, 0f);
				point = big_dot - Control.transform.localPosition;
				point = new Vector3(point.x, point.y, 0f);
				mControl.ShowControl(big_dot);
				Vector3 vector = new Vector3((float)Screen.width / 2f, (float)Screen.height / 2f, 0f);
				// In scheme 1 the move stick also sets the aim point and faces the role along it.
				if (SetType == 1)
				{
					attackPos = vector + point;
					Vector3 vector2 = point;
					Vector3 from = vector2;
					Vector3 to = new Vector3(1f, 0f, 0f);
					float rotateAngle = getRotateAngle(to.x, to.y, from.x, from.y);
					m_UIRole.direction.transform.localEulerAngles = new Vector3(0f, 0f, rotateAngle);
					ServerManage.FixSprite(m_UIRole.Dir, m_UIRole.direction.transform.localEulerAngles.z);
				}
			}
			// A single touch on the move stick releases the attack stick.
			if(i == 1)
			{
				AttackPress = false;
				mControl1.ResetControl();
				ServerManage.PressAttackTime = 0;
				m_UIRole.m_MoveCamera.Back();
			}
		}
		else if (x0 >= XLeft && x0 <= XRight && y0 >= YTop && y0 <= YBot)
		{
			if (i == 1)
			{
				move = false;
				AttackPress = false;
				mControl.ResetControl();
				mControl1.ResetControl();
				ServerManage.PressAttackTime = 0f;
				point = new Vector3(0f, 0f, 0f);
				m_UIRole.m_MoveCamera.Back();
			}
			ThrowPress = 1;
		}
		else if(x0 >= num10 && x0 <= num12 && y0 >= num11 && y0 <= num13)
		{
			if (i == 1)
			{
				move = false;
				AttackPress = false;
				mControl.ResetControl();
				mControl1.ResetControl();
				ServerManage.PressAttackTime = 0f;
				point = new Vector3(0f, 0f, 0f);
				m_UIRole.m_MoveCamera.Back();
			}
			MapPress = 1;
		}
		else if(x0 >= num14 && x0 <= num16 && y0 >= num15 && y0 <= num17)
		{
			if (i == 1)
			{
				move = false;
				AttackPress = false;
				mControl.ResetControl();
				mControl1.ResetControl();
				ServerManage.PressAttackTime = 0f;
				point = new Vector3(0f, 0f, 0f);
				m_UIRole.m_MoveCamera.Back();
			}
			MapPress2 = 1;
		}
		else if(x0 >= num6x1 && x0 <= num8x1 && y0 >= num7x1 && y0 <= num9x1 && Control1.activeSelf)
		{
			// Control1's local position is treated as an offset from the bottom-right screen
			// corner, scaled to pixels. ball0 is the touch's offset from the stick centre.
			Vector3 vector3 = new Vector3((float)Screen.width + Control1.transform.localPosition.x * num, Control1.transform.localPosition.y * num, 0f);
			Vector3 ball0 = new Vector3(x0, y0, 0f) - vector3;
			if (SetType <= 0)
			{
				mControl1.ShowControl(ball0 + Control1.transform.localPosition);
				Vector3 vector = new Vector3((float)Screen.width / 2f, (float)Screen.height / 2f, 0f);
				attackPos = vector + ball0;
				Vector3 vector2 = ball0;
				Vector3 from = vector2;
				Vector3 to = new Vector3(1f, 0f, 0f);
				float num26 = getRotateAngle(to.x, to.y, from.x, from.y);
				m_UIRole.direction.transform.localEulerAngles = new Vector3(0f, 0f, num26);
				ServerManage.FixSprite(m_UIRole.Dir, m_UIRole.direction.transform.localEulerAngles.z);
			}
			else if (SetType == 1)
            {
				timeNow = Time.time;
				// Scheme 1 arms a shot only after a full weapon interval. For example, with
				// frequency 0.5, touches within 0.5 s of the last armed shot leave attack unset.
				if (timeNow - timeStart >= m_UIRole.m_Weapon.frequency && !attack)
				{
					timeStart = Time.time;
					attack = true;
				}
				m_UIRole.usingweapon = 1f;
			}
			AttackPress = true;
			AttackPressCancel = false;
			if (i == 1)
			{
				move = false;
				mControl.ResetControl();
				point = new Vector3(0f, 0f, 0f);
				m_UIRole.m_MoveCamera.Back();
			}
		}
		else
		{
			// Touches in the central square do nothing. The right-side band from 400 to 600 scaled
			// pixels cancels any pending shot.
			if (x0 >= num18 && x0 <= num20 && y0 >= num19 && y0 <= num21)
			{
			}
			else if (x0 >= num22 && x0 <= num24 && y0 >= num23 && y0 <= num25)
			{
				if (move)
				{
					attack = false;
				}
				if (i == 1)
				{
					attack = false;
				}
				attack = false;
				AttackPressCancel = true;
			}
			if (i == 1)
			{
				move = false;
				mControl.ResetControl();
				mControl1.ResetControl();
				ServerManage.PressAttackTime = 0f;
				point = new Vector3(0f, 0f, 0f);
			}
		}
		// Scheme -1 arms a shot on every touch once the weapon interval has passed, wherever the
		// touch lands, and posts the cooldown right away.
		if (ServerManage.SetType == -1)
		{
			timeNow = Time.time;
			if (timeNow - timeStart >= m_UIRole.m_Weapon.frequency && !attack)
			{
				timeStart = Time.time;
				attack = true;
				NotificationCenter.DefaultCenter().PostNotification(this, "UpDataWeaponWaitingTime", m_UIRole.m_Weapon.frequency);
				AttackPress = true;
			}
		}
	}
	
	private void RoleAction2(float x0, float y0, int i)
	{
	}
	
	/// <summary>
	/// Sprite cycling that adds two per call. Starting from k = 0 it shows "1", "3", "5", then "1"
	/// again.
	/// </summary>
	private void PlayRoleAction()
	{
		k = k % 6 + 1;
		sprite.spriteName = k.ToString();
		k++;
	}

	private void OnPressTexture(UnityEngine.GameObject go, bool state)
	{
		AttackPress = state;
		if (state)
		{
			OnClicked2(go);
		}
	}

	private void OnDragGroup(UnityEngine.GameObject go,Vector2 delta)
	{
		OnClicked2(go);
	}
	
	/// <summary>
	/// Faces the role along the aim offset, fires through PublicPerson.UseWeapon with the
	/// screen-space offset and posts the weapon's cooldown. The post changes the cooldown only when
	/// IsWeapon is true.
	/// </summary>
	private void OnClicked(Vector3 pos0)
	{
		if(m_UIRole.direction == null)
		{
			return;
		}
		Vector3 vector = new Vector3((float)Screen.width / 2f, (float)Screen.height / 2f, 0f);
		Vector3 vector2 = pos0 - vector;
		Vector3 from = vector2;
		Vector3 to = new Vector3(1f, 0f, 0f);
		float rotateAngle = getRotateAngle(to.x, to.y, from.x, from.y);
		m_UIRole.direction.transform.localEulerAngles = new Vector3(0f, 0f, rotateAngle);
		PublicPerson component = obj.GetComponent<PublicPerson>();
		if (component != null)
		{
			component.UseWeapon(vector2);
			m_UIRole.RoleYellOther();
		}
        NotificationCenter.DefaultCenter().PostNotification(this, "UpDataWeaponWaitingTime", m_UIRole.m_Weapon.frequency);
        ServerManage.FixSprite(m_UIRole.Dir, m_UIRole.direction.transform.localEulerAngles.z);
		
	}
	
	/// <summary>
	/// Mouse and background input are handled as a single touch, so they reset the other controls
	/// the way one finger would.
	/// </summary>
	private void OnClicked2(UnityEngine.GameObject go)
	{
		if (m_UIRole.direction == null)
		{
			return;
		} 
		Vector3 mousePosition = Input.mousePosition;
		RoleAction(mousePosition.x, mousePosition.y, 1);
	}
	
	public void Attack()
	{
	}
	
	/// <summary>
	/// Returns a vector of length v in the xy plane pointing from posend toward obj1; z keeps the
	/// raw difference. For example, obj1 at (3,4,0), posend at the origin and v = 10 give (6,8,0).
	/// Equal xy positions divide by zero and give NaN.
	/// </summary>
	public Vector3 CountlocalEulerAngles(GameObject obj1, Vector3 posend, float v)
	{
		Vector3 position = obj1.transform.position;
		Vector3 to = posend;
		Vector3 vector = position - to;
		float num = Mathf.Sqrt(vector.x * vector.x + vector.y * vector.y);
		Vector3 position2 = new Vector3(v * vector.x / num, v * vector.y / num, vector.z);
		return position2;
	}
	
	/// <summary>
	/// Gives the local position obj1 would have at world point pos, by moving it there and
	/// restoring it. A null object gives zero.
	/// </summary>
	public Vector3 CountVector3FromObj1ToObj2(GameObject obj1, Vector3 pos)
	{
		if (obj1 != null)
		{
			Vector3 localPosition = obj1.transform.localPosition;
			obj1.transform.position = pos;
			Vector3 localPosition2 = obj1.transform.localPosition;
			obj1.transform.localPosition = localPosition;
			return localPosition2;
		}
		return Vector3.zero;
	}
	
	public void LoadXml()
	{

	}
	
	/// <summary>
	/// Acts on the offered prop. Null drops the held weapon. IDs of 0 or more swap armor or weapon.
	/// Negative IDs open a bag, the shop or an NPC talk, by model ID.
	/// </summary>
	public void ThrowAndPick()
	{
		UIRole uIRole = obj.GetComponent<UIRole>();
		if (uIRole != null)
		{
			if (Getp != null)
			{
				if (Getp.ID >= 0)
				{
					if (XMLUtil.GetInstance().GetArmorByID(Getp.modelID) != null)
					{
						// Taking armor while holding a type-1 weapon also drops that weapon, so
						// armor and type-1 weapons are never held together.
						uIRole.ThrowArmor();
						uIRole.PickArmor(Getp);
						Weapon weaponByID = XMLUtil.GetInstance().GetWeaponByID(ServerManage.play.propA.modelID);
						if (weaponByID.weaponType == 1)
						{
							uIRole.ThrowWeapon();
							uIRole.PickWeapon(null);
						}
						SceneManage.GetInstance().ClearWeapon(Getp.ID);
						NotificationCenter.DefaultCenter().PostNotification(this, "UpDataRoleBloodAndArmor");
						HRMusicManager.GetInstance().PlayVoice("ArmorTake");
						Getp = null;
						NotificationCenter.DefaultCenter().PostNotification(this, "UpDataWeapon");
						NotificationCenter.DefaultCenter().PostNotification(this, "UpdataRole");
					}
					else
					{
						uIRole.ThrowWeapon();
						uIRole.PickWeapon(Getp);
						SceneManage.GetInstance().ClearWeapon(Getp.ID);
						Weapon weaponByID2 = XMLUtil.GetInstance().GetWeaponByID(Getp.modelID);
						// Taking a type-1 weapon also drops any worn armor whose ID is positive.
						if (weaponByID2.weaponType == 1 && ServerManage.play.propD.ID > 0)
						{
							uIRole.ThrowArmor();
							uIRole.PickArmor(null);
						}
						NotificationCenter.DefaultCenter().PostNotification(this, "UpdataRole");
						// The pickup sound is named from the weapon's picture plus "Take", passed
						// through ServerManage.UpString.
						HRMusicManager.GetInstance().PlayVoice(ServerManage.UpString(weaponByID2.picture + "Take"));
						Getp = null;
						NotificationCenter.DefaultCenter().PostNotification(this, "UpDataWeapon");
					}
				}
				else if (Getp.modelID == 157)
				{
					SceneManage.GetInstance().OpenBag(0);
				}
				else if (Getp.modelID == 158)
				{
					SceneManage.GetInstance().OpenBag(1);
				}
				else if (Getp.modelID == 159)
				{
				}
				else if (Getp.modelID == 160)
				{
					SceneManage.GetInstance().OpenShop();
				}
				else
				{
					// Any other negative-ID object is an NPC whose NPC id is in vlaue. The last
					// matching task wins. With no task it opens the NPC's own talk, by vlaue too.
					int taskID = 0;
					List<PublicXml.Task> task = TaskUtil.GetInstance().getTask();
					for (int i = 0; i < task.Count; i++)
					{

						Task task2 = task[i];
						if (task2.NpcContactID == Getp.vlaue)
						{
							taskID = task2.TaskID;
						}
					}
					if (taskID == 0)
					{
						SceneManage.GetInstance().m_TalkUI.OpenTalk(taskID, Getp.vlaue);
					}
					else
					{
						SceneManage.GetInstance().m_TalkUI.OpenTalk(taskID, Getp.vlaue, true);
					}
				}
			}
			else
			{
				uIRole.ThrowWeapon();
				uIRole.PickWeapon(Getp);
				HRMusicManager.GetInstance().PlayVoice("Discarding");
			}
		}
	}
	
	private void ClearWeapon(int ID)
	{
	}
	
	/// <summary>
	/// ev.data must be a float cooldown length. Both the remaining time and the full length start
	/// from it, which makes the fill 1.
	/// </summary>
	public void UpDataWeaponWaitingTime(Notification ev)
	{
		if (IsWeapon)
		{
			WeaponWaitingTime0 = (float)ev.data;
			WeaponWaitingTime1 = (float)ev.data;
		}
	}
	
	/// <summary>
	/// The fill is the remaining fraction; 0.8 s left of 1 s gives 0.8. Any pending shot is cleared
	/// each frame until the cooldown runs out.
	/// </summary>
	private void WeaponWaitingTimeCount()
	{
		if (WeaponWaitingTime0 > 0f)
		{
			WeaponWaitingTime0 -= Time.deltaTime;
			WeaponWaiting.fillAmount = WeaponWaitingTime0 / WeaponWaitingTime1;
			attack = false;
		}
		else
		{
			WeaponWaitingTime0 = 0f;
		}
	}
	
	/// <summary>
	/// ev.data is the prop to offer, or null when nothing is in reach. With null the panel shows
	/// the held weapon and IsWeapon becomes true; any offered prop makes it false.
	/// </summary>
	public void UpDataWeapon(Notification ev)
	{
		prop prop = (prop)ev.data;
		Getp = prop;
		if (prop != null)
		{
			if (prop.ID >= 0)
			{
				if (XMLUtil.GetInstance().GetArmorByID(prop.modelID) != null)
				{
					Armor armorByID = XMLUtil.GetInstance().GetArmorByID(prop.modelID);
					WeaponShow.enabled = true;
					WeaponShow.spriteName = armorByID.picture;
					WeaponShow.MakePixelPerfect();
					WeaponShow.transform.localEulerAngles = new Vector3(0f, 0f, 0f);
					IsWeapon = false;
					LabelNum.text = prop.vlaue + "/" + armorByID.FullDefence;
					// Wide icons are scaled to 70 px wide, keeping the aspect ratio; 140×60
					// becomes 70×30.
					if (WeaponShow.width >= 70)
					{
						WeaponShow.height = WeaponShow.height * 70 / WeaponShow.width;
						WeaponShow.width = 70;
					}
					// When both value and maximum are -1, the label shows --/-- instead.
					if (LabelNum.text == "-1/-1")
					{
						LabelNum.text = "--/--";
					}
					LabelText1.text = HRLanguageManager.GetTextByKey("TEXT2");
				}
				else
				{
					PublicXml.Weapon weaponByID = XMLUtil.GetInstance().GetWeaponByID(prop.modelID);
					if (weaponByID.picture != string.Empty)
					{
						WeaponShow.enabled = true;
						WeaponShow.spriteName = weaponByID.picture;
						WeaponShow.MakePixelPerfect();
						WeaponShow.transform.localEulerAngles = new Vector3(0f, 0f, 45f);
						IsWeapon = false;
						LabelNum.text = prop.vlaue + "/" + weaponByID.durable;
						if (LabelNum.text == "-1/-1")
						{
							LabelNum.text = "--/--";
						}
						// The label backing grows with the text, 180 px plus the printed width of
						// the count.
						BackLabel.width = 180 + (int)LabelNum.printedSize.x;
						LabelText1.text = HRLanguageManager.GetTextByKey("TEXT2");
						Weapondurable.enabled = false;
						// Weapon 3004 shows a Magazine badge at 33×77 when at least one magazine
						// is held. Weapon 3010 shows a Quiver badge when at least one quiver is
						// held.
						if (weaponByID.weaponid == 3004)
						{
							if (ServerManage.play.magazine >= 1)
							{
								Weapondurable.enabled = true;
								Weapondurable.spriteName = "Magazine";
								Weapondurable.MakePixelPerfect();
								Weapondurable.width = 33;
								Weapondurable.height = 77;
							}
						}
						else if (weaponByID.weaponid == 3010 && ServerManage.play.quiver >= 1)
						{
							Weapondurable.enabled = true;
							Weapondurable.spriteName = "Quiver";
							Weapondurable.MakePixelPerfect();
						}
						ShowNewComerText(HRLanguageManager.GetTextByKey("TEXT19"));
						if (newcomer == null && ServerManage.play.chapterId == 22040)
						{
							newcomer = SceneManage.GetInstance().ShowNewComerFiger(BackLabel.transform, new Vector3(-50f, -50f, 0f), new Vector3(-50f, 0, 0f), UITweener.Style.Loop);
						}
					}
					else
					{
						WeaponShow.enabled = false;
					}
				}
			}
			else
			{
				// Negative IDs are interactive objects. The icon sprite is named after the model
				// ID, and the label shows the NPC name when vlaue is a key in NPC_XML.
				WeaponShow.enabled = true;
				WeaponShow.spriteName = prop.modelID.ToString();
				WeaponShow.MakePixelPerfect();
				WeaponShow.transform.localEulerAngles = Vector3.zero;
				if (WeaponShow.width >= 70)
				{
					WeaponShow.height = WeaponShow.height * 70 / WeaponShow.width;
					WeaponShow.width = 70;
				}
				LabelNum.text = "--/--";
				BackLabel.width = 280;
				IsWeapon = false;
				if (XMLUtil.GetInstance().NPC_XML.ContainsKey(prop.vlaue))
				{
					LabelNum.text = XMLUtil.GetInstance().NPC_XML[prop.vlaue].Name;
					BackLabel.width = 180 + (int)LabelNum.printedSize.x;
				}
				if (prop.modelID == 157)
				{
					LabelText1.text = HRLanguageManager.GetTextByKey("TEXT1");
				}
				else if (prop.modelID == 158)
				{
					LabelText1.text = HRLanguageManager.GetTextByKey("TEXT3");
				}
				else if (prop.modelID == 159)
				{
					LabelText1.text = HRLanguageManager.GetTextByKey("TEXT4");
				}
				else if (prop.modelID == 160)
				{
					LabelText1.text = HRLanguageManager.GetTextByKey("TEXT3");
				}
				else
				{
					LabelText1.text = HRLanguageManager.GetTextByKey("TEXT5");
				}
				ShowNewComerText(HRLanguageManager.GetTextByKey("TEXT20"));
				// In chapter 22040 a pointer appears at the label only while no talk is open. An
				// open talk, meaning m_TalkUI has children, destroys it.
				if (newcomer == null && ServerManage.play.chapterId == 22040 && SceneManage.GetInstance().m_TalkUI.transform.childCount == 0)
				{
					newcomer = SceneManage.GetInstance().ShowNewComerFiger(BackLabel.transform, new Vector3(-50f, -50f, 0f), new Vector3(-50f, 0, 0f), UITweener.Style.Loop);
				}
				if (newcomer != null && SceneManage.GetInstance().m_TalkUI.transform.childCount > 0)
				{
					Destroy(newcomer.gameObject);
				}
			}
		}
		else
		{
			PublicXml.Weapon weaponByID2 = XMLUtil.GetInstance().GetWeaponByID(ServerManage.play.propA.modelID);
			if (weaponByID2.picture != string.Empty)
			{
				WeaponShow.enabled = true;
				WeaponShow.spriteName = weaponByID2.picture;
				WeaponShow.MakePixelPerfect();
				LabelNum.text = ServerManage.play.propA.vlaue + "/" + weaponByID2.durable;
				IsWeapon = true;
				LabelText1.text = string.Empty;
				WeaponShow.transform.localEulerAngles = new Vector3(0f, 0f, 45f);
				if (LabelNum.text == "-1/-1")
				{
					LabelNum.text = "--/--";
				}
				BackLabel.width = 180 + (int)LabelNum.printedSize.x;
				Weapondurable.enabled = false;
				if (weaponByID2.weaponid == 3004)
				{
					if (ServerManage.play.magazine >= 1)
					{
						Weapondurable.enabled = true;
						Weapondurable.spriteName = "Magazine";
						Weapondurable.MakePixelPerfect();
						Weapondurable.width = 33;
						Weapondurable.height = 77;
					}
				}
				else if (weaponByID2.weaponid == 3010 && ServerManage.play.quiver >= 1)
				{
					Weapondurable.enabled = true;
					Weapondurable.spriteName = "Quiver";
					Weapondurable.MakePixelPerfect();
				}
			}
			else
			{
				WeaponShow.enabled = false;
			}
			if (newcomer != null && ServerManage.play.chapterId == 22040)
			{
				Destroy(newcomer.gameObject);
			}
		}
	}
	
	public void UpDataMapName(Notification ev)
	{
		string text = (string)ev.data;
		if (LabelMap != null)
		{
			LabelMap.text = text;
		}
	}
	
	public void UpDataRoleBloodAndArmor(Notification ev)
	{
		Def1.text = " = " + ServerManage.play.propD.vlaue;
		Def2.text = " = " + ServerManage.play.role.NowBlood;
	}
	
	/// <summary>
	/// Signed angle in degrees from (x1,y1) to (x2,y2), from atan2 of the cross and dot products;
	/// 57.295776 converts radians to degrees. From (1,0) to (0,1) gives 90, to (0,-1) gives -90 and
	/// to (-1,0) gives 180.
	/// </summary>
	private float getRotateAngle(float x1, float y1, float x2, float y2)
	{
		float num = x1 * y2 - x2 * y1;
		float num2 = x1 * x2 + y1 * y2;
		return Mathf.Atan2(num, num2) * 57.295776f;
	}
	
	/// <summary>
	/// Keyboard paths read ServerManage.SetType directly. In scheme 2, W, A, S and D feed
	/// RoleAction a single touch 100 px from the attack-stick centre. In schemes -1 and 1, j fires
	/// when the cooldown is exactly 0, k is throw/pick, m is the map button and n the world map.
	/// </summary>
	private void KeyDown()
	{
		if (ServerManage.SetType == 2)
		{
			if (Input.GetKey("w"))
			{
				Vector3 big_dot = new Vector3(0f, 100f, 0f);
				// The synthetic touch treats Control1's local position as pixels from the
				// bottom-right corner, without the height scale that RoleAction applies.
				RoleAction((float)Screen.width + Control1.transform.localPosition.x + big_dot.x, Control1.transform.localPosition.y + big_dot.y, 1);
			}

			if (Input.GetKey("s"))
			{
				Vector3 big_dot = new Vector3(0f, -100f, 0f);
				RoleAction((float)Screen.width + Control1.transform.localPosition.x + big_dot.x, Control1.transform.localPosition.y + big_dot.y, 1);
			}

			if (Input.GetKey("a"))
			{
				Vector3 big_dot = new Vector3(-100f, 0f, 0f);
				RoleAction((float)Screen.width + Control1.transform.localPosition.x + big_dot.x, Control1.transform.localPosition.y + big_dot.y, 1);
			}
			if (Input.GetKey("d"))
			{
				Vector3 big_dot = new Vector3(100f, 0f, 0f);
				RoleAction((float)Screen.width + Control1.transform.localPosition.x + big_dot.x, Control1.transform.localPosition.y + big_dot.y, 1);
			}
		}
		if (ServerManage.SetType == -1 || ServerManage.SetType == 1)
		{
			if (Input.GetKey("j") && WeaponWaitingTime0 == 0f)
			{
				OnClicked(attackPos);
				NotificationCenter.DefaultCenter().PostNotification(this, "UpDataWeaponWaitingTime", m_UIRole.m_Weapon.frequency);
			}
			if (Input.GetKeyDown("k"))
			{
				ThrowAndPick();
			}
			if (Input.GetKeyDown("m"))
			{
				if (ServerManage.play.chapterId <= 100000 && ServerManage.play.chapterId >= 10000)
				{
					SceneManage.GetInstance().GameOver = true;
					SceneManage.GetInstance().OpenSetting();
					HRMusicManager.GetInstance().PlayVoice("Click");
				}
				else
				{
					ShowInfo(HRLanguageManager.GetTextByKey("TEXT80"), "ExitToMain");
				}
			}
			if(Input.GetKeyDown("n"))
			{
				// Writing 2 skips the press phase, so the world map opens in this frame's Update
				// under the same chapter rules as a tap.
				MapPress2 = 2;
			}
		}
	}
	
	/// <summary>
	/// Invoked every 2.5 s. It shows one queued toast with its sound and colour, and after the last
	/// one clears all three lists and stops repeating.
	/// </summary>
	private void ShowTextByList()
	{
		if (TextList.Count == 0)
		{
			return;
		}
		if (curIndex >= TextList.Count)
		{
			curIndex = 0;
			TextList.Clear();
			MusicList.Clear();
			ColorList.Clear();
			CancelInvoke("ShowTextByList");
			return;
		}
		string text = TextList[curIndex];
		string key = MusicList[curIndex];
		HRMusicManager.GetInstance().PlayVoice(key);
		ShowText(text, ColorList[curIndex]);
		curIndex++;
	}
	
	/// <summary>
	/// Queues a toast with a sound. The first entry into an empty queue starts the 2.5 s repeat.
	/// Text equal to one still waiting from curIndex on is dropped; text already shown can be
	/// queued again.
	/// </summary>
	public void ShowText(string text, string music, int color)
	{
		if (TextList.Count == 0)
		{
			InvokeRepeating("ShowTextByList", 0.1f, 2.5f);
		}
		bool flag = true;
		for(int i = curIndex; i < TextList.Count; i++)
		{
			if(text == TextList[i])
			{
				flag = false;
				break;
			}
		}
		if(!flag)
		{
			return;
		}
		TextList.Add(text);
		MusicList.Add(music);
		ColorList.Add(color);
	}
	
	/// <summary>
	/// Shows a toast at once. The previous toast is pushed two depth steps back, then the template
	/// is cloned. Colour codes 1, 2 and 3 tint the backing red, yellow or grey, and 0 keeps the
	/// template colour.
	/// </summary>
	public void ShowText(string text, int color)
	{
		if (lasttext != null)
        {
			for (int i = 0; i < lasttext.transform.childCount; i++)
            {
				EffectDepth(lasttext.transform.GetChild(i).gameObject);
            }
        }
		GameObject gameObject = Instantiate<GameObject>(PrefabText);
		gameObject.SetActive(true);
		gameObject.transform.parent = PrefabText.transform.parent;
		gameObject.transform.localScale = Vector3.one;
		gameObject.transform.transform.localPosition = new Vector3(100f, -50, 0);
		gameObject.transform.transform.localEulerAngles = new Vector3(0f, 0f, 0f);
		UISprite uISprite = null;
		UILabel uILabel = null;
		Transform[] componentsInChildren = gameObject.transform.GetComponentsInChildren<Transform>();
		foreach (Transform transform in componentsInChildren)
		{
			if (transform.name == "LabelTextInfo")
			{
				uILabel = transform.gameObject.GetComponent<UILabel>();
			}
			else if (transform.name == "BackLabelInfo")
			{
				uISprite = transform.gameObject.GetComponent<UISprite>();
				if(color == 0)
                {
                }
                else if(color == 1)
                {
					uISprite.color = new UnityEngine.Color(1f, 0f, 0f, 1f);
                }
				else if(color == 2)
                {
					uISprite.color = new UnityEngine.Color(1f, 0.9843137f, 0.043137256f, 1f);
                }
				else if(color == 3)
                {
					uISprite.color = new UnityEngine.Color(0.30980393f, 0.30980393f, 0.30980393f, 1f);
                }
			}
			else if (transform.name == "InfoGroup")
			{
				NGUITools.SetActive(transform.gameObject, false);
			}
		}
		uILabel.text = text;
		// The backing is 90 px wider than the text, and the slide ends at 130 minus that width. A
		// 200 px label gives a 290 px backing and an end x of -160.
		uISprite.width = uILabel.width + 90;
		float num2 = 130f - uISprite.width;
		TweenPosition tweenPosition = gameObject.AddComponent<TweenPosition>();
		tweenPosition.from = new Vector3(100f, -50, 0);
		tweenPosition.to = new Vector3(num2, -50f, 0);
		tweenPosition.ResetToBeginning();
		tweenPosition.duration = 0.3f;
		tweenPosition.enabled = true;
		tweenPosition.Play(true);
		for (int i = 0; i < gameObject.transform.childCount; i++)
		{
			Effectblack(gameObject.transform.GetChild(i).gameObject, true);
		}
		lasttext = gameObject;
		// After 2 s the toast slides back and fades out, and it is destroyed 1 s later.
		StartCoroutine(closeTips(gameObject));
	}
	
	private IEnumerator closeTips(GameObject go)
	{
		yield return new WaitForSeconds(2f);
		TweenPosition tween = go.GetComponent<TweenPosition>();
		tween.from = go.transform.localPosition;
		tween.to = new Vector3(100f, -50, 0);
		tween.ResetToBeginning();
		tween.duration = 0.3f;
		tween.enabled = true;
		tween.Play(true);
		Destroy(go, 1f);
		for (int i = 0; i < go.transform.childCount; i++)
		{
			Effectblack(go.transform.GetChild(i).gameObject, false);
		}
	}
	
	/// <summary>
	/// Fades a widget's alpha in or out over 0.3 s and drops its depth by one on every call, so a
	/// toast's children end two steps lower after showing and hiding.
	/// </summary>
	private void Effectblack(GameObject obj, bool active)
	{
		UIWidget widget = obj.GetComponent<UIWidget>();
		if (widget != null)
		{
			TweenColor tweenColor = obj.GetComponent<TweenColor>();
			if (tweenColor == null)
			{
				tweenColor = obj.AddComponent<TweenColor>();
			}
			if (active)
			{
				tweenColor.from = new UnityEngine.Color(widget.color.r, widget.color.g, widget.color.b, 0f);
				tweenColor.to = new UnityEngine.Color(widget.color.r, widget.color.g, widget.color.b, 1f);
			}
			else
			{
				tweenColor.from = new UnityEngine.Color(widget.color.r, widget.color.g, widget.color.b, 1f);
				tweenColor.to = new UnityEngine.Color(widget.color.r, widget.color.g, widget.color.b, 0f);
			}
			tweenColor.duration = 0.3f;
			tweenColor.ResetToBeginning();
			tweenColor.enabled = true;
			tweenColor.Play(true);
			widget.depth = widget.depth - 1;
		}
	}

	private void EffectDepth(GameObject obj)
    {
		UIWidget widget = obj.GetComponent<UIWidget>();
		if (widget != null)
        {
			widget.depth = widget.depth - 2;
        }

	}
	
	/// <summary>
	/// Yes/no dialog, one at a time. The button handlers post the stored notification names, so
	/// each action must be a name some observer registered, as ExitToMain is in Find.
	/// </summary>
	public void ShowInfo(string text, string functionNameyes, string functionNameno)
	{
		if (infoshow)
		{
			return;
		}
		infoshow = true;
		mfunctionNameyes = functionNameyes;
		mfunctionNameno = functionNameno;
		GameObject gameObject = Instantiate<GameObject>(PrefabText);
		gameObject.SetActive(true);
		gameObject.transform.parent = PrefabText.transform.parent;
		gameObject.transform.localScale = Vector3.one;
		gameObject.transform.transform.localPosition = new Vector3(100f, -50, 0);
		gameObject.transform.transform.localEulerAngles = new Vector3(0f, 0f, 0f);
		info = gameObject;
		UISprite uISprite = null;
		UILabel uILabel = null;
		Transform[] componentsInChildren = gameObject.transform.GetComponentsInChildren<Transform>();
		foreach (Transform transform in componentsInChildren)
		{
			if (transform.name == "LabelTextInfo")
			{
				uILabel = transform.gameObject.GetComponent<UILabel>();
			}
			else if (transform.name == "BackLabelInfo")
			{
				uISprite = transform.gameObject.GetComponent<UISprite>();
			}
			else if (transform.name == "BackLabelYES")
			{
				UIEventListener uIEventListener = UIEventListener.Get(transform.gameObject);
				uIEventListener.onClick = clikcyes;
			}
			else if (transform.name == "BackLabelNO")
			{
				UIEventListener uIEventListener = UIEventListener.Get(transform.gameObject);
				uIEventListener.onClick = clikcno;
			}
			else if (transform.name == "BackG")
			{
				transform.GetComponent<BoxCollider>().enabled = true;
			}
		}
		uILabel.text = text;
		// Spaces are added on both sides until the backing is wider than 400 px, which keeps short
		// questions at a minimum dialog width.
		while (uILabel.width + 90 <= 400)
		{
			uILabel.text = " " + uILabel.text + " ";
		}
		uISprite.width = uILabel.width + 90;
		float num2 = 130f - uISprite.width;
		if (num2 >= -260f)
		{
			num2 = -260f;
		}
		TweenPosition tweenPosition = gameObject.AddComponent<TweenPosition>();
		tweenPosition.from = new Vector3(100f, -50, 0);
		tweenPosition.to = new Vector3(num2, -50f, 0);
		tweenPosition.ResetToBeginning();
		tweenPosition.duration = 0.3f;
		tweenPosition.enabled = true;
		tweenPosition.Play(true);
		for (int i = 0; i < gameObject.transform.childCount; i++)
		{
			Effectblack(gameObject.transform.GetChild(i).gameObject, true);
		}
		lasttext = gameObject;
	}
	
	public void ShowInfo(string text, string functionName)
	{
		ShowInfo(text, functionName, string.Empty);
	}
	
	/// <summary>
	/// Closes first, then posts the yes name. The no handler posts before closing.
	/// </summary>
	private void clikcyes(UnityEngine.GameObject obj)
	{
		close();
		NotificationCenter.DefaultCenter().PostNotification(null, mfunctionNameyes);
	}
	
	private void clikcno(UnityEngine.GameObject obj)
	{
		NotificationCenter.DefaultCenter().PostNotification(null, mfunctionNameno);
		close();
	}
	
	/// <summary>
	/// Slides the dialog back, fades its children, destroys it after 0.3 s and allows the next
	/// dialog straight away.
	/// </summary>
	private void close()
	{
		HRMusicManager.GetInstance().PlayVoice("Click");
		TweenPosition tween = info.GetComponent<TweenPosition>();
		tween.from = info.transform.localPosition;
		tween.to = new Vector3(100f, -50, 0);
		tween.ResetToBeginning();
		tween.duration = 0.3f;
		tween.enabled = true;
		tween.Play(true);
		Destroy(info, 0.3f);
		for (int i = 0; i < info.transform.childCount; i++)
		{
			Effectblack(info.transform.GetChild(i).gameObject, false);
		}
		infoshow = false;
	}
	
	/// <summary>
	/// Hint text is shown only in chapter 22040. The variants below do the same for chapters 11130,
	/// 11140 and 20320.
	/// </summary>
	public void ShowNewComerText(string text)
	{
		if (ServerManage.play.chapterId == 22040 && LabelNewInfo != null)
		{
			NGUITools.SetActive(LabelNewInfo.gameObject, true);
			LabelNewInfo.enabled = true;
			LabelNewInfo.text = text;
		}
	}
	
	public void ShowNewComerText11130(string text)
	{
		if (ServerManage.play.chapterId == 11130 && LabelNewInfo != null)
		{
			NGUITools.SetActive(LabelNewInfo.gameObject, true);
			LabelNewInfo.enabled = true;
			LabelNewInfo.text = text;
		}
	}
	
	public void ShowNewComerText11140(string text)
	{
		if (ServerManage.play.chapterId == 11140 && LabelNewInfo != null)
		{
			NGUITools.SetActive(LabelNewInfo.gameObject, true);
			LabelNewInfo.enabled = true;
			LabelNewInfo.text = text;
		}
	}
	
	public void Show2NewComerText11140(string text)
	{
		if (ServerManage.play.chapterId == 11140 && LabelNewInfo != null)
		{
			NGUITools.SetActive(LabelNewInfo.gameObject, true);
			LabelNewInfo.enabled = true;
			LabelNewInfo.text = text;
		}
	}

	public void ShowNewComerText2(string text)
	{
		if (ServerManage.play.chapterId == 20320 && LabelNewInfo != null)
		{
			NGUITools.SetActive(LabelNewInfo.gameObject, true);
			LabelNewInfo.enabled = true;
			LabelNewInfo.text = text;
		}
	}
	
	/// <summary>
	/// Flashes only when the efficiency setting is 0 and the role is not red.
	/// </summary>
	private void PlayThunder()
	{
		if (SetupUtil.GetInstance().getSetUpInfo().efficiency == 0 && !m_UIRole.isred)
		{
			StartCoroutine(PlayThunder0());
		}
	}
	
	/// <summary>
	/// Flicker pattern over BlackGroup's children: out, in, out, in with a 0.2 s hold, out, then a
	/// slower 0.5 s fade back in.
	/// </summary>
	private IEnumerator PlayThunder0()
	{
		for (int i = 0; i < BlackGroup.transform.childCount; i++)
		{
			effectPlayThunder(BlackGroup.transform.GetChild(i).gameObject, false, 0.1f);
		}
		yield return new WaitForSeconds(0.1f);
		for (int i = 0; i < BlackGroup.transform.childCount; i++)
		{
			effectPlayThunder(BlackGroup.transform.GetChild(i).gameObject, true, 0.1f);
		}
		yield return new WaitForSeconds(0.1f);
		for (int i = 0; i < BlackGroup.transform.childCount; i++)
		{
			effectPlayThunder(BlackGroup.transform.GetChild(i).gameObject, false, 0.1f);
		}
		yield return new WaitForSeconds(0.1f);
		for (int i = 0; i < BlackGroup.transform.childCount; i++)
		{
			effectPlayThunder(BlackGroup.transform.GetChild(i).gameObject, true, 0.1f);
		}
		yield return new WaitForSeconds(0.2f);
		for (int i = 0; i < BlackGroup.transform.childCount; i++)
		{
			effectPlayThunder(BlackGroup.transform.GetChild(i).gameObject, false, 0.1f);
		}
		yield return new WaitForSeconds(0.1f);
		for (int i = 0; i < BlackGroup.transform.childCount; i++)
		{
			effectPlayThunder(BlackGroup.transform.GetChild(i).gameObject, true, 0.5f);
		}
	}
	
	/// <summary>
	/// The child named Black fades to full opacity; the others fade to 240/255.
	/// </summary>
	public void effectPlayThunder(GameObject obj, bool active, float time)
	{
		UIWidget widget = obj.GetComponent<UIWidget>();
		if (widget != null)
		{
			TweenColor tweenColor = obj.GetComponent<TweenColor>();
			if (tweenColor == null)
			{
				tweenColor = obj.AddComponent<TweenColor>();
			}
			if (active)
			{
				tweenColor.from = new UnityEngine.Color(widget.color.r, widget.color.g, widget.color.b, 0f);
				tweenColor.to = new UnityEngine.Color(widget.color.r, widget.color.g, widget.color.b, 1f);
				if (obj.transform.name != "Black")
				{
					tweenColor.to = new UnityEngine.Color(widget.color.r, widget.color.g, widget.color.b, 240f / 255f);
				}
			}
			else
			{
				tweenColor.from = new UnityEngine.Color(widget.color.r, widget.color.g, widget.color.b, 1f);
				if (obj.transform.name != "Black")
				{
					tweenColor.from = new UnityEngine.Color(widget.color.r, widget.color.g, widget.color.b, 240f / 255f);
				}
				tweenColor.to = new UnityEngine.Color(widget.color.r, widget.color.g, widget.color.b, 0f);
			}
			tweenColor.duration = time;
			tweenColor.ResetToBeginning();
			tweenColor.enabled = true;
			tweenColor.Play(true);
		}
	}
	
	/// <summary>
	/// Kills of 0 or 1 clear the label. Two to five use the key "TEXT3" plus the count, so 3 gives
	/// TEXT33. Above five, TEXT36 is used with yyy replaced, so 7 puts "7" in. The pop animation
	/// plays in every case.
	/// </summary>
	public void ShowKill(int kill)
	{
		if (kill <= 1)
		{
			LabelKill.text = string.Empty;
		}
		else if (kill <= 5)
		{
			LabelKill.text = HRLanguageManager.GetTextByKey("TEXT3" + kill);
		}
		else if (kill > 5)
		{
			LabelKill.text = HRLanguageManager.GetTextByKey("TEXT36").Replace("yyy", kill.ToString());
		}
		StartCoroutine(playKill());
	}
	
	/// <summary>
	/// LabelKill must already carry TweenColor and TweenScale. It doubles in 0.1 s, shrinks back
	/// after 0.5 s, and after 0.7 s more fades out over 4.3 s following a 0.6 s delay.
	/// </summary>
	private IEnumerator playKill()
	{
		TweenColor tween2 = LabelKill.GetComponent<TweenColor>();
		tween2.enabled = false;
		tween2.ResetToBeginning();
		TweenScale tween = LabelKill.GetComponent<TweenScale>();
		tween.from = new Vector3(1f, 1f, 1f);
		tween.to = new Vector3(2f, 2f, 2f);
		tween.duration = 0.1f;
		tween.ResetToBeginning();
		tween.enabled = true;
		tween.Play(true);
		yield return new WaitForSeconds(0.5f);
		tween.from = new Vector3(2f, 2f, 2f);
		tween.to = new Vector3(1f, 1f, 1f);
		tween.duration = 0.1f;
		tween.ResetToBeginning();
		tween.enabled = true;
		tween.Play(true);
		yield return new WaitForSeconds(0.7f);
		tween2.from = new UnityEngine.Color(1f, 1f, 1f, 1f);
		tween2.to = new UnityEngine.Color(1f, 1f, 1f, 0f);
		tween2.delay = 0.6f;
		tween2.duration = 4.3f;
		tween2.ResetToBeginning();
		tween2.enabled = true;
		tween2.Play(true);
	}
	
	/// <summary>
	/// Ticks only while GameOver is false and wudiTime is not positive. At 30 s or less the label
	/// turns red and Warning plays on even seconds, so going from 31 to 30 warns and 29 does not.
	/// When it finds 0 it blanks the label and cancels itself.
	/// </summary>
	public void CountTimeLimit()
	{
		if (SceneManage.GetInstance().GameOver)
		{
			return;
		}
		if(m_UIRole.wudiTime > 0f)
		{
			return;
		}
		if (LimitTime > 0)
		{
			LimitTime--;
			LabelTime.text = StringUtil.GetInstance().intToMin(LimitTime);
			LabelTime.color = new UnityEngine.Color(1f, 1f, 1f, 1f);
			if (LimitTime <= 30)
			{
				LabelTime.color = new UnityEngine.Color(1f, 0f, 0f, 1f);
				if (LimitTime % 2 == 0)
				{
					HRMusicManager.GetInstance().PlayVoice("Warning");
				}
			}
		}
		else
		{
			LabelTime.text = string.Empty;
			CancelInvoke("CountTimeLimit");
		}
	}
	
	/// <summary>
	/// Counts elapsed seconds into the cached assessment while GameOver is false, then asks
	/// ShowAssess to refresh the text.
	/// </summary>
	public void CountTimeLimit2()
	{
		if (!SceneManage.GetInstance().GameOver)
		{
			AssessUtil.GetInstance().getCache().TIME_LIMIT++;
			NotificationCenter.DefaultCenter().PostNotification(this, "ShowAssess");
		}
	}
	
	/// <summary>
	/// A chapter left without clearance saves an elapsed time of 0. The save happens before the
	/// three repeats are cancelled.
	/// </summary>
	public void CloseCancelInvoke()
	{
		if (AssessUtil.GetInstance().getCache().CLEARANCE == 0)
		{
			AssessUtil.GetInstance().getCache().TIME_LIMIT = 0;
		}
		AssessUtil.GetInstance().SaveAssess(AssessUtil.GetInstance().getCache());
		CancelInvoke("CountTimeLimit");
		CancelInvoke("MapShowTask");
		CancelInvoke("CountTimeLimit2");
	}
	
	/// <summary>
	/// Stops both timers and turns the label green. MapShowTask keeps cycling.
	/// </summary>
	public void CloseTime()
	{
		CancelInvoke("CountTimeLimit");
		LabelTime.color = UnityEngine.Color.green;
		CancelInvoke("CountTimeLimit2");
	}
	
	/// <summary>
	/// Chapters whose assessment has all three goals non-zero alternate: even counts fade in the
	/// assessment text at size 18, odd counts the map name at size 30. Language 0 uses c_Name and
	/// English uses e_Name. The Map_XML2 lookup below runs on every call, whichever branch ran.
	/// </summary>
	public void MapShowTask()
	{
		int chapterId = ServerManage.play.chapterId;
		if (XMLUtil.GetInstance().Assess_XML.ContainsKey(ServerManage.play.chapterId))
		{
			Assess assess = XMLUtil.GetInstance().Assess_XML[ServerManage.play.chapterId];
			if (assess.CLEARANCE != 0 && assess.COMBO_KILL != 0 && assess.TIME_LIMIT != 0)
			{
				if (coutMapShowTask % 2 == 0)
				{
					StartCoroutine(playMapNameAndTask(ShowAssess0(), 18));
				}
				else
				{
					Dictionary<int, WorldMapInfo> worldMap_XML = XMLUtil.GetInstance().WorldMap_XML;
					if (worldMap_XML.ContainsKey(chapterId))
					{
						if (HRLanguageManager.GetInstance().Language == 0)
						{
							StartCoroutine(playMapNameAndTask(worldMap_XML[chapterId].c_Name, 30));
						}
						else if (HRLanguageManager.GetInstance().Language == HRLanguageManager.WINLANGUAGE.English)
						{
							StartCoroutine(playMapNameAndTask(worldMap_XML[chapterId].e_Name, 30));
						}
					}
				}
			}
			else
			{
				Dictionary<int, WorldMapInfo> worldMap_XML2 = XMLUtil.GetInstance().WorldMap_XML;
				if (worldMap_XML2.ContainsKey(chapterId))
				{
					if (HRLanguageManager.GetInstance().Language == 0)
					{
						LabelMap.fontSize = 30;
						NotificationCenter.DefaultCenter().PostNotification(this, "UpDataMapName", worldMap_XML2[chapterId].c_Name);
					}
					else if (HRLanguageManager.GetInstance().Language == HRLanguageManager.WINLANGUAGE.English)
					{
						LabelMap.fontSize = 30;
						NotificationCenter.DefaultCenter().PostNotification(this, "UpDataMapName", worldMap_XML2[chapterId].e_Name);
					}
				}
			}
		}
		Dictionary<int, WorldMapInfo> map_XML = XMLUtil.GetInstance().Map_XML2;
		if (map_XML.ContainsKey(chapterId))
		{
			if (HRLanguageManager.GetInstance().Language == 0)
			{
				LabelMap.fontSize = 30;
				NotificationCenter.DefaultCenter().PostNotification(this, "UpDataMapName", map_XML[chapterId].c_Name);
			}
			else if(HRLanguageManager.GetInstance().Language == HRLanguageManager.WINLANGUAGE.English)
			{
				LabelMap.fontSize = 30;
				NotificationCenter.DefaultCenter().PostNotification(this, "UpDataMapName", map_XML[chapterId].e_Name);
			}
		}
	}
	
	/// <summary>
	/// Odd parity means playMapNameAndTask has just put the assessment on screen, so this
	/// once-a-second refresh updates the text only while it is showing.
	/// </summary>
	private void ShowAssess()
	{
		if (XMLUtil.GetInstance().Assess_XML.ContainsKey(ServerManage.play.chapterId))
		{
			Assess assess = XMLUtil.GetInstance().Assess_XML[ServerManage.play.chapterId];
			if (assess.CLEARANCE != 0 && assess.COMBO_KILL != 0 && assess.TIME_LIMIT != 0 && coutMapShowTask % 2 == 1)
			{
				NotificationCenter.DefaultCenter().PostNotification(this, "UpDataMapName", ShowAssess0());
			}
		}
	}
	
	/// <summary>
	/// Builds the three-goal text with NGUI colour tags, grey when a goal is unmet and green or
	/// gold when met. Clearance and combo use the larger of cache and saved value. Time uses the
	/// lower: cache 95, saved 80 and limit 120 give 80/120 in green. Time and combo are written
	/// back into the cache; clearance is not.
	/// </summary>
	private string ShowAssess0()
	{
		int chapterId = ServerManage.play.chapterId;
		if (XMLUtil.GetInstance().Assess_XML.ContainsKey(ServerManage.play.chapterId))
		{
			Assess assess = XMLUtil.GetInstance().Assess_XML[ServerManage.play.chapterId];
			string text = HRLanguageManager.GetTextByKey("TEXT40");
			Assess cache = AssessUtil.GetInstance().getCache();
			string text2 = HRLanguageManager.GetTextByKey("TEXT41");
			Assess assessByMapid = AssessUtil.GetInstance().GetAssessByMapid(chapterId);
			int num = cache.CLEARANCE;
			if (num < assessByMapid.CLEARANCE)
			{
				num = assessByMapid.CLEARANCE;
			}
			if (num < assess.CLEARANCE)
			{
				text2 = "[C0C0C0]" + text2 + "[-]";
				text = text.Replace("xxx", "[C0C0C0]" + num + "/" + assess.CLEARANCE + "[-]");
			}
			else
			{
				text2 = "[FFD700]" + text2 + "[-]";
				text = text.Replace("xxx", "[00FF00]" + num + "/" + assess.CLEARANCE + "[-]");
			}
			text = text.Replace("text1", text2);
			string text3 = HRLanguageManager.GetTextByKey("TEXT42");
			if (cache.TIME_LIMIT > assessByMapid.TIME_LIMIT && assessByMapid.TIME_LIMIT != 0)
			{
				cache.TIME_LIMIT = assessByMapid.TIME_LIMIT;
			}
			if (cache.TIME_LIMIT > assess.TIME_LIMIT)
			{
				text3 = "[C0C0C0]" + text3 + "[-]";
				text = text.Replace("yyy", "[C0C0C0]" + cache.TIME_LIMIT + "/" + assess.TIME_LIMIT + "[-]");
			}
			else
			{
				text3 = "[FFD700]" + text3 + "[-]";
				text = text.Replace("yyy", "[00FF00]" + cache.TIME_LIMIT + "/" + assess.TIME_LIMIT + "[-]");
			}
			text = text.Replace("text2", text3);
			string text4 = HRLanguageManager.GetTextByKey("TEXT43");
			if (cache.COMBO_KILL < assessByMapid.COMBO_KILL)
			{
				cache.COMBO_KILL = assessByMapid.COMBO_KILL;
			}
			if (cache.COMBO_KILL < assess.COMBO_KILL)
			{
				text4 = "[C0C0C0]" + text4 + "[-]";
				text = text.Replace("zzz", "[C0C0C0]" + cache.COMBO_KILL + "/" + assess.COMBO_KILL + "[-]");
			}
			else
			{
				text4 = "[FFD700]" + text4 + "[-]";
				text = text.Replace("zzz", "[00FF00]" + cache.COMBO_KILL + "/" + assess.COMBO_KILL + "[-]");
			}
			text = text.Replace("text3", text4);
			return text;
		}
		return string.Empty;
	}
	
	/// <summary>
	/// Fades the label out over 1 s, swaps the text and size, raises the counter and fades back in.
	/// Size 18 rebuilds the assessment text at swap time instead of using text.
	/// </summary>
	private IEnumerator playMapNameAndTask(string text, int size)
	{
		TweenColor tweenColor = LabelMap.GetComponent<TweenColor>();
		tweenColor.from = new UnityEngine.Color(1f, 1f, 1f, 1f);
		tweenColor.to = new UnityEngine.Color(1f, 1f, 1f, 0f);
		tweenColor.delay = 0f;
		tweenColor.duration = 1f;
		tweenColor.ResetToBeginning();
		tweenColor.enabled = true;
		tweenColor.Play(true);
		yield return new WaitForSeconds(1f);
		if (size == 18)
		{
			NotificationCenter.DefaultCenter().PostNotification(this, "UpDataMapName", ShowAssess0());
		}
		else
		{
			NotificationCenter.DefaultCenter().PostNotification(this, "UpDataMapName", text);
		}
		coutMapShowTask++;
		LabelMap.fontSize = size;
		tweenColor.from = new UnityEngine.Color(1f, 1f, 1f, 0f);
		tweenColor.to = new UnityEngine.Color(1f, 1f, 1f, 1f);
		tweenColor.delay = 0f;
		tweenColor.duration = 1f;
		tweenColor.ResetToBeginning();
		tweenColor.enabled = true;
		tweenColor.Play(true);
	}
	
	public void OpenLoading()
	{
		OpenLoading(string.Empty, true);
	}
	
	public void OpenLoading(bool active)
	{
		OpenLoading(string.Empty, active);
	}
	
	public void OpenLoading(string text)
	{
		OpenLoading(text, true);
	}

	/// <summary>
	/// active decides whether the label's BoxCollider takes taps. The dots start 0.1 s later and
	/// repeat every second until CloseLoading.
	/// </summary>
	public void OpenLoading(string text, bool active)
	{
		textloading0 = text;
		NGUITools.SetActive(LabelLoading.gameObject, true);
		LabelLoading.GetComponent<BoxCollider>().enabled = active;
		InvokeRepeating("LoadingShow", 0.1f, 1f);
	}

	/// <summary>
	/// The suffix is set alone first only to measure its printed width. The full text is then shown
	/// and moved left by 83 plus that width; a 120 px suffix puts it at x -203.
	/// </summary>
	private void LoadingShow()
	{
		LOAD++;
		if(LOAD > 3)
		{
			LOAD = 1;
		}
		string text0 = string.Empty;
		for(int i = 0 ; i < LOAD ; i++)
		{
			text0 += ".";
		}

		LabelLoading.text = textloading0;
		float x = (float)LabelLoading.printedSize.x;
		LabelLoading.text = HRLanguageManager.GetTextByKey("TEXT61") + text0 + textloading0;
		LabelLoading.transform.localPosition = new Vector3(-83f - x, 0f, 0f);
	}
	
	public void CloseLoading()
	{
		NGUITools.SetActive(LabelLoading.gameObject, false);
		CancelInvoke("LoadingShow");
	}
}

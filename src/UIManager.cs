/*
 * Drives the control panel of an in-scene map editor. At Start it finds its widgets by object
 * name, fills palette tabs from hard-coded catalogs of sprites, effects and triggers, and sends
 * every button click to ClickBtn. CloneCurObj, CloneEObj and CloneTObj start a drag, and Update
 * makes the copy follow the mouse. A left click drops the copy into the matching MapCreateManage
 * layer; a right click discards it. The object held in tager is what the refresh methods display
 * and the submit buttons edit, while curType (0, 1 or 2) picks which panel, reset, save and load
 * path applies. Maps and chapters are written through CreateXML and read through
 * PublicXml.XMLUtil, and a saved chapter is tagged with the last map id saved or loaded.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Works as a scene-wide singleton reached through GetInstance. Almost every action goes through
/// MapCreateManage.GetInstance(), whose floor, body, monster, effect and trigger layer objects must
/// exist before any drag, load, save or reset.
/// </summary>
public class UIManager : MonoBehaviour {
	/// <summary>
	/// The object being edited. Within this class it is only ever set to null, on Escape or Delete;
	/// it is public so it can be assigned from outside. While it is null, the submit, rotate,
	/// tiling, shade and effect-submit buttons do nothing.
	/// </summary>
	public GameObject tager;
	public Vector2 speed = new Vector2 (0.5f, 0);
	/// <summary>
	/// Assigned in Start, so GetInstance returns null to any caller that runs before this
	/// component's Start.
	/// </summary>
	protected static UIManager mInstance;
	/// <summary>
	/// Editing mode: 0 for the map, 1 for monsters, 2 for effects and triggers. btnHide steps it 0
	/// → 1 → 2 → 0 using modulo 3, and Update, save, load and reset all branch on it.
	/// </summary>
	public int curType;
	/// <summary>
	/// Catalogs for the six sprite tabs, filled by InitDate1 to InitDate6 in that order. CloneList
	/// feeds the template mItem, CloneList1 feeds mItem2, and so on up to CloneList5 and mItem6.
	/// </summary>
	List<CloneBody> CloneList = new List<CloneBody> ();
	List<CloneBody> CloneList1 = new List<CloneBody> ();
	List<CloneBody> CloneList2 = new List<CloneBody> ();
	List<CloneBody> CloneList3 = new List<CloneBody> ();
	List<CloneBody> CloneList4 = new List<CloneBody> ();
	List<CloneBody> CloneList5 = new List<CloneBody> ();
	/// <summary>
	/// Effect and trigger catalogs, filled by InitDateE and InitDateT and laid out from the mItemE
	/// and mItemT templates.
	/// </summary>
	List<EControl> CloneListE = new List<EControl> ();
	List<TriggerBase> CloneListT = new List<TriggerBase> ();
	/// <summary>
	/// Roots of the three right-hand panels. Start and btnHide keep exactly one of them active, the
	/// one that matches curType.
	/// </summary>
	GameObject mMonsterSetObj;
	GameObject mMapSetObj;
	GameObject mEffectSetObj;

	public static UIManager GetInstance(){
		return mInstance;
	}
	/// <summary>
	/// Map id passed to create_Chapter_xml when a chapter is saved. It changes only when a map is
	/// saved with a valid name or loaded, so a chapter saved before either is tagged with the
	/// initial value.
	/// </summary>
	string curMapId = "0";
	// Use this for initialization
	void Start () {
		// Set before anything else in Start, so code started from here can already reach this
		// instance through GetInstance.
		mInstance = this;
		// GetComponentsInChildren with no argument skips inactive objects. Every widget named
		// below must therefore be active when Start runs; otherwise its field stays null and the
		// first use of it throws. The array also contains this object's own Transform.
		Transform[] list = this.gameObject.GetComponentsInChildren<Transform> ();
		// Matches each transform by exact name. When two objects share a name, the later one in
		// the array overwrites the earlier. Names not listed here are ignored.
		for(int i =0;i<list.Length;i++){
			if(list[i].name == "SV1"){
				mScorllView1 = list[i].gameObject;
			}else if(list[i].name == "SV2"){
				mScorllView2 = list[i].gameObject;
			}else if(list[i].name == "SV3"){
				mScorllView3 = list[i].gameObject;
			}else if(list[i].name == "SV4"){
				mScorllView4 = list[i].gameObject;
			}else if(list[i].name == "SV5"){
				mScorllView5 = list[i].gameObject;
			}else if(list[i].name == "SV6"){
				mScorllView6 = list[i].gameObject;
			}else if(list[i].name == "SVT"){
				mScorllViewT = list[i].gameObject;
			}else if(list[i].name == "SVE"){
				mScorllViewE = list[i].gameObject;
			}else if(list[i].name == "Item"){
				mItem = list[i].gameObject;
			}else if(list[i].name == "Item2"){
				mItem2 = list[i].gameObject;
			}else if(list[i].name == "Item3"){
				mItem3 = list[i].gameObject;
			}else if(list[i].name == "Item4"){
				mItem4 = list[i].gameObject;
			}else if(list[i].name == "Item5"){
				mItem5 = list[i].gameObject;
			}else if(list[i].name == "Item6"){
				mItem6 = list[i].gameObject;
			}else if(list[i].name == "ItemT"){
				mItemT = list[i].gameObject;
			}else if(list[i].name == "ItemE"){
				mItemE = list[i].gameObject;
			}else if(list[i].name == "Input_E"){
				mInput_E = list[i].gameObject;
			}else if(list[i].name == "Input_T"){
				mInput_T = list[i].gameObject;
			}else if(list[i].name == "InputX"){
				mInputX = list[i].gameObject;
			}else if(list[i].name == "InputY"){
				mInputY = list[i].gameObject;
			}else if(list[i].name == "InputW"){
				mInputW = list[i].gameObject;
			}else if(list[i].name == "InputH"){
				mInputH = list[i].gameObject;
			}else if(list[i].name == "InputMapID"){
				mInputMapID = list[i].gameObject;
			}else if(list[i].name == "btnSubmit"){
				mBtnSubmit = list[i].gameObject;
			}else if(list[i].name == "btnESubmit"){
				mBtnESubmit = list[i].gameObject;
			}else if(list[i].name == "btnRotate"){
				mBtnRotate = list[i].gameObject;
			}else if(list[i].name == "btnBigger"){
				mBtnBigger = list[i].gameObject;
			}else if(list[i].name == "btnSmaller"){
				mBtnSmaller = list[i].gameObject;
			}else if(list[i].name == "btnSave"){
				mBtnSave = list[i].gameObject;
			}else if(list[i].name == "btnShade"){
				mBtnShade = list[i].gameObject;
			}else if(list[i].name == "CurObj"){
				mCurObjName = list[i].gameObject;
			}else if(list[i].name == "InputXml"){
				mInputXml = list[i].gameObject;
			}else if(list[i].name == "btnLoad"){
				mBtnLoad = list[i].gameObject;
			}else if(list[i].name == "btnHide"){
				mBtnHide = list[i].gameObject;
			}else if(list[i].name == "btnReset"){
				mBtnReset = list[i].gameObject;
			}else if(list[i].name == "btnSV1"){
				mBtnSV1 = list[i].gameObject;
			}else if(list[i].name == "btnSV2"){
				mBtnSV2 = list[i].gameObject;
			}else if(list[i].name == "btnSV3"){
				mBtnSV3 = list[i].gameObject;
			}else if(list[i].name == "btnSV4"){
				mBtnSV4 = list[i].gameObject;
			}else if(list[i].name == "btnSV5"){
				mBtnSV5 = list[i].gameObject;
			}else if(list[i].name == "btnSV6"){
				mBtnSV6 = list[i].gameObject;
			}else if(list[i].name == "btnSVT"){
				mBtnSVT = list[i].gameObject;
			}else if(list[i].name == "btnSVE"){
				mBtnSVE = list[i].gameObject;
			}else if(list[i].name == "bgmove"){
				mBGMOVE = list[i].gameObject;
			}else if(list[i].name == "bgmovee"){
				mBGMOVEE = list[i].gameObject;
			}else if(list[i].name == "MapSetObj"){
				mMapSetObj = list[i].gameObject;
			}else if(list[i].name == "MonsterSetObj"){
				mMonsterSetObj = list[i].gameObject;
			}else if(list[i].name == "EffectSetObj"){
				mEffectSetObj = list[i].gameObject;
			}else if(list[i].name == "InputMID"){
				mInputMID = list[i].gameObject;
			}else if(list[i].name == "InputWID"){
				mInputWID = list[i].gameObject;
			}else if(list[i].name == "InputType"){
				mInputType = list[i].gameObject;
			}else if(list[i].name == "btnMSubmit"){
				mBtnMSubmit = list[i].gameObject;
			}else if(list[i].name == "Monster"){
				mMonster = list[i].gameObject;
			}else if(list[i].name == "btnCreateMonster"){
				mBtnCreateMonster = list[i].gameObject;
			}else if(list[i].name == "InputNPC"){
				mInputNPC = list[i].gameObject;
			}else if(list[i].name == "InputWD"){
				mInputWD = list[i].gameObject;
			}else if(list[i].name == "InputJY"){
				mInputJY = list[i].gameObject;
			}else if(list[i].name == "InputDH"){
				mInputDH = list[i].gameObject;
			}else if(list[i].name == "btnTiled"){
				mBtnTiled = list[i].gameObject;
			}else if(list[i].name == "btnSimple"){
				mBtnSimple = list[i].gameObject;
			}else if(list[i].name == "InputID"){
				mInputID = list[i].gameObject;
			}else if(list[i].name == "InputDef"){
				mInputDef = list[i].gameObject;
			}else if(list[i].name == "InputEcd"){
				mInputEcd = list[i].gameObject;
			}else if(list[i].name == "InputEcid"){
				mInputEcid = list[i].gameObject;
			}else if(list[i].name == "InputEdurable"){
				mInputEdurable = list[i].gameObject;
			}else if(list[i].name == "InputEeid"){
				mInputEeid = list[i].gameObject;
			}else if(list[i].name == "InputEkeeptime"){
				mInputEkeeptime = list[i].gameObject;
			}else if(list[i].name == "InputEopen"){
				mInputEopen = list[i].gameObject;
			}else if(list[i].name == "InputEtype"){
				mInputEtype = list[i].gameObject;
			}else if(list[i].name == "InputTactive"){
				mInputTactive = list[i].gameObject;
			}else if(list[i].name == "InputTcd"){
				mInputTcd = list[i].gameObject;
			}else if(list[i].name == "InputTdelay"){
				mInputTdelay = list[i].gameObject;
			}else if(list[i].name == "InputTeid"){
				mInputTeid = list[i].gameObject;
			}else if(list[i].name == "InputTid"){
				mInputTid = list[i].gameObject;
			}else if(list[i].name == "InputTlay"){
				mInputTlay = list[i].gameObject;
			}else if(list[i].name == "InputTtype"){
				mInputTtype = list[i].gameObject;
			}else if(list[i].name == "InputTvalue"){
				mInputTvalue = list[i].gameObject;
			}
		}
		// Starts loading base_monster.xml as a coroutine. Start does not wait for it, and nothing
		// after this line reads its data.
		StartCoroutine (PublicXml.XMLUtil.GetInstance ().loading_Role_xml ("base_monster.xml", 1));
		// Every button shares one handler, and ClickBtn tells them apart by the GameObject's name,
		// so renaming a button in the scene quietly disconnects it. Assigning onClick with =
		// replaces any handler already on that listener.
		UIEventListener.Get (mBtnSubmit.gameObject).onClick = ClickBtn;
		UIEventListener.Get (mBtnRotate.gameObject).onClick = ClickBtn;
		UIEventListener.Get (mBtnBigger.gameObject).onClick = ClickBtn;
		UIEventListener.Get (mBtnSmaller.gameObject).onClick = ClickBtn;
		UIEventListener.Get (mBtnSave.gameObject).onClick = ClickBtn;
		UIEventListener.Get (mBtnLoad.gameObject).onClick = ClickBtn;
		UIEventListener.Get (mBtnHide.gameObject).onClick = ClickBtn;
		UIEventListener.Get (mBtnReset.gameObject).onClick = ClickBtn;
		UIEventListener.Get (mBtnSV1.gameObject).onClick = ClickBtn;
		UIEventListener.Get (mBtnSV2.gameObject).onClick = ClickBtn;
		UIEventListener.Get (mBtnSV3.gameObject).onClick = ClickBtn;
		UIEventListener.Get (mBtnSV4.gameObject).onClick = ClickBtn;
		UIEventListener.Get (mBtnSV5.gameObject).onClick = ClickBtn;
		UIEventListener.Get (mBtnSV6.gameObject).onClick = ClickBtn;
		UIEventListener.Get (mBtnSVT.gameObject).onClick = ClickBtn;
		UIEventListener.Get (mBtnSVE.gameObject).onClick = ClickBtn;
		UIEventListener.Get (mBtnMSubmit.gameObject).onClick = ClickBtn;
		UIEventListener.Get (mBtnESubmit.gameObject).onClick = ClickBtn;
		UIEventListener.Get (mBtnCreateMonster.gameObject).onClick = ClickBtn;
		UIEventListener.Get (mBtnSimple.gameObject).onClick = ClickBtn;
		UIEventListener.Get (mBtnTiled.gameObject).onClick = ClickBtn;
		UIEventListener.Get (mBtnShade.gameObject).onClick = ClickBtn;

		// The catalogs must be filled before the loops below, which create one palette item for
		// each catalog entry.
		InitDate1 ();
		InitDate2 ();
		InitDate3 ();
		InitDate4 ();
		InitDate5 ();
		InitDate6 ();
		InitDateE ();
		InitDateT ();
		// mMonster is the template for new monsters. Moving it far off-screen hides it while
		// keeping it available to btnCreateMonster and LoadXMLCreateMonster.
		mMonster.transform.localPosition = new Vector3 (10000, 10000, 0);
		// Copies the tab's template once per catalog entry, under the same parent, spaced 200
		// units apart along x. For example, entry 3 is named "3" and lands 600 units to the right
		// of the template. setBody hands the item its CloneBody.
		for(int i =0;i<CloneList.Count;i++){
			GameObject obj = GameObject.Instantiate(mItem) as GameObject;
			obj.name = i.ToString();
			obj.transform.parent = mItem.transform.parent;
			obj.transform.localPosition = mItem.transform.localPosition + new Vector3(200,0,0)*i;
			obj.transform.localScale = Vector3.one;
			obj.GetComponent<CloneItem>().setBody(CloneList[i]);
		}
		// The same layout for the second tab, from CloneList1 and mItem2. The next four loops
		// repeat it for tabs three to six.
		for(int i =0;i<CloneList1.Count;i++){
			GameObject obj = GameObject.Instantiate(mItem2) as GameObject;
			obj.name = i.ToString();
			obj.transform.parent = mItem2.transform.parent;
			obj.transform.localPosition = mItem2.transform.localPosition + new Vector3(200,0,0)*i;
			obj.transform.localScale = Vector3.one;
			obj.GetComponent<CloneItem>().setBody(CloneList1[i]);
		}
		for(int i =0;i<CloneList2.Count;i++){
			GameObject obj = GameObject.Instantiate(mItem3) as GameObject;
			obj.name = i.ToString();
			obj.transform.parent = mItem3.transform.parent;
			obj.transform.localPosition = mItem3.transform.localPosition + new Vector3(200,0,0)*i;
			obj.transform.localScale = Vector3.one;
			obj.GetComponent<CloneItem>().setBody(CloneList2[i]);
		}
		for(int i =0;i<CloneList3.Count;i++){
			GameObject obj = GameObject.Instantiate(mItem4) as GameObject;
			obj.name = i.ToString();
			obj.transform.parent = mItem4.transform.parent;
			obj.transform.localPosition = mItem4.transform.localPosition + new Vector3(200,0,0)*i;
			obj.transform.localScale = Vector3.one;
			obj.GetComponent<CloneItem>().setBody(CloneList3[i]);
		}
		for(int i =0;i<CloneList4.Count;i++){
			GameObject obj = GameObject.Instantiate(mItem5) as GameObject;
			obj.name = i.ToString();
			obj.transform.parent = mItem5.transform.parent;
			obj.transform.localPosition = mItem5.transform.localPosition + new Vector3(200,0,0)*i;
			obj.transform.localScale = Vector3.one;
			obj.GetComponent<CloneItem>().setBody(CloneList4[i]);
		}
		for(int i =0;i<CloneList5.Count;i++){
			GameObject obj = GameObject.Instantiate(mItem6) as GameObject;
			obj.name = i.ToString();
			obj.transform.parent = mItem6.transform.parent;
			obj.transform.localPosition = mItem6.transform.localPosition + new Vector3(200,0,0)*i;
			obj.transform.localScale = Vector3.one;
			obj.GetComponent<CloneItem>().setBody(CloneList5[i]);
		}

		// Effect items are set up through the OneEffect component found on the copy or on one of
		// its children, by calling init with the catalog EControl.
		for(int i =0;i<CloneListE.Count;i++){
			GameObject obj = GameObject.Instantiate(mItemE) as GameObject;
			obj.name = i.ToString();
			obj.transform.parent = mItemE.transform.parent;
			obj.transform.localPosition = mItemE.transform.localPosition + new Vector3(200,0,0)*i;
			obj.transform.localScale = Vector3.one;
			obj.GetComponentInChildren<OneEffect>().init(CloneListE[i]);
		}
		// Trigger items work the same way, through OneTrigger.init with each TriggerBase.
		for(int i =0;i<CloneListT.Count;i++){
			GameObject obj = GameObject.Instantiate(mItemT) as GameObject;
			obj.name = i.ToString();
			obj.transform.parent = mItemT.transform.parent;
			obj.transform.localPosition = mItemT.transform.localPosition + new Vector3(200,0,0)*i;
			obj.transform.localScale = Vector3.one;
			obj.GetComponentInChildren<OneTrigger>().init(CloneListT[i]);
		}

		// After cloning, each template is lifted out of its list to its grandparent and parked at
		// x = 10000, so it no longer shows among the items. The templates are kept alive because
		// CreateMapObj and LoadXMLCreateMonster still clone from them.
		mItem.transform.parent = mItem.transform.parent.parent;
		mItem.transform.localPosition = new Vector3 (10000, 0, 0);
		mItem2.transform.parent = mItem2.transform.parent.parent;
		mItem2.transform.localPosition = new Vector3 (10000, 0, 0);
		mItem3.transform.parent = mItem3.transform.parent.parent;
		mItem3.transform.localPosition = new Vector3 (10000, 0, 0);
		mItem4.transform.parent = mItem4.transform.parent.parent;
		mItem4.transform.localPosition = new Vector3 (10000, 0, 0);
		mItem5.transform.parent = mItem5.transform.parent.parent;
		mItem5.transform.localPosition = new Vector3 (10000, 0, 0);
		mItem6.transform.parent = mItem6.transform.parent.parent;
		mItem6.transform.localPosition = new Vector3 (10000, 0, 0);
		// The effect and trigger templates move up three levels instead of two, one level higher
		// than the sprite templates.
		mItemT.transform.parent = mItemT.transform.parent.parent.parent;
		mItemT.transform.localPosition = new Vector3 (10000, 0, 0);
		mItemE.transform.parent = mItemE.transform.parent.parent.parent;
		mItemE.transform.localPosition = new Vector3 (10000, 0, 0);
		// Opens in map mode to match curType's initial 0, with the first sprite tab and the effect
		// list showing.
		mMonsterSetObj.SetActive (false);
		mEffectSetObj.SetActive (false);
		mMapSetObj.SetActive (true);
		ShowSV (1);
		ShowSVE (1);
	}

	/// <summary>
	/// True while a copy made by CloneCurObj, CloneEObj or CloneTObj follows the mouse. mCurClone
	/// is that copy, and mCurBody is the catalog entry of the most recent CloneCurObj drag.
	/// </summary>
	bool isTouch;
	GameObject mCurClone;
	CloneBody mCurBody;

	// Update is called once per frame
	void Update () {
		// During a drag the copy tracks the cursor every frame. Input.mousePosition starts at the
		// bottom-left corner, so subtracting half the screen centres it. On a 1920×1080 screen, a
		// cursor at (960, 540) becomes (0, 0) and a cursor at (0, 0) becomes (-960, -540).
		if (isTouch) {
			mCurClone.transform.localPosition = Input.mousePosition + new Vector3(-Screen.width,-Screen.height,0) * 0.5f ;
			// Holding the right button destroys the dragged copy and ends the drag.
			if (Input.GetMouseButton(1)){
				Destroy(mCurClone);
				isTouch = false;
			}
			// The left button drops the copy: its position is set one last time, and then it is
			// reparented into a map layer.
			if (Input.GetMouseButton(0)){
				mCurClone.transform.localPosition = Input.mousePosition + new Vector3(-Screen.width,-Screen.height,0) * 0.5f ;
				isTouch = false;

				// The layer is chosen by component. Plain sprites go to the floor layer when
				// mCurBody.getType() is 1 and to the body layer otherwise; effects go to the
				// effect layer and triggers to the trigger layer. mCurBody is read only in the
				// first branch, because CloneEObj and CloneTObj never set it.
				if(mCurClone.GetComponent<OneEffect>() == null && mCurClone.GetComponent<OneTrigger>() == null ){
					if(mCurBody.getType() == 1){
						mCurClone.transform.parent = MapCreateManage.GetInstance().getFloorObj().transform;
					}else{
						mCurClone.transform.parent = MapCreateManage.GetInstance().getBodyObj().transform;		
					}
				}else if(mCurClone.GetComponent<OneEffect>() != null){
					mCurClone.transform.parent = MapCreateManage.GetInstance().getEffectObj().transform;
				}else if(mCurClone.GetComponent<OneTrigger>() != null){
					mCurClone.transform.parent = MapCreateManage.GetInstance().getTriggerObj().transform;
				}
				// Setting transform.parent keeps the world position, so the copy stays where it
				// was dropped while its local position is recomputed for the new layer.
				// MakePixelPerfect then returns it to the sprite's native size, and the drag-time
				// scale is reset to one.
				mCurClone.GetComponent<UISprite>().MakePixelPerfect();
				mCurClone.GetComponent<UISprite>().type = UIBasicSprite.Type.Simple;
				mCurClone.transform.localScale = Vector3.one;
			}
		}

		// Keyboard edits apply only when something is held in tager and no drag is running, so
		// Escape and Delete never act on a copy being dragged. GetKey is true on every frame the
		// key is held, but each branch clears tager, so the guard fails on the next frame.
		if(tager != null && !isTouch){
			// Escape releases the held object and clears the panel for the current mode: 0 is the
			// map, 1 is monsters, and anything else is effects.
			if(Input.GetKey(KeyCode.Escape)){
				tager = null;
				if(curType==0){
					refreshUI();
				}else if(curType ==1){
					refreshMonsterUI();
				}else{
					refreshEffectUI();
				}
			}
			// Delete removes the held object. An object whose name starts with Area is first
			// passed to AreaManager.DestroyArea with its OneArea. A monster named "Mons" is taken
			// out of mMonsterList, so it is no longer saved by getAllMonsterList or counted when
			// btnCreateMonster picks the next index.
			if(Input.GetKey(KeyCode.Delete)){
				if(tager.gameObject.name.StartsWith("Area")){
					AreaManager.GetInstance().DestroyArea(tager.gameObject.GetComponent<OneArea>());
				}
				if(tager.gameObject.name  == "Mons"){
					mMonsterList.Remove(tager);
				}
				// Unity carries out Destroy at the end of the frame, but tager is cleared
				// immediately so the refresh below shows an empty selection.
				Destroy(tager.gameObject);
				tager = null;
				if(curType==0){
					refreshUI();
				}else if(curType ==1){
					refreshMonsterUI();
				}else{
					refreshEffectUI();
				}
			}
		}
	}
	/// <summary>
	/// Starts dragging a fresh copy of a palette sprite. The copy is parented beside
	/// MapCreateManage's object rather than inside a layer. It is scaled by getAdaptSize() times
	/// getBgSize(), so with values 1 and 1.5 it previews at 1.5 times size until Update resets the
	/// scale on drop. body is kept in mCurBody so the drop can choose a layer.
	/// </summary>
	public void CloneCurObj(GameObject obj,CloneBody body){
		mCurBody = body;
		mCurClone = GameObject.Instantiate (obj) as GameObject;
		mCurClone.name = body.getName();
		mCurClone.transform.parent = MapCreateManage.GetInstance ().gameObject.transform.parent;
		mCurClone.GetComponent<UISprite>().MakePixelPerfect();
		mCurClone.GetComponent<UISprite>().type = UIBasicSprite.Type.Simple;
		// Depth comes from the catalog entry. The Simple type shows the sprite once at its
		// pixel-perfect size instead of tiling it.
		mCurClone.GetComponent<UISprite> ().depth = body.getDepth ();
		mCurClone.transform.localScale = Vector3.one * MapCreateManage.GetInstance ().getAdaptSize () * MapCreateManage.GetInstance ().getBgSize ();
		isTouch = true;
		// Colour markers: W_empty_1 copies are tinted red, and W_door1_1 copies are tinted green
		// only when their name starts with Matter. CreateMapObj applies matching tints when a map
		// is loaded, so dropped and loaded pieces look alike.
		if(mCurClone.GetComponent<UISprite>().spriteName == "W_empty_1"){
			mCurClone.GetComponent<UISprite>().color = new Color(1,0,0);
		}
		if(mCurClone.GetComponent<UISprite>().spriteName == "W_door1_1" && mCurClone.name.StartsWith("Matter")){
			mCurClone.GetComponent<UISprite>().color = new Color(0,1,0);
		}
	}

	/// <summary>
	/// Starts dragging a copy of an effect item. The copy is named after the effect's image name,
	/// keeps scale one, and is initialised with the source item's mEcontrol. mCurBody is left
	/// unchanged because Update does not read it for effects.
	/// </summary>
	public void CloneEObj(GameObject obj,OneEffect oe){
		mCurClone = GameObject.Instantiate (obj) as GameObject;
		mCurClone.name = oe.mEcontrol.imgname;
		mCurClone.transform.parent = MapCreateManage.GetInstance ().gameObject.transform.parent;
		mCurClone.GetComponent<UISprite>().MakePixelPerfect();
		mCurClone.GetComponent<UISprite>().type = UIBasicSprite.Type.Simple;
		mCurClone.GetComponent<UISprite> ().depth = oe.mEcontrol.depth;
		mCurClone.transform.localScale = Vector3.one;
		mCurClone.GetComponentInChildren<OneEffect> ().init (oe.mEcontrol);
		isTouch = true;
	}

	/// <summary>
	/// Starts dragging a copy of a trigger item, named after the trigger's picture and initialised
	/// with the source item's mTrigger, in the same way CloneEObj handles effects.
	/// </summary>
	public void CloneTObj(GameObject obj,OneTrigger ot){
		mCurClone = GameObject.Instantiate (obj) as GameObject;
		mCurClone.name = ot.mTrigger.picture;
		mCurClone.transform.parent = MapCreateManage.GetInstance ().gameObject.transform.parent;
		mCurClone.GetComponent<UISprite>().MakePixelPerfect();
		mCurClone.GetComponent<UISprite>().type = UIBasicSprite.Type.Simple;
		mCurClone.GetComponent<UISprite> ().depth = ot.mTrigger.depth;
		mCurClone.transform.localScale = Vector3.one;
		mCurClone.GetComponentInChildren<OneTrigger> ().init (ot.mTrigger);
		isTouch = true;
	}

	/// <summary>
	/// Catalog of the first tab. The order of the Add calls sets each item's place and name in the
	/// tab: the first entry becomes item "0" at the template's position, and the next becomes "1",
	/// 200 units to the right.
	/// </summary>
	void InitDate1(){
		CloneBody Base1 = new CloneBody (1, 1, "G_background_1", 0, "Ground");
		CloneList.Add (Base1);
		CloneBody Base2 = new CloneBody (1, 1, "G_floor1_1", 0f, "Ground");
		CloneList.Add(Base2);
		CloneBody Base3 = new CloneBody (1, 1, "G_floor3_1", 0f, "Ground");
		CloneList.Add(Base3);
		CloneBody Base4 = new CloneBody (1, 1, "G_floor4_1", 0f, "Ground");
		CloneList.Add(Base4);
		CloneBody Base5 = new CloneBody (1, 1, "G_floor5_1", 0f, "Ground");
		CloneList.Add(Base5);
		CloneBody Base6 = new CloneBody (1, 1, "G_floor6_1", 0f, "Ground");
		CloneList.Add(Base6);
		CloneBody Base7 = new CloneBody (1, 1, "G_floor7_1", 0f, "Ground");
		CloneList.Add(Base7);
		CloneBody Base8 = new CloneBody (1, 1, "G_floor8_1", 0f, "Ground");
		CloneList.Add(Base8);
		CloneBody Base9 = new CloneBody (1, 1, "G_floor9_1", 0f, "Ground");
		CloneList.Add(Base9);
		CloneBody Base10 = new CloneBody (1, 1, "G_floor10_1", 0f, "Ground");
		CloneList.Add(Base10);
		CloneBody Base11 = new CloneBody (1, 1, "G_floor11_1", 0f, "Ground");
		CloneList.Add(Base11);
		CloneBody Base12 = new CloneBody (1, 1, "G_floor12_1", 0f, "Ground");
		CloneList.Add(Base12);
		CloneBody Base13 = new CloneBody (1, 1, "G_floor13_1", 0f, "Ground");
		CloneList.Add(Base13);
		CloneBody Base14 = new CloneBody (1, 1, "G_floor14_1", 0f, "Ground");
		CloneList.Add(Base14);
		CloneBody Base15 = new CloneBody (1, 1, "G_floor15_1", 0f, "Ground");
		CloneList.Add(Base15);
		CloneBody Base16 = new CloneBody (1, 1, "G_floor16_1", 0f, "Ground");
		CloneList.Add(Base16);
		CloneBody Base17 = new CloneBody (1, 1, "G_floor17_1", 0f, "Ground");
		CloneList.Add(Base17);
		CloneBody Base18 = new CloneBody (1, 1, "G_floor18_1", 0f, "Ground");
		CloneList.Add(Base18);
		CloneBody Base19 = new CloneBody (1, 1, "G_floor19_1", 0f, "Ground");
		CloneList.Add(Base19);

		// These sprite names end in _1, the number LoadXMLCreateMap later reads back from a saved
		// picture name to rebuild the piece from mItem, this tab's template.
		CloneBody Base20 = new CloneBody (1, 3, "I_altar1_1", 0, "Ground");
		CloneList.Add(Base20);
		CloneBody Base21 = new CloneBody (1, 3, "I_carpet1_1", 0f, "Ground");
		CloneList.Add(Base21);
		CloneBody Base22 = new CloneBody (1, 3, "I_skull2_1", 0f, "Ground");
		CloneList.Add(Base22);
		CloneBody Base23 = new CloneBody (1, 3, "I_skull1_1", 0f, "Ground");
		CloneList.Add(Base23);

		CloneBody Base24 = new CloneBody (2, 4, "I_desk2_1", 0f, "Wall_3");
		CloneList.Add(Base24);
		CloneBody Base25 = new CloneBody (2, 4, "I_deak_1", 0f, "Wall_3");
		CloneList.Add(Base25);
		CloneBody Base26 = new CloneBody (2, 4, "I_desk4_1", 0f, "Wall_3");
		CloneList.Add(Base26);
		CloneBody Base27 = new CloneBody (2, 4, "I_desk5_1", 0f, "Wall_3");
		CloneList.Add(Base27);
		CloneBody Base28 = new CloneBody (1, 3, "I_desk3_1", 0f, "Ground");
		CloneList.Add(Base28);
		CloneBody Base29 = new CloneBody (2, 4, "I_fence1_1", 0f, "Wall_3");
		CloneList.Add(Base29);
		CloneBody Base30 = new CloneBody (2, 4, "I_light_1", 0f, "Wall_3");
		CloneList.Add(Base30);
		CloneBody Base31 = new CloneBody (2, 4, "I_magma1_1", 0f, "Wall_3");
		CloneList.Add(Base31);
		CloneBody Base32 = new CloneBody (2, 4, "I_seat_1", 0f, "Wall_3");
		CloneList.Add(Base32);
		CloneBody Base33 = new CloneBody (2, 4, "I_seat2_1", 0f, "Wall_3");
		CloneList.Add(Base33);
		CloneBody Base34 = new CloneBody (2, 4, "I_toy1_1", 0f, "Wall_3");
		CloneList.Add(Base34);
		CloneBody Base35 = new CloneBody (2, 4, "I_toy2_1", 0f, "Wall_3");
		CloneList.Add(Base35);
		CloneBody Base36 = new CloneBody (2, 4, "I_barrel_1", 0f, "Wall_0");
		CloneList.Add(Base36);
		CloneBody Base37 = new CloneBody (2, 4, "I_barrel2_1", 0f, "Wall_0");
		CloneList.Add(Base37);

		CloneBody Base38 = new CloneBody (2, 4, "I_coffin1_1", 0, "Wall_0");
		CloneList.Add(Base38);
		CloneBody Base39 = new CloneBody (2, 4, "I_coffin2_1", 0f, "Wall_0");
		CloneList.Add(Base39);
		CloneBody Base40 = new CloneBody (2, 4, "I_coffin3_1", 0f, "Wall_0");
		CloneList.Add(Base40);
		CloneBody Base41 = new CloneBody (2, 4, "I_coffin4_1", 0f, "Wall_0");
		CloneList.Add(Base41);
		CloneBody Base42 = new CloneBody (2, 4, "I_machine1_1", 0f, "Wall_0");
		CloneList.Add(Base42);
		CloneBody Base43 = new CloneBody (2, 4, "I_machine2_1", 0f, "Wall_0");
		CloneList.Add(Base43);
		CloneBody Base44 = new CloneBody (2, 4, "I_stove1_1", 0f, "Wall_0");
		CloneList.Add(Base44);

		CloneBody Base45 = new CloneBody (2, 4, "W_PILLAR1_1", 0, "Wall_0");
		CloneList.Add(Base45);
		CloneBody Base46 = new CloneBody (2, 4, "W_PILLAR2_1", 0f, "Wall_0");
		CloneList.Add(Base46);
		CloneBody Base47 = new CloneBody (2, 4, "W_PILLAR3_1", 0f, "Wall_0");
		CloneList.Add(Base47);
		CloneBody Base48 = new CloneBody (2, 4, "W_PILLAR4_1", 0f, "Wall_0");
		CloneList.Add(Base48);
		CloneBody Base49 = new CloneBody (2, 4, "W_PILLAR5_1", 0f, "Wall_0");
		CloneList.Add(Base49);
		CloneBody Base50 = new CloneBody (2, 4, "W_PILLAR6_1", 0f, "Wall_0");
		CloneList.Add(Base50);
		CloneBody Base51 = new CloneBody (2, 4, "W_wall1_1", 0f, "Wall_0");
		CloneList.Add(Base51);
		CloneBody Base52 = new CloneBody (2, 4, "W_wall2_1", 0f, "Wall_0");
		CloneList.Add(Base52);
		CloneBody Base53 = new CloneBody (2, 4, "W_wall3_1", 0f, "Wall_0");
		CloneList.Add(Base53);
		CloneBody Base54 = new CloneBody (2, 4, "W_wall4_1", 0f, "Wall_0");
		CloneList.Add(Base54);
		CloneBody Base55 = new CloneBody (2, 4, "W_wall5_1", 0f, "Wall_0");
		CloneList.Add(Base55);
		CloneBody Base56 = new CloneBody (2, 4, "W_wall6_1", 0f, "Wall_0");
		CloneList.Add(Base56);
		CloneBody Base57 = new CloneBody (2, 4, "W_wall7_1", 0f, "Wall_0");
		CloneList.Add(Base57);
		CloneBody Base58 = new CloneBody (2, 4, "W_wall8_1", 0f, "Wall_0");
		CloneList.Add(Base58);
		CloneBody Base59 = new CloneBody (2, 4, "W_wall9_1", 0f, "Wall_0");
		CloneList.Add(Base59);
		CloneBody Base60 = new CloneBody (2, 4, "W_wall10_1", 0f, "Wall_0");
		CloneList.Add(Base60);
		CloneBody Base61 = new CloneBody (2, 4, "W_wall11_1", 0f, "Wall_0");
		CloneList.Add(Base61);
		CloneBody Base62 = new CloneBody (2, 4, "W_wall12_1", 0f, "Wall_0");
		CloneList.Add(Base62);
		CloneBody Base63 = new CloneBody (2, 4, "W_wall13_1", 0f, "Wall_0");
		CloneList.Add(Base63);
		CloneBody Base64 = new CloneBody (2, 4, "W_window_1", 0f, "Wall_1");
		CloneList.Add(Base64);
		CloneBody Base65 = new CloneBody (2, 4, "W_window1_1", 0f, "Wall_1");
		CloneList.Add(Base65);
		CloneBody Base66 = new CloneBody (2, 4, "W_door1_1", 0f, "Wall_2");
		CloneList.Add(Base66);
		CloneBody Base67 = new CloneBody (2, 4, "W_door2_1", 0f, "Wall_2");
		CloneList.Add(Base67);
		CloneBody Base68 = new CloneBody (2, 4, "W_pallar9_1", 0f, "Wall_0");
		CloneList.Add(Base68);
		// W_empty_1 is the sprite that CloneCurObj and CreateMapObj tint red.
		CloneBody Base69 = new CloneBody(2, 4, "W_empty_1", 0f, "Wall_0");
		CloneList.Add(Base69);
		// W_door1_1 is listed a second time with different constructor arguments. CloneCurObj
		// tints a copy of this sprite green only when the copy's name starts with Matter.
		CloneBody Base70 = new CloneBody (3, 4, "W_door1_1", 0f, "Matter_0");
		CloneList.Add(Base70);

		// The Shadow_ names have no numeric suffix, which is why LoadXMLCreateMap sends any ground
		// picture starting with Shadow to tab 1 instead of parsing its last segment.
		CloneBody Base71 = new CloneBody (1, 2, "Shadow_cube", 0, "Ground");
		CloneList.Add(Base71);
		CloneBody Base72 = new CloneBody (1, 2, "Shadow_pillar", 0f, "Ground");
		CloneList.Add(Base72);
		CloneBody Base73 = new CloneBody (1, 2, "Shadow_pillar2", 0f, "Ground");
		CloneList.Add(Base73);
		CloneBody Base74 = new CloneBody (1, 2, "Shadow_wall", 0f, "Ground");
		CloneList.Add(Base74);
	}

	/// <summary>
	/// Second tab. Every sprite here ends in _2, so a saved piece using one of them is rebuilt from
	/// mItem2 when a map is loaded.
	/// </summary>
	void InitDate2(){
		CloneBody Base1 = new CloneBody (1, 3, "G_sewer_2", 0, "Ground");
		CloneList1.Add(Base1);
		CloneBody Base2 = new CloneBody (1, 1, "G_zoneground1_2", 0f, "Ground");
		CloneList1.Add(Base2);
		CloneBody Base3 = new CloneBody (1, 1, "G_zonetile1_2", 0f, "Ground");
		CloneList1.Add(Base3);
		CloneBody Base4 = new CloneBody (1, 1, "G_zonetile2_2", 0f, "Ground");
		CloneList1.Add(Base4);

		CloneBody Base5 = new CloneBody (2, 4, "W_abandonedlab_2", 0f, "Wall_0");
		CloneList1.Add(Base5);
		CloneBody Base6 = new CloneBody (2, 4, "W_abyssdungeon_2", 0f, "Wall_0");
		CloneList1.Add(Base6);
		CloneBody Base7 = new CloneBody (2, 4, "W_wizardden_2", 0f, "Wall_0");
		CloneList1.Add(Base7);
		CloneBody Base8 = new CloneBody (2, 4, "W_zonebuilding1_2", 0f, "Wall_0");
		CloneList1.Add(Base8);
		CloneBody Base9 = new CloneBody (2, 4, "W_zonebuilding2_2", 0f, "Wall_0");
		CloneList1.Add(Base9);
		CloneBody Base10 = new CloneBody (2, 4, "W_zonebuilding3_2", 0f, "Wall_0");
		CloneList1.Add(Base10);
		CloneBody Base11 = new CloneBody (2, 4, "W_zonebuilding4_2", 0f, "Wall_0");
		CloneList1.Add(Base11);
		CloneBody Base12 = new CloneBody (2, 4, "W_zonemogu1_2", 0f, "Wall_0");
		CloneList1.Add(Base12);
		CloneBody Base13 = new CloneBody (2, 4, "W_zonepool1_2", 0f, "Wall_3");
		CloneList1.Add(Base13);
		CloneBody Base14 = new CloneBody (2, 4, "W_zonepool2_2", 0f, "Wall_3");
		CloneList1.Add(Base14);
	}

	/// <summary>
	/// Third tab. Every sprite name ends in _3, which routes saved pieces back to mItem3 on load.
	/// </summary>
	void InitDate3(){
		CloneBody Base1 = new CloneBody (1, 3, "G_forestgrass_3", 0, "Ground");
		CloneList2.Add(Base1);
		CloneBody Base2 = new CloneBody (1, 1, "G_forestground_3", 0f, "Ground");
		CloneList2.Add(Base2);
		CloneBody Base3 = new CloneBody (1, 3, "G_forestlane1_3", 0f, "Ground");
		CloneList2.Add(Base3);
		CloneBody Base4 = new CloneBody (1, 3, "G_forestskull1_3", 0f, "Ground");
		CloneList2.Add(Base4);
		CloneBody Base5 = new CloneBody (1, 3, "G_forestskull2_3", 0f, "Ground");
		CloneList2.Add(Base5);

		CloneBody Base6 = new CloneBody (2, 4, "W_ancestralgrave_3", 0f, "Wall_0");
		CloneList2.Add(Base6);
		CloneBody Base7 = new CloneBody (2, 4, "W_bar_3", 0f, "Wall_3");
		CloneList2.Add(Base7);
		CloneBody Base8 = new CloneBody (2, 4, "W_bloodyhouse_3", 0f, "Wall_0");
		CloneList2.Add(Base8);
		CloneBody Base9 = new CloneBody (2, 4, "W_evilcave_3", 0f, "Wall_0");
		CloneList2.Add(Base9);
		CloneBody Base10 = new CloneBody (2, 4, "W_forestlake1_3", 0f, "Wall_0");
		CloneList2.Add(Base10);
		CloneBody Base11 = new CloneBody (2, 4, "W_forestrock1_3", 0f, "Wall_0");
		CloneList2.Add(Base11);
		CloneBody Base12 = new CloneBody (2, 4, "W_foresttree1_3", 0f, "Wall_0");
		CloneList2.Add(Base12);
		CloneBody Base13 = new CloneBody (2, 4, "W_wolfhall_3", 0f, "Wall_0");
		CloneList2.Add(Base13);
		CloneBody Base14 = new CloneBody (2, 4, "fire_3", 0f, "Wall_3");
		CloneList2.Add(Base14);

		CloneBody Base15 = new CloneBody (1, 3, "E_forestconnor_3", 0f, "Ground");
		CloneList2.Add(Base15);
		CloneBody Base16 = new CloneBody (1, 3, "E_forestporal1_3", 0f, "Ground");
		CloneList2.Add(Base16);
		CloneBody Base17 = new CloneBody (1, 3, "E_forestshadow1_3", 0f, "Ground");
		CloneList2.Add(Base17);
	}

	/// <summary>
	/// Fourth tab. Every name ends in _4, which routes saved pieces to mItem4 on load.
	/// </summary>
	void InitDate4(){
		CloneBody Base1 = new CloneBody (1, 1, "G_squareground1_4", 0f, "Ground");
		CloneList3.Add(Base1);
		CloneBody Base2 = new CloneBody (1, 3, "G_squareportal1_4", 0f, "Ground");
		CloneList3.Add(Base2);

		CloneBody Base3 = new CloneBody (2, 4, "W_assasinconference_4", 0f, "Wall_0");
		CloneList3.Add(Base3);
		CloneBody Base4 = new CloneBody (2, 4, "W_bodyburnerhouse_4", 0f, "Wall_0");
		CloneList3.Add(Base4);
		CloneBody Base5 = new CloneBody (2, 4, "W_clownpark_4", 0f, "Wall_0");
		CloneList3.Add(Base5);
		CloneBody Base6 = new CloneBody (2, 4, "W_reddragon_4", 0f, "Wall_0");
		CloneList3.Add(Base6);
		CloneBody Base7 = new CloneBody (2, 4, "W_squarearch1_4", 0f, "Wall_0");
		CloneList3.Add(Base7);
		CloneBody Base8 = new CloneBody (2, 4, "W_squarearch2_4", 0f, "Wall_0");
		CloneList3.Add(Base8);
		CloneBody Base9 = new CloneBody (2, 4, "W_squarearch3_4", 0f, "Wall_0");
		CloneList3.Add(Base9);
		CloneBody Base10 = new CloneBody (2, 4, "W_squarearch4_4", 0f, "Wall_0");
		CloneList3.Add(Base10);
		CloneBody Base11 = new CloneBody (2, 4, "W_squarepool_4", 0f, "Wall_3");
		CloneList3.Add(Base11);
		CloneBody Base12 = new CloneBody (2, 5, "W_arena_4", 0f, "Wall_0");
		CloneList3.Add(Base12);
		CloneBody Base13 = new CloneBody (2, 5, "W_Gatewall_4", 0f, "Wall_0");
		CloneList3.Add(Base13);

		CloneBody Base14 = new CloneBody (1, 3, "E_squareportal2_4", 0f, "Ground");
		CloneList3.Add(Base14);
		CloneBody Base15 = new CloneBody (1, 3, "E_squareportal3_4", 0f, "Ground");
		CloneList3.Add(Base15);
		CloneBody Base16 = new CloneBody (1, 3, "E_squareportal4_4", 0f, "Ground");
		CloneList3.Add(Base16);
		CloneBody Base17 = new CloneBody (1, 3, "E_squareportal5_4", 0f, "Ground");
		CloneList3.Add(Base17);
		CloneBody Base18 = new CloneBody (1, 3, "E_squareportal6_4", 0f, "Ground");
		CloneList3.Add(Base18);
		CloneBody Base19 = new CloneBody (1, 3, "E_squareportal7_4", 0f, "Ground");
		CloneList3.Add(Base19);
		CloneBody Base20 = new CloneBody (1, 3, "E_squareportal8_4", 0f, "Ground");
		CloneList3.Add(Base20);
	}

	/// <summary>
	/// Fifth tab. Every name ends in _5, which routes saved pieces to mItem5 on load.
	/// </summary>
	void InitDate5(){
		CloneBody Base1 = new CloneBody (1, 3, "G_chaosaltar_5", 0f, "Ground");
		CloneList4.Add(Base1);
		CloneBody Base2 = new CloneBody (1, 1, "G_islandground_5", 0f, "Ground");
		CloneList4.Add(Base2);
		CloneBody Base3 = new CloneBody (2, 4, "W_deathtemple_5", 0f, "Wall_0");
		CloneList4.Add(Base3);
		CloneBody Base4 = new CloneBody (2, 4, "W_dirtytemple_5", 0f, "Wall_0");
		CloneList4.Add(Base4);
		CloneBody Base5 = new CloneBody (2, 4, "W_flametemple_5", 0f, "Wall_0");
		CloneList4.Add(Base5);
		CloneBody Base6 = new CloneBody (1, 3, "W_islandkeel_5", 0f, "Ground");
		CloneList4.Add(Base6);
		CloneBody Base7 = new CloneBody (2, 4, "W_islandmagma1_5", 0f, "Wall_3");
		CloneList4.Add(Base7);
		CloneBody Base8 = new CloneBody (2, 4, "W_islandmagma2_5", 0f, "Wall_3");
		CloneList4.Add(Base8);
		CloneBody Base9 = new CloneBody (2, 4, "W_islandmagma3_5", 0f, "Wall_3");
		CloneList4.Add(Base9);
		CloneBody Base10 = new CloneBody (2, 4, "W_islandmagma4_5", 0f, "Wall_3");
		CloneList4.Add(Base10);
		CloneBody Base11 = new CloneBody (2, 4, "W_islandpillar_5", 0f, "Wall_0");
		CloneList4.Add(Base11);
		CloneBody Base12 = new CloneBody (2, 4, "W_islandskull_5", 0f, "Wall_0");
		CloneList4.Add(Base12);

		CloneBody Base13 = new CloneBody (1, 3, "T_islandbridge_5", 0f, "Ground");
		CloneList4.Add(Base13);
		CloneBody Base14 = new CloneBody (1, 3, "E_hiogguang_5", 0f, "Ground");
		CloneList4.Add(Base14);
		CloneBody Base15 = new CloneBody (1, 3, "E_magicball_5", 0f, "Ground");
		CloneList4.Add(Base15);
		CloneBody Base16 = new CloneBody (1, 3, "E_redlight_5", 0f, "Ground");
		CloneList4.Add(Base16);
	}

	/// <summary>
	/// Sixth tab. Every name ends in _6, which routes saved pieces to mItem6 on load.
	/// </summary>
	void InitDate6(){
		CloneBody Base1 = new CloneBody (1, 1, "G_streetground1_6", 0f, "Ground");
		CloneList5.Add(Base1);
		CloneBody Base2 = new CloneBody (1, 3, "G_streetlane1_6", 0f, "Ground");
		CloneList5.Add(Base2);

		CloneBody Base3 = new CloneBody (2, 4, "W_darkcastle_6", 0f, "Wall_0");
		CloneList5.Add(Base3);
		CloneBody Base4 = new CloneBody (2, 4, "W_deathtomb_6", 0f, "Wall_0");
		CloneList5.Add(Base4);
		CloneBody Base5 = new CloneBody (2, 4, "W_lab_6", 0f, "Wall_0");
		CloneList5.Add(Base5);
		CloneBody Base6 = new CloneBody (2, 4, "W_shadowtower_6", 0f, "Wall_0");
		CloneList5.Add(Base6);
		CloneBody Base7 = new CloneBody (2, 4, "W_streetbone_6", 0f, "Wall_3");
		CloneList5.Add(Base7);
		CloneBody Base8 = new CloneBody (2, 4, "W_streettomb1_6", 0f, "Wall_0");
		CloneList5.Add(Base8);
		CloneBody Base9 = new CloneBody (2, 4, "W_streettomb2_6", 0f, "Wall_0");
		CloneList5.Add(Base9);
		CloneBody Base10 = new CloneBody (2, 4, "W_streettree_6", 0f, "Wall_0");
		CloneList5.Add(Base10);
		CloneBody Base11 = new CloneBody (2, 4, "W_tomb3_6", 0f, "Wall_0");
		CloneList5.Add(Base11);

		CloneBody Base12 = new CloneBody (1, 3, "E_streetportal1_6", 0f, "Ground");
		CloneList5.Add(Base12);
		CloneBody Base13 = new CloneBody (1, 3, "E_streetportal2_6", 0f, "Ground");
		CloneList5.Add(Base13);
		CloneBody Base14 = new CloneBody (1, 3, "E_streetshadow1_6", 0f, "Ground");
		CloneList5.Add(Base14);
		CloneBody Base15 = new CloneBody (1, 3, "E_streetshadow2_6", 0f, "Ground");
		CloneList5.Add(Base15);
	}

	/// <summary>
	/// Effect catalog. The first three entries use the two-argument constructor and keep whatever
	/// it sets. The rest pass a third argument and then override durable, IntervalTime, keepTime,
	/// openType or EffectType directly. btnESubmit can change these values on each placed copy.
	/// </summary>
	void InitDateE(){
		EControl e = new EControl("base",5);
		CloneListE.Add(e);

		EControl e1 = new EControl("basic",5);
		CloneListE.Add(e1);

		EControl e2 = new EControl("basicfire",5);
		CloneListE.Add(e2);

		EControl e3 = new EControl("bow",6,1006);
		e3.durable = -1;
		e3.IntervalTime = 3;
		e3.openType = 1;
		e3.EffectType = -1;
		CloneListE.Add(e3);

		EControl e4 = new EControl("firegl",6,1000);
		e4.durable = -1;
		e4.IntervalTime = 3;
		e4.openType = 1;
		e4.EffectType = -1;
		CloneListE.Add(e4);

		EControl e5 = new EControl("minigun",6,1007);
		e5.durable = -1;
		e5.IntervalTime = 3;
		e5.openType = 1;
		e5.EffectType = -1;
		CloneListE.Add(e5);

		EControl e6 = new EControl("mine",6,1008);
		e6.durable = 1;
		CloneListE.Add(e6);

		EControl e7 = new EControl("ice000",6,1003);
		e7.durable = -1;
		e7.IntervalTime = -1;
		e7.keepTime = -1;
		CloneListE.Add(e7);

		EControl e8 = new EControl("lava000",6,1004);
		e8.durable = -1;
		e8.IntervalTime = -1;
		e8.keepTime = -1;
		CloneListE.Add(e8);

		EControl e9 = new EControl("poison000",6,1001);
		e9.durable = -1;
		e9.IntervalTime = -1;
		e9.keepTime = -1;
		CloneListE.Add(e9);

		EControl e10 = new EControl("slug000",6,1005);
		e10.durable = -1;
		e10.IntervalTime = -1;
		e10.keepTime = -1;
		CloneListE.Add(e10);

		EControl e11 = new EControl("spider000",6,1002);
		e11.IntervalTime = 8;
		e11.durable = -1;
		e11.keepTime = 3;
		CloneListE.Add(e11);
	}

	/// <summary>
	/// The trigger list gets a single item, built from this one entry.
	/// </summary>
	void InitDateT(){
		TriggerBase t1 = new TriggerBase ("trap", 5);
		t1.CD = -1;
		t1.CombatLay = -1;
		t1.Type = 1;
		t1.value = -1;
		CloneListT.Add (t1);
	}
	/// <summary>
	/// Shows the held object in the map panel. Each input's value is emptied and its defaultText
	/// set to the current value, so the field shows that value as a placeholder. btnSubmit treats
	/// an empty field as "keep", so nothing changes unless the user types. For example, an object
	/// at x = 40 shows a placeholder of "40", and submitting with the field empty keeps 40.
	/// </summary>
	public void refreshUI(){
		if(tager != null){
			mCurObjName.GetComponent<UILabel>().text = tager.name;
			mInputX.GetComponent<UIInput>().value = string.Empty;
			mInputY.GetComponent<UIInput>().value = string.Empty;
			mInputW.GetComponent<UIInput>().value = string.Empty;
			mInputH.GetComponent<UIInput>().value = string.Empty;
			mInputX.GetComponent<UIInput>().defaultText = tager.gameObject.transform.localPosition.x.ToString ();
			mInputY.GetComponent<UIInput>().defaultText = tager.gameObject.transform.localPosition.y.ToString ();
			mInputW.GetComponent<UIInput>().defaultText = tager.gameObject.GetComponent<UISprite>().width.ToString ();
			mInputH.GetComponent<UIInput>().defaultText = tager.gameObject.GetComponent<UISprite>().height.ToString ();
			// Only Matter pieces have a map id, taken from the part of the name after the first
			// underscore: "Matter_12" shows "12". The map-id field is hidden for everything else.
			if(tager.gameObject.name.StartsWith("Matter")){
				mInputMapID.SetActive(true);
				mInputMapID.GetComponent<UIInput>().value = string.Empty;
				mInputMapID.GetComponent<UIInput>().defaultText = tager.gameObject.name.Split('_')[1];
			} else {
				mInputMapID.SetActive(false);
			}
		}else{
			// With nothing held, the label reads "null" and the placeholders are cleared. Typed
			// values are left as they are, and the map-id field keeps its current visibility.
			mCurObjName.GetComponent<UILabel>().text = "null";
			mInputX.GetComponent<UIInput>().defaultText = string.Empty ;
			mInputY.GetComponent<UIInput>().defaultText = string.Empty ;
			mInputW.GetComponent<UIInput>().defaultText = string.Empty;
			mInputH.GetComponent<UIInput>().defaultText = string.Empty;
			mInputMapID.GetComponent<UIInput>().defaultText = string.Empty ;
		}
	}

	/// <summary>
	/// Shows the held effect or trigger. Both input groups are hidden first, and then only the
	/// group matching the component found on the object or a child is shown. An object carrying
	/// both components shows only the effect group.
	/// </summary>
	public void refreshEffectUI(){
		if(tager != null){
			mCurObjName.GetComponent<UILabel>().text = tager.name;
			mInput_E.SetActive(false);
			mInput_T.SetActive(false);
			if(tager.GetComponentInChildren<OneEffect> () != null){
				mInput_E.SetActive(true);
				// The fields are read through a new EControl built from the component's mEcontrol.
				// They are only displayed here; nothing is written back.
				EControl template = new EControl(tager.GetComponentInChildren<OneEffect> ().mEcontrol);
				mInputEcid.GetComponent<UIInput> ().value = string.Empty;
				mInputEcd.GetComponent<UIInput> ().value = string.Empty;
				mInputEdurable.GetComponent<UIInput> ().value = string.Empty;
				mInputEkeeptime.GetComponent<UIInput> ().value = string.Empty;
				mInputEopen.GetComponent<UIInput> ().value = string.Empty;
				mInputEtype.GetComponent<UIInput> ().value = string.Empty;
				mInputEeid.GetComponent<UIInput> ().value = string.Empty;
				mInputEcid.GetComponent<UIInput>().defaultText = template.ControlId.ToString();
				mInputEcd.GetComponent<UIInput>().defaultText = template.IntervalTime.ToString();
				mInputEdurable.GetComponent<UIInput>().defaultText = template.durable.ToString();
				mInputEkeeptime.GetComponent<UIInput>().defaultText = template.keepTime.ToString();
				mInputEopen.GetComponent<UIInput>().defaultText = template.openType.ToString();
				mInputEtype.GetComponent<UIInput>().defaultText = template.EffectType.ToString();
				mInputEeid.GetComponent<UIInput>().defaultText = template.EffectId.ToString();
			}else if(tager.GetComponentInChildren<OneTrigger> () != null){
				mInput_T.SetActive(true);
				TriggerBase template = new TriggerBase(tager.GetComponentInChildren<OneTrigger> ().mTrigger);
				mInputTactive.GetComponent<UIInput> ().value = string.Empty;
				mInputTcd.GetComponent<UIInput> ().value = string.Empty;
				mInputTdelay.GetComponent<UIInput> ().value = string.Empty;
				mInputTeid.GetComponent<UIInput> ().value = string.Empty;
				mInputTid.GetComponent<UIInput> ().value = string.Empty;
				mInputTlay.GetComponent<UIInput> ().value = string.Empty;
				mInputTtype.GetComponent<UIInput> ().value = string.Empty;
				mInputTvalue.GetComponent<UIInput> ().value = string.Empty;
				mInputTactive.GetComponent<UIInput>().defaultText = template.active.ToString();
				mInputTcd.GetComponent<UIInput>().defaultText = template.CD.ToString();
				mInputTdelay.GetComponent<UIInput>().defaultText = template.delay.ToString();
				mInputTeid.GetComponent<UIInput>().defaultText = template.EffectID.ToString();
				mInputTid.GetComponent<UIInput>().defaultText = template.id.ToString();
				mInputTlay.GetComponent<UIInput>().defaultText = template.CombatLay.ToString();
				mInputTtype.GetComponent<UIInput>().defaultText = template.Type.ToString();
				mInputTvalue.GetComponent<UIInput>().defaultText = template.value.ToString();
			}
	}else{
		// With nothing held, the label reads "null" and every effect and trigger placeholder is
		// cleared, while both input groups keep their current visibility.
		mCurObjName.GetComponent<UILabel>().text = "null";
		mInputEcid.GetComponent<UIInput>().defaultText = string.Empty ;
		mInputEcd.GetComponent<UIInput>().defaultText = string.Empty ;
		mInputEdurable.GetComponent<UIInput>().defaultText = string.Empty ;
		mInputEkeeptime.GetComponent<UIInput>().defaultText = string.Empty ;
		mInputEopen.GetComponent<UIInput>().defaultText = string.Empty ;
		mInputEtype.GetComponent<UIInput>().defaultText = string.Empty ;
		mInputEeid.GetComponent<UIInput>().defaultText = string.Empty ;
		mInputTactive.GetComponent<UIInput>().defaultText = string.Empty ;
		mInputTcd.GetComponent<UIInput>().defaultText = string.Empty ;
		mInputTdelay.GetComponent<UIInput>().defaultText = string.Empty ;
		mInputTeid.GetComponent<UIInput>().defaultText = string.Empty ;
		mInputTid.GetComponent<UIInput>().defaultText = string.Empty ;
		mInputTlay.GetComponent<UIInput>().defaultText = string.Empty ;
		mInputTtype.GetComponent<UIInput>().defaultText = string.Empty ;
		mInputTvalue.GetComponent<UIInput>().defaultText = string.Empty ;

	}
	}
	/// <summary>
	/// Shows the held monster's OneMonster fields as placeholders, following the same pattern as
	/// refreshUI. The held object must carry OneMonster itself; otherwise GetComponent returns null
	/// and the first read throws. Unlike the other refresh methods, it leaves the object-name label
	/// alone.
	/// </summary>
	public void refreshMonsterUI(){
		if(tager != null){
			mInputMID.GetComponent<UIInput>().value = string.Empty;
			mInputWID.GetComponent<UIInput>().value = string.Empty;
			mInputType.GetComponent<UIInput>().value = string.Empty;
			mInputNPC.GetComponent<UIInput>().value = string.Empty;
			mInputWD.GetComponent<UIInput>().value = string.Empty;
			mInputJY.GetComponent<UIInput>().value = string.Empty;
			mInputDH.GetComponent<UIInput>().value = string.Empty;
			mInputID.GetComponent<UIInput>().value = string.Empty;
			mInputDef.GetComponent<UIInput>().value = string.Empty;

			mInputMID.GetComponent<UIInput>().defaultText = tager.gameObject.GetComponent<OneMonster>().MID.ToString ();
			mInputWID.GetComponent<UIInput>().defaultText = tager.gameObject.GetComponent<OneMonster>().WID.ToString ();
			mInputType.GetComponent<UIInput>().defaultText = tager.gameObject.GetComponent<OneMonster>().type.ToString ();
			mInputNPC.GetComponent<UIInput>().defaultText = tager.gameObject.GetComponent<OneMonster>().NPC.ToString ();
			mInputWD.GetComponent<UIInput>().defaultText = tager.gameObject.GetComponent<OneMonster>().WD.ToString ();
			mInputJY.GetComponent<UIInput>().defaultText = tager.gameObject.GetComponent<OneMonster>().JY.ToString ();
			mInputDH.GetComponent<UIInput>().defaultText = tager.gameObject.GetComponent<OneMonster>().DH.ToString ();
			mInputID.GetComponent<UIInput>().defaultText = tager.gameObject.GetComponent<OneMonster>().index.ToString ();
			mInputDef.GetComponent<UIInput>().defaultText = tager.gameObject.GetComponent<OneMonster>().Def.ToString ();
		}else{
			mInputMID.GetComponent<UIInput>().defaultText = string.Empty ;
			mInputWID.GetComponent<UIInput>().defaultText = string.Empty ;
			mInputType.GetComponent<UIInput>().defaultText = string.Empty ;
			mInputNPC.GetComponent<UIInput>().defaultText = string.Empty ;
			mInputWD.GetComponent<UIInput>().defaultText = string.Empty ;
			mInputJY.GetComponent<UIInput>().defaultText = string.Empty ;
			mInputDH.GetComponent<UIInput>().defaultText = string.Empty ;
			mInputID.GetComponent<UIInput>().defaultText = string.Empty ;
			mInputDef.GetComponent<UIInput>().defaultText = string.Empty ;
		}
	}
	/// <summary>
	/// Single click handler for every button registered in Start, dispatched on the button's name.
	/// Branches that edit the held object also require tager to be non-null, so with nothing held
	/// those clicks match no branch and do nothing.
	/// </summary>
	void ClickBtn(GameObject go){
		if(go.name == "btnSubmit" && tager != null){
			// Empty fields keep the object's current value. X and Y go through int.Parse, so they
			// must be whole numbers; text such as "12.5" throws FormatException before anything is
			// applied. For example, with the object at (40, -20), X typed as 100 and Y left empty,
			// the new position is (100, -20, 0).
			float fx = 0 , fy = 0;
			int fw = 0 , fh = 0;
			if(mInputX.GetComponent<UIInput>().value != string.Empty){
				fx = int.Parse(mInputX.GetComponent<UIInput>().value);
			}else{
				fx = tager.gameObject.transform.localPosition.x;
			}
			if(mInputY.GetComponent<UIInput>().value != string.Empty){
				fy = int.Parse(mInputY.GetComponent<UIInput>().value);
			}else{
				fy = tager.gameObject.transform.localPosition.y;
			}
			if(mInputW.GetComponent<UIInput>().value != string.Empty){
				fw = int.Parse(mInputW.GetComponent<UIInput>().value);
			}else{
				fw = tager.gameObject.GetComponent<UISprite>().width;
			}
			if(mInputH.GetComponent<UIInput>().value != string.Empty){
				fh = int.Parse(mInputH.GetComponent<UIInput>().value);	
			}else{
				fh = tager.gameObject.GetComponent<UISprite>().height;
			}
			tager.gameObject.transform.localPosition = new Vector3(fx,fy,0);
			// Submitting switches ordinary sprites to Tiled, so a new width and height repeat the
			// sprite rather than stretch it. Pieces named Area or Matter keep their type.
			if(!tager.name.StartsWith("Area") && !tager.name.StartsWith("Matter")){
				tager.gameObject.GetComponent<UISprite>().type = UIBasicSprite.Type.Tiled;
			}
			tager.gameObject.GetComponent<UISprite>().width = fw;
			tager.gameObject.GetComponent<UISprite>().height = fh;

			// A Matter piece is renamed from the map-id field, or keeps its current id when the
			// field is empty. For example, "Matter_12" with "7" typed becomes "Matter_7", and
			// refreshUI reads the id back from this name.
			if(tager.gameObject.name.StartsWith("Matter_")){
				string mapid = "0";
				if(mInputMapID.GetComponent<UIInput>().value != string.Empty){
					mapid = mInputMapID.GetComponent<UIInput>().value;
				}else{
					mapid = tager.gameObject.name.Split('_')[1];
				}
				tager.gameObject.name = string.Format("Matter_{0}",mapid);
			}

			// The refresh empties the inputs and shows the new values as placeholders.
			refreshUI();
		}else if(go.name == "btnRotate" && tager != null){
			// Each click adds 90° around z, so four clicks bring the object to 360°.
			tager.gameObject.transform.localEulerAngles += new Vector3(0,0,90);
		}else if(go.name == "btnTiled"&& tager != null){
			// btnTiled and btnSimple set the held sprite's type directly. A later btnSubmit sets
			// Tiled again on ordinary pieces.
			tager.gameObject.GetComponent<UISprite>().type = UIBasicSprite.Type.Tiled;
		}else if(go.name == "btnSimple" && tager != null){
			tager.gameObject.GetComponent<UISprite>().type = UIBasicSprite.Type.Simple;
		}else if(go.name == "btnBigger"){
			// Map zoom is handled by MapCreateManage; this button passes true and btnSmaller
			// passes false.
			MapCreateManage.GetInstance().setBgSize(true);
		}else if(go.name == "btnSmaller"){
			MapCreateManage.GetInstance().setBgSize(false);
		}else if(go.name == "btnSave"){
			// The name length picks the file kind: a map name must be exactly 4 characters and a
			// chapter name exactly 5. Any other length returns at once and leaves the typed name
			// in place. A saved map name also becomes curMapId for later chapter saves.
			if(curType==0){
				string xmlname = mInputXml.GetComponent<UIInput>().value;
				if(xmlname.Length !=4){
					return;
				}
				CreateXML cx = new CreateXML();
				cx.create_Map_xml(getAllObjList(),xmlname);
				curMapId = xmlname;
			}else if(curType == 1){
				// Monster mode and effect mode run the same save: one chapter file holding
				// monsters, triggers and effects together, tagged with curMapId.
				string xmlname = mInputXml.GetComponent<UIInput>().value;
				if(xmlname.Length !=5){
					return;
				}
				CreateXML cx = new CreateXML();
				cx.create_Chapter_xml(getAllMonsterList (),getAllTList(),getAllEList(),xmlname,curMapId);
			}else if(curType ==2){
				string xmlname = mInputXml.GetComponent<UIInput>().value;
				if(xmlname.Length !=5){
					return;
				}
				CreateXML cx = new CreateXML();
				cx.create_Chapter_xml(getAllMonsterList (),getAllTList(),getAllEList(),xmlname,curMapId);
			}
			// Reached only after a save call, because the length checks return early; the name
			// field is then cleared.
			mInputXml.GetComponent<UIInput>().value = string.Empty;
			mInputXml.GetComponent<UIInput>().defaultText = string.Empty;
		}else if(go.name == "btnLoad"){
			// Load uses the typed name as the file name without its .xml extension, and an empty
			// name does nothing. In map mode the name also becomes curMapId, and the map layers
			// are cleared before the map is rebuilt.
			if(curType==0){
				string name = mInputXml.GetComponent<UIInput>().value;
				if(name == string.Empty){
					return;
				}
				curMapId = name;
				resetMap();
				LoadXMLCreateMap(name);
			}else if(curType ==1){
				string name = mInputXml.GetComponent<UIInput>().value;
				if(name == string.Empty){
					return;
				}
				// Monsters and effects share one chapter file, so both are cleared before it is
				// loaded in either mode.
				resetMonster();
				resetEffect();
				LoadXMLCreateMonster(name);
			}else if(curType ==2){
				string name = mInputXml.GetComponent<UIInput>().value;
				if(name == string.Empty){
					return;
				}
				resetMonster();
				resetEffect();
				LoadXMLCreateMonster(name);
			}
		}else if(go.name == "btnHide"){
			// Cycles the mode 0 → 1 → 2 → 0. The monster layer is hidden only in map mode, so
			// monsters stay visible while effects are edited. The button's own label is changed to
			// the text for the new mode.
			GameObject obj = MapCreateManage.GetInstance().getMonsterObj();
			curType++;
			curType = curType % 3;
			if(curType == 0){
				go.GetComponentInChildren<UILabel>().text = "地图";
				mMonsterSetObj.SetActive(false);
				mMapSetObj.SetActive(true);
				mEffectSetObj.SetActive(false);
				obj.SetActive(false);
			}else if(curType ==1){
				go.GetComponentInChildren<UILabel>().text = "怪物";
				mMonsterSetObj.SetActive(true);
				mMapSetObj.SetActive(false);
				mEffectSetObj.SetActive(false);
				obj.SetActive(true);
			}else if(curType == 2){
				go.GetComponentInChildren<UILabel>().text = "地形";
				mMonsterSetObj.SetActive(false);
				mMapSetObj.SetActive(false);
				mEffectSetObj.SetActive(true);
				obj.SetActive(true);
			}
		}else if(go.name == "btnReset"){
			// Clears only the current mode's content; in mode 2 that means effects and triggers,
			// not monsters.
			if(curType == 0){
				resetMap();
			}else if(curType == 1){
				resetMonster();
			}else if(curType == 2){
				resetEffect();
			}
		}else if(go.name == "btnSV1"){
			// Tab buttons: btnSV1 to btnSV6 show the six sprite tabs, btnSVE shows the effect list
			// (ShowSVE(1)) and btnSVT shows the trigger list (ShowSVE(2)).
			ShowSV(1);
		}else if(go.name == "btnSV2"){
			ShowSV(2);
		}else if(go.name == "btnSV3"){
			ShowSV(3);
		}else if(go.name == "btnSV4"){
			ShowSV(4);
		}else if(go.name == "btnSV5"){
			ShowSV(5);
		}else if(go.name == "btnSV6"){
			ShowSV(6);
		}else if(go.name == "btnSVE"){
			ShowSVE(1);
		}else if(go.name == "btnSVT"){
			ShowSVE(2);
		}else if(go.name == "btnMSubmit" && tager != null){
			// Only non-empty monster fields are parsed, each with int.Parse, and written;
			// OneMonster.refresh() is called afterwards.
			if(mInputMID.GetComponent<UIInput>().value != string.Empty){
				tager.gameObject.GetComponent<OneMonster>().MID = int.Parse(mInputMID.GetComponent<UIInput>().value);
			}
			if(mInputWID.GetComponent<UIInput>().value != string.Empty){
				tager.gameObject.GetComponent<OneMonster>().WID = int.Parse(mInputWID.GetComponent<UIInput>().value);
			}
			if(mInputType.GetComponent<UIInput>().value != string.Empty){
				tager.gameObject.GetComponent<OneMonster>().type = int.Parse(mInputType.GetComponent<UIInput>().value);
			}				
			if(mInputNPC.GetComponent<UIInput>().value != string.Empty){
				tager.gameObject.GetComponent<OneMonster>().NPC = int.Parse(mInputNPC.GetComponent<UIInput>().value);
			}	
			if(mInputWD.GetComponent<UIInput>().value != string.Empty){
				tager.gameObject.GetComponent<OneMonster>().WD = int.Parse(mInputWD.GetComponent<UIInput>().value);
			}	
			if(mInputJY.GetComponent<UIInput>().value != string.Empty){
				tager.gameObject.GetComponent<OneMonster>().JY = int.Parse(mInputJY.GetComponent<UIInput>().value);
			}	
			if(mInputDH.GetComponent<UIInput>().value != string.Empty){
				tager.gameObject.GetComponent<OneMonster>().DH = int.Parse(mInputDH.GetComponent<UIInput>().value);
			}				
			if(mInputID.GetComponent<UIInput>().value != string.Empty){
				tager.gameObject.GetComponent<OneMonster>().index = int.Parse(mInputID.GetComponent<UIInput>().value);
			}	
			if(mInputDef.GetComponent<UIInput>().value != string.Empty){
				tager.gameObject.GetComponent<OneMonster>().Def = int.Parse(mInputDef.GetComponent<UIInput>().value);
			}
			tager.gameObject.GetComponent<OneMonster>().refresh();
		}else if(go.name == "btnCreateMonster"){
			// New monsters are cloned from the hidden mMonster template, named "Mons" so that
			// Delete in Update recognises them, and placed at the origin of the monster layer.
			GameObject objp = MapCreateManage.GetInstance().getMonsterObj();
			GameObject obj = GameObject.Instantiate(mMonster) as GameObject;
			obj.name = "Mons";
			obj.transform.parent = objp.transform;
			obj.transform.localScale = Vector3.one;
			obj.transform.localPosition = Vector3.zero;
			// The new monster is added to the list before the index is computed, so Max always
			// sees at least this entry and never an empty sequence, which would throw
			// InvalidOperationException.
			mMonsterList.Add(obj);
			// The index is one past the highest any monster has, so the first monster gets 1 and
			// none repeats after deletions.
			obj.GetComponent<OneMonster>().index = mMonsterList.Max(m => m.GetComponent<OneMonster>().index) + 1;
			obj.GetComponent<OneMonster>().refresh();
		}else if(go.name == "btnShade" && tager != null){
			// Toggles every descendant named Shade and places it one depth below the held object
			// so it draws behind it. The held object itself is included in the search.
			Transform[] list = tager.GetComponentsInChildren<Transform>();
			for(int i =0;i<list.Length;i++){
				if(list[i].name == "Shade"){
					list[i].gameObject.GetComponent<UISprite>().enabled = !list[i].gameObject.GetComponent<UISprite>().enabled;
					list[i].gameObject.GetComponent<UISprite>().depth = tager.GetComponent<UISprite>().depth - 1;
				}
			}
		}else if(go.name == "btnESubmit" && tager != null){
			// Effect fields take precedence, so an object carrying both components is edited as an
			// effect. IntervalTime, durable and keepTime are parsed as float; the other effect
			// fields are parsed as int.
			if(tager.GetComponentInChildren<OneEffect>() != null){
				if(mInputEcd.GetComponent<UIInput>().value != string.Empty){
					tager.GetComponentInChildren<OneEffect>().mEcontrol.IntervalTime = float.Parse(mInputEcd.GetComponent<UIInput>().value);
				}
				if(mInputEcid.GetComponent<UIInput>().value != string.Empty){
					tager.GetComponentInChildren<OneEffect>().mEcontrol.ControlId = int.Parse(mInputEcid.GetComponent<UIInput>().value);
				}
				if(mInputEdurable.GetComponent<UIInput>().value != string.Empty){
					tager.GetComponentInChildren<OneEffect>().mEcontrol.durable = float.Parse(mInputEdurable.GetComponent<UIInput>().value);
				}
				if(mInputEeid.GetComponent<UIInput>().value != string.Empty){
					tager.GetComponentInChildren<OneEffect>().mEcontrol.EffectId = int.Parse(mInputEeid.GetComponent<UIInput>().value);
				}
				if(mInputEkeeptime.GetComponent<UIInput>().value != string.Empty){
					tager.GetComponentInChildren<OneEffect>().mEcontrol.keepTime = float.Parse(mInputEkeeptime.GetComponent<UIInput>().value);
				}
				if(mInputEopen.GetComponent<UIInput>().value != string.Empty){
					tager.GetComponentInChildren<OneEffect>().mEcontrol.openType = int.Parse(mInputEopen.GetComponent<UIInput>().value);
				}
				if(mInputEtype.GetComponent<UIInput>().value != string.Empty){
					tager.GetComponentInChildren<OneEffect>().mEcontrol.EffectType = int.Parse(mInputEtype.GetComponent<UIInput>().value);
				}
			}else if(tager.GetComponentInChildren<OneTrigger>() != null){
				// Trigger fields: CD and delay are parsed as float, EffectID is stored as the raw
				// text, and the rest are parsed as int.
				if(mInputTactive.GetComponent<UIInput>().value != string.Empty){
					tager.GetComponentInChildren<OneTrigger>().mTrigger.active = int.Parse(mInputTactive.GetComponent<UIInput>().value);
				}		
				if(mInputTcd.GetComponent<UIInput>().value != string.Empty){
					tager.GetComponentInChildren<OneTrigger>().mTrigger.CD = float.Parse(mInputTcd.GetComponent<UIInput>().value);
				}	
				if(mInputTdelay.GetComponent<UIInput>().value != string.Empty){
					tager.GetComponentInChildren<OneTrigger>().mTrigger.delay = float.Parse(mInputTdelay.GetComponent<UIInput>().value);
				}	
				if(mInputTeid.GetComponent<UIInput>().value != string.Empty){
					tager.GetComponentInChildren<OneTrigger>().mTrigger.EffectID = mInputTeid.GetComponent<UIInput>().value;
				}	
				if(mInputTid.GetComponent<UIInput>().value != string.Empty){
					tager.GetComponentInChildren<OneTrigger>().mTrigger.id = int.Parse(mInputTid.GetComponent<UIInput>().value);
				}	
				if(mInputTlay.GetComponent<UIInput>().value != string.Empty){
					tager.GetComponentInChildren<OneTrigger>().mTrigger.CombatLay = int.Parse(mInputTlay.GetComponent<UIInput>().value);
				}
				if(mInputTtype.GetComponent<UIInput>().value != string.Empty){
					tager.GetComponentInChildren<OneTrigger>().mTrigger.Type = int.Parse(mInputTtype.GetComponent<UIInput>().value);
				}	
				if(mInputTvalue.GetComponent<UIInput>().value != string.Empty){
					tager.GetComponentInChildren<OneTrigger>().mTrigger.value = int.Parse(mInputTvalue.GetComponent<UIInput>().value);
				}
			}
			// The refresh empties the inputs so the placeholders show the edited values.
			refreshEffectUI();
		}
	}
	/// <summary>
	/// 得到当前场上的对象
	/// </summary>
	/// <returns>The all object list.</returns>
	List<GameObject> getAllObjList(){
		// Collects everything under the body and floor layers for a map save.
		// GetComponentsInChildren returns the root and every active descendant, so the roots are
		// skipped by name, and nested children such as a Shade child end up in the list alongside
		// the pieces.
		List<GameObject> list = new List<GameObject>();
		GameObject objBody = MapCreateManage.GetInstance().getBodyObj();
		GameObject objFloor = MapCreateManage.GetInstance().getFloorObj();
		Transform[] listBody = objBody.GetComponentsInChildren<Transform>();
		Transform[] listFloor = objFloor.GetComponentsInChildren<Transform>();
		foreach(Transform t in listBody){
			if(t.name != "BodyObj"){
				list.Add(t.gameObject);
			}
		}
		foreach(Transform t in listFloor){
			if(t.name != "FloorObj"){
				list.Add(t.gameObject);
			}
		}
		return list;
	}

	public List<ChapterManage.monster>  getAllMonsterList(){
		// Built from mMonsterList rather than from the monster layer, so that list must stay in
		// step with the scene: Delete removes from it and resetMonster clears it.
		List<ChapterManage.monster> listM = new List<ChapterManage.monster> ();
		foreach(GameObject obj in mMonsterList){
			ChapterManage.monster m =  obj.GetComponent<OneMonster>().toMonster();
			listM.Add(m);
		}
		return listM;
	}

	public List<EControl> getAllEList(){
		// Effects are read from the effect layer. Each result is a new EControl made from the
		// component's mEcontrol and then given the object's local position and z rotation, so
		// position and angle come from where the piece sits.
		List<EControl> list = new List<EControl> ();
		OneEffect[] ListE = MapCreateManage.GetInstance ().getEffectObj ().GetComponentsInChildren<OneEffect>();
		foreach(OneEffect item in ListE){
			EControl e = new EControl(item.mEcontrol);
			e.EPos = item.gameObject.transform.localPosition;
			e.rotate = item.gameObject.transform.localEulerAngles.z;
			list.Add(e);
		}
		return list;
	}

	public List<TriggerBase> getAllTList(){
		// Triggers are read the same way, taking their position from the object; no rotation is
		// recorded for them.
		List<TriggerBase> list = new List<TriggerBase> ();
		OneTrigger[] ListT = MapCreateManage.GetInstance ().getTriggerObj ().GetComponentsInChildren<OneTrigger>();
		foreach(OneTrigger item in ListT){
			TriggerBase e = new TriggerBase(item.mTrigger);
			e.position = item.gameObject.transform.localPosition;
			list.Add(e);
		}
		return list;
	}
	/// <summary>
	/// Rebuilds a map from name.xml. Map_XML is cleared first, so maps from an earlier load are not
	/// rebuilt again. The dictionary is read right after StartCoroutine returns, and StartCoroutine
	/// runs the coroutine only up to its first yield before returning, so only what has been stored
	/// by then is used.
	/// </summary>
	void LoadXMLCreateMap(string name){
		Debug.Log (name);
		PublicXml.XMLUtil.GetInstance ().Map_XML.Clear ();
		StartCoroutine (PublicXml.XMLUtil.GetInstance ().loading_Map_xml (string.Format ("{0}.xml", name), 1));
		Dictionary<int,PublicXml.Map> list = PublicXml.XMLUtil.GetInstance ().Map_XML;
		Debug.Log (list.Count);
		PublicXml.Map m = null;
		// Keeps the last map the dictionary enumerates: with several entries only that one is
		// built, and with none nothing is built.
		foreach(PublicXml.Map map in list.Values){
			m = map;
		}
		if(m != null){
			List<PublicXml.Ground> lG = m.ListGround;
			List<PublicXml.Wall> lW = m.ListWall;
			List<PublicXml.Matter> lM = m.ListMatter;

			// Each piece's tab is the number after the last underscore of its picture name:
			// "G_floor3_1" gives 1 and "W_arena_4" gives 4, matching the suffixes in the InitDate
			// catalogs. Shadow ground pictures have no number there, so they go to tab 1 directly.
			foreach(PublicXml.Ground g in lG){
				int portalType = 1;
				if(g.picture.StartsWith("Shadow")){
					portalType = 1;
				}else{
					portalType = int.Parse(g.picture.Split('_')[g.picture.Split('_').Length-1] );
				}
				CreateMapObj(g,null,null,portalType);
			}
			// Walls and matters have no such exception: their picture name must end in a number,
			// or int.Parse throws and the rest of the load stops.
			foreach(PublicXml.Wall g in lW){
				int portalType = int.Parse(g.picture.Split('_')[g.picture.Split('_').Length-1] );
				CreateMapObj(null,g,null,portalType);
			}
			foreach(PublicXml.Matter g in lM){
				int portalType = int.Parse(g.picture.Split('_')[g.picture.Split('_').Length-1] );
				CreateMapObj(null,null,g,portalType);
			}
		}
	}

	/// <summary>
	/// Builds one map piece from exactly one of g, w or m, with the others null, because each
	/// non-null argument rewrites the same copy's name, parent and sprite. i picks the tab template
	/// and must be 1 to 6; any other value leaves group null, and the Instantiate line throws
	/// NullReferenceException.
	/// </summary>
	public void CreateMapObj(PublicXml.Ground g,PublicXml.Wall w,PublicXml.Matter m,int i){
		GameObject group = null;
		if(i == 1){
			group = mItem;
		}else if(i == 2){
			group = mItem2;
		}else if(i == 3){
			group = mItem3;
		}else if(i == 4){
			group = mItem4;
		}else if(i == 5){
			group = mItem5;
		}else if(i == 6){
			group = mItem6;
		}
		// Copies the first UISprite found on the template or its children. Instantiating that
		// object also copies its children, including any Shade child handled below.
		GameObject obj = GameObject.Instantiate (group.GetComponentInChildren<UISprite> ().gameObject) as GameObject;
	
		// Grounds go on the floor layer under the name "Ground". A pictureType of 0 tiles the
		// sprite, 3 shows it once, and any other value keeps the template's type.
		if(g!=null){
			obj.name = "Ground";
			obj.transform.parent = MapCreateManage.GetInstance().getFloorObj().transform;
			obj.GetComponent<UISprite>().spriteName = g.picture;
			if(g.pictureType == 0){
				obj.GetComponent<UISprite>().type = UIBasicSprite.Type.Tiled;
			}else if(g.pictureType == 3){
				obj.GetComponent<UISprite>().type = UIBasicSprite.Type.Simple;
			}
			// MakePixelPerfect runs before the saved width and height are applied, so those
			// override the native size. lenth and weight pass through ToString and int.Parse, so
			// they must print as whole numbers.
			obj.GetComponent<UISprite>().MakePixelPerfect();
			obj.GetComponent<UISprite> ().depth = g.depth;
			obj.transform.localScale = Vector3.one;
			obj.GetComponent<UISprite> ().width = int.Parse(g.lenth.ToString());
			obj.GetComponent<UISprite> ().height = int.Parse(g.weight.ToString()) ;
			obj.transform.localPosition = new Vector3(g.position_X,g.position_Y,0);
			obj.transform.localEulerAngles = new Vector3(0,0, g.rotate);
			// The Shade child mirrors the piece: same sprite and size, one depth lower so it draws
			// behind, and shown only when the saved shadow value is non-zero.
			Transform[] list = obj.GetComponentsInChildren<Transform>();
			for(int j =0;j<list.Length;j++){
				if(list[j].name == "Shade"){
					if(g.shadow == 0){
						list[j].gameObject.GetComponent<UISprite> ().enabled = false;
					} else {
						list[j].gameObject.GetComponent<UISprite> ().enabled = true;
					}
					list[j].gameObject.GetComponent<UISprite> ().spriteName = g.picture;
					list[j].gameObject.GetComponent<UISprite>().MakePixelPerfect();
					list[j].gameObject.transform.localScale = Vector3.one;
					list[j].gameObject.GetComponent<UISprite> ().width = int.Parse(g.lenth.ToString());
					list[j].gameObject.GetComponent<UISprite> ().height = int.Parse(g.weight.ToString()) ;
					list[j].gameObject.GetComponent<UISprite> ().depth = obj.gameObject.GetComponent<UISprite>().depth-1;
				}
			}
		}

		// Walls go on the body layer, named "Wall_" plus wallType, so a wallType of 3 gives
		// "Wall_3".
		if(w != null){
			obj.name = string.Format("Wall_{0}",w.wallType.ToString());
			obj.transform.parent = MapCreateManage.GetInstance().getBodyObj().transform;
			obj.GetComponent<UISprite>().spriteName = w.picture;
			if(w.pictureType == 0){
				obj.GetComponent<UISprite>().type = UIBasicSprite.Type.Tiled;
			}else if(w.pictureType == 3){
				obj.GetComponent<UISprite>().type = UIBasicSprite.Type.Simple;
			}
			obj.GetComponent<UISprite>().MakePixelPerfect();
			obj.GetComponent<UISprite> ().depth = w.depth;
			obj.transform.localScale = Vector3.one;
			obj.GetComponent<UISprite> ().width = int.Parse(w.lenth.ToString());
			obj.GetComponent<UISprite> ().height = int.Parse(w.weight.ToString()) ;
			obj.transform.localPosition = new Vector3(w.position_X,w.position_Y,0);
			obj.transform.localEulerAngles = new Vector3(0,0, w.rotate);
			// Red tint for W_empty_1, matching CloneCurObj.
			if(obj.GetComponent<UISprite>().spriteName == "W_empty_1"){
				obj.GetComponent<UISprite>().color = new Color(1,0,0);
			}
			Transform[] list = obj.GetComponentsInChildren<Transform>();
			for(int j =0;j<list.Length;j++){
				if(list[j].name == "Shade"){
					if(w.shadow == 0){
						list[j].gameObject.GetComponent<UISprite> ().enabled = false;
					} else {
						list[j].gameObject.GetComponent<UISprite> ().enabled = true;
					}
					list[j].gameObject.GetComponent<UISprite> ().spriteName = w.picture;
					list[j].gameObject.GetComponent<UISprite>().MakePixelPerfect();
					list[j].gameObject.transform.localScale = Vector3.one;
					list[j].gameObject.GetComponent<UISprite> ().width = int.Parse(w.lenth.ToString());
					list[j].gameObject.GetComponent<UISprite> ().height = int.Parse(w.weight.ToString()) ;
					list[j].gameObject.GetComponent<UISprite> ().depth = obj.gameObject.GetComponent<UISprite>().depth-1;
				}
			}
		}

		// Matters also go on the body layer, named "Matter_" plus pictureType; that suffix is what
		// refreshUI shows and btnSubmit edits as the map id. They are always shown once, never
		// tiled.
		if(m != null){
			obj.name = string.Format("Matter_{0}",m.pictureType);
			obj.transform.parent = MapCreateManage.GetInstance().getBodyObj().transform;
			obj.GetComponent<UISprite>().spriteName = m.picture;
			obj.GetComponent<UISprite>().type = UIBasicSprite.Type.Simple;
			obj.GetComponent<UISprite>().MakePixelPerfect();
			obj.GetComponent<UISprite> ().depth = m.depth;
			obj.transform.localScale = Vector3.one;
			obj.GetComponent<UISprite> ().width = int.Parse(m.lenth.ToString());
			obj.GetComponent<UISprite> ().height = int.Parse(m.weight.ToString()) ;
			obj.transform.localPosition = new Vector3(m.position_X,m.position_Y,0);
			obj.transform.localEulerAngles = new Vector3(0,0, m.rotate);
			// Any matter using W_door1_1 is tinted green here, while CloneCurObj tints that sprite
			// green only on copies whose name starts with Matter.
			if(obj.GetComponent<UISprite>().spriteName == "W_door1_1"){
				obj.GetComponent<UISprite>().color = new Color(0,1,0);
			}
			Transform[] list = obj.GetComponentsInChildren<Transform>();
			for(int j =0;j<list.Length;j++){
				if(list[j].name == "Shade"){
					if(m.shadow == 0){
						list[j].gameObject.GetComponent<UISprite> ().enabled = false;
					} else {
						list[j].gameObject.GetComponent<UISprite> ().enabled = true;
					}
					list[j].gameObject.GetComponent<UISprite> ().spriteName = m.picture;
					list[j].gameObject.GetComponent<UISprite>().MakePixelPerfect();
					list[j].gameObject.transform.localScale = Vector3.one;
					list[j].gameObject.GetComponent<UISprite> ().width = int.Parse(m.lenth.ToString());
					list[j].gameObject.GetComponent<UISprite> ().height = int.Parse(m.weight.ToString()) ;
					list[j].gameObject.GetComponent<UISprite> ().depth = obj.gameObject.GetComponent<UISprite>().depth-1;
				}
			}
		}
	}

	/// <summary>
	/// Rebuilds monsters, effects and triggers from a chapter file. As with maps, Chapter_XML is
	/// read right after StartCoroutine returns. It is not cleared here, so the caller's
	/// resetMonster and resetEffect are what remove earlier pieces from the scene.
	/// </summary>
	void LoadXMLCreateMonster(string name){
		Debug.Log (name);
		StartCoroutine (PublicXml.XMLUtil.GetInstance ().loading_Chapter_xml (string.Format ("{0}.xml", name), 1));
		ChapterManage.Chapter chapter = PublicXml.XMLUtil.GetInstance ().Chapter_XML;
		Dictionary<int,ChapterManage.monster> listM = chapter.DicMonster ;
		Dictionary<int,EControl> listE = chapter.DicEControl;
		Dictionary<int,TriggerBase> listT = chapter.DicTriggerBase;
		// Each monster is a copy of mMonster named "Mons", added to mMonsterList with its saved ID
		// as its index, so a later btnCreateMonster continues above the highest loaded ID. The
		// route list loads in its own coroutine and may finish after this method returns.
		foreach(ChapterManage.monster m in listM.Values){
			GameObject objp = MapCreateManage.GetInstance().getMonsterObj();
			GameObject obj = GameObject.Instantiate(mMonster) as GameObject;
			obj.name = "Mons";
			obj.transform.parent = objp.transform;
			obj.transform.localScale = Vector3.one;
			mMonsterList.Add (obj);
			OneMonster one = obj.GetComponent<OneMonster> ();
			one.index = m.ID;
			one.MID = m.roleID;
			one.WID = m.weaponID;
			one.WD = m.invincibility;
			one.DH = m.talk;
			one.JY = m.transaction;
			one.NPC = m.npc;
			one.Def = m.DefenceID;
			one.type = m.moveType;
			StartCoroutine(one.LoadPosList(m.routelist));
			obj.transform.localPosition = new Vector3(m.postion_X ,m.postion_Y,0);
			obj.transform.localEulerAngles = new Vector3(0,0,m.rotation);
			obj.GetComponent<OneMonster>().refresh();
		}
		// Effects are copies of the OneEffect object inside the hidden mItemE template. Each is
		// placed from the saved EPos and rotate and initialised with the saved EControl.
		foreach(EControl m in listE.Values){
			GameObject objp = MapCreateManage.GetInstance().getEffectObj();
			GameObject BaseObj = mItemE.GetComponentInChildren<OneEffect> ().gameObject;
			GameObject obj = GameObject.Instantiate(BaseObj) as GameObject;
			obj.name = m.imgname;
			obj.transform.parent = objp.transform;
			obj.transform.localScale = Vector3.one;
			obj.transform.localPosition = m.EPos;
			obj.transform.localEulerAngles = new Vector3(0,0,m.rotate);
			OneEffect one = obj.GetComponent<OneEffect>();
			one.init(m);
			one.gameObject.GetComponent<UISprite>().MakePixelPerfect();
		}
		// Triggers are built the same way from mItemT, with a position only.
		foreach(TriggerBase m in listT.Values){
			GameObject objp = MapCreateManage.GetInstance().getTriggerObj();
			GameObject BaseObj = mItemT.GetComponentInChildren<OneTrigger> ().gameObject;
			GameObject obj = GameObject.Instantiate(BaseObj) as GameObject;
			obj.name = m.picture;
			obj.transform.parent = objp.transform;
			obj.transform.localScale = Vector3.one;
			obj.transform.localPosition = m.position;
			OneTrigger one = obj.GetComponent<OneTrigger>();
			one.init(m);
			one.gameObject.GetComponent<UISprite>().MakePixelPerfect();
		}
	}

	/// <summary>
	/// Destroys everything under the body and floor layers except the roots. Unity destroys at the
	/// end of the frame, and these arrays are taken before any new pieces exist, so a load run
	/// right after this in the same click keeps its new pieces while the old ones go.
	/// </summary>
	void resetMap(){
		GameObject objBody = MapCreateManage.GetInstance().getBodyObj();
		GameObject objFloor = MapCreateManage.GetInstance().getFloorObj();
		Transform[] listBody = objBody.GetComponentsInChildren<Transform>();
		Transform[] listFloor = objFloor.GetComponentsInChildren<Transform>();
		foreach(Transform t in listBody){
			if(t.name != "BodyObj"){
				Destroy(t.gameObject);
			}
		}
		foreach(Transform t in listFloor){
			if(t.name != "FloorObj"){
				Destroy(t.gameObject);
			}
		}
	}

	/// <summary>
	/// Also empties mMonsterList, so saves and the next monster index ignore the destroyed
	/// monsters. The root is spared by its name, MonsterObj.
	/// </summary>
	void resetMonster(){
		GameObject objBody = MapCreateManage.GetInstance().getMonsterObj();
		Transform[] list = objBody.GetComponentsInChildren<Transform>();
		foreach(Transform t in list){
			if(t.name != "MonsterObj"){
				Destroy(t.gameObject);
			}
		}
		mMonsterList.Clear ();
	}

	/// <summary>
	/// Clears the effect and trigger layers, sparing each root by comparing against the root's own
	/// name.
	/// </summary>
	void resetEffect(){
		GameObject objBody = MapCreateManage.GetInstance().getEffectObj();
		GameObject objB = MapCreateManage.GetInstance().getTriggerObj();
		Transform[] list = objBody.GetComponentsInChildren<Transform>();
		foreach(Transform t in list){
			if(t.name != objBody.name){
				Destroy(t.gameObject);
			}
		}
		Transform[] list1 = objB.GetComponentsInChildren<Transform>();
		foreach(Transform t in list1){
			if(t.name != objB.name){
				Destroy(t.gameObject);
			}
		}
	}
	/// <summary>
	/// Shows one of the two right-hand lists: 1 for effects, 2 for triggers. Both are first parked
	/// at (10000, 10000). The chosen one returns to (-280, 0), becomes the scroll view driven by
	/// dragging mBGMOVEE, and has its clip offset zeroed so it starts at its first item. Any other
	/// index leaves both hidden and the drag target unchanged.
	/// </summary>
	void ShowSVE(int index){
		UIDragScrollView uisv = mBGMOVEE.GetComponent<UIDragScrollView> ();
		mScorllViewE.transform.localPosition = new Vector3 (10000, 10000, 0);
		
		mScorllViewT.transform.localPosition = new Vector3 (10000, 10000, 0);
		switch (index) {
		case 1:
			mScorllViewE.transform.localPosition = new Vector3 (-280, 0, 0);
			uisv.scrollView = mScorllViewE.GetComponent<UIScrollView> ();
			mScorllViewE.GetComponent<UIPanel> ().clipOffset = new Vector2 (0, 0);
			break;
		case 2:
			mScorllViewT.transform.localPosition = new Vector3 (-280, 0, 0);
			uisv.scrollView = mScorllViewT.GetComponent<UIScrollView> ();
			mScorllViewT.GetComponent<UIPanel> ().clipOffset = new Vector2 (0, 0);
			break;
		}
	}
	/// <summary>
	/// Shows one of the six sprite tabs in the same way as ShowSVE: all six are parked off-screen,
	/// the chosen one moves to (-280, 0) with its clip offset zeroed, and mBGMOVE's drag is pointed
	/// at it. An index outside 1 to 6 leaves all six hidden.
	/// </summary>
	void ShowSV(int index){
		UIDragScrollView uisv = mBGMOVE.GetComponent<UIDragScrollView> ();
		mScorllView1.transform.localPosition = new Vector3 (10000, 10000, 0);
		mScorllView2.transform.localPosition = new Vector3 (10000, 10000, 0);
		mScorllView3.transform.localPosition = new Vector3 (10000, 10000, 0);
		mScorllView4.transform.localPosition = new Vector3 (10000, 10000, 0);
		mScorllView5.transform.localPosition = new Vector3 (10000, 10000, 0);
		mScorllView6.transform.localPosition = new Vector3 (10000, 10000, 0);
		switch (index) {
		case 1:
			mScorllView1.transform.localPosition = new Vector3 (-280, 0, 0);
			uisv.scrollView = mScorllView1.GetComponent<UIScrollView> ();
			mScorllView1.GetComponent<UIPanel> ().clipOffset = new Vector2 (0, 0);
			break;
		case 2:
			mScorllView2.transform.localPosition = new Vector3 (-280, 0, 0);
			uisv.scrollView = mScorllView2.GetComponent<UIScrollView> ();
			mScorllView2.GetComponent<UIPanel> ().clipOffset = new Vector2 (0, 0);
			break;
		case 3:
			mScorllView3.transform.localPosition = new Vector3 (-280, 0, 0);
			uisv.scrollView = mScorllView3.GetComponent<UIScrollView> ();
			mScorllView3.GetComponent<UIPanel> ().clipOffset = new Vector2 (0, 0);
			break;
		case 4:
			mScorllView4.transform.localPosition = new Vector3 (-280, 0, 0);
			uisv.scrollView = mScorllView4.GetComponent<UIScrollView> ();
			mScorllView4.GetComponent<UIPanel> ().clipOffset = new Vector2 (0, 0);
			break;
		case 5:
			mScorllView5.transform.localPosition = new Vector3 (-280, 0, 0);
			uisv.scrollView = mScorllView5.GetComponent<UIScrollView> ();
			mScorllView5.GetComponent<UIPanel> ().clipOffset = new Vector2 (0, 0);
			break;
		case 6:
			mScorllView6.transform.localPosition = new Vector3 (-280, 0, 0);
			uisv.scrollView = mScorllView6.GetComponent<UIScrollView> ();
			mScorllView6.GetComponent<UIPanel> ().clipOffset = new Vector2 (0, 0);
			break;
		}
	}
	#region 左侧选项生成对象列表数据体
	/// <summary>
	/// Sprite-tab scroll views and their item templates, all found by name in Start. The templates
	/// stay alive after Start because loading clones from them.
	/// </summary>
	GameObject mScorllView1 ;
	GameObject mScorllView2 ;
	GameObject mScorllView3 ;
	GameObject mScorllView4 ;
	GameObject mScorllView5 ;
	GameObject mScorllView6 ;
	GameObject mScorllViewE ;
	GameObject mScorllViewT;
	GameObject mItem;
	GameObject mItem2;
	GameObject mItem3;
	GameObject mItem4;
	GameObject mItem5;
	GameObject mItem6;
	GameObject mItemE;
	GameObject mItemT;
	#endregion

	#region 右侧UI物体
	/// <summary>
	/// Right-hand panel widgets found by name in Start. ClickBtn reads the typed values from the
	/// inputs, and the refresh methods fill their placeholders.
	/// </summary>
	GameObject mBtnESubmit;
	GameObject mInput_T;
	GameObject mInput_E;
	GameObject mInputX;
	GameObject mInputY;
	GameObject mInputW;
	GameObject mInputH;
	GameObject mInputMapID;
	GameObject mInputXml;
	GameObject mBtnSubmit;
	GameObject mBtnRotate;
	GameObject mBtnBigger;
	GameObject mBtnSmaller;
	GameObject mBtnSave;
	GameObject mCurObjName;
	GameObject mBtnLoad;
	GameObject mBtnHide;
	GameObject mBtnReset;
	GameObject mBtnSimple;
	GameObject mBtnTiled;
	GameObject mBtnShade;

	GameObject mBtnMSubmit;
	GameObject mInputMID;
	GameObject mInputWID;
	GameObject mInputType;
	GameObject mMonster;

	GameObject mBtnCreateMonster;
	GameObject mInputNPC;
	GameObject mInputWD;
	GameObject mInputJY;
	GameObject mInputDH;

	GameObject mInputID;
	GameObject mInputDef;
	#endregion

	#region Monster create pos
	/// <summary>
	/// Every monster placed through btnCreateMonster or a chapter load. It is the source for
	/// getAllMonsterList and for the next monster index, so any code that destroys a monster must
	/// also remove it here.
	/// </summary>
	List<GameObject> mMonsterList = new List<GameObject> ();

	#endregion

	#region Effect
	/// <summary>
	/// Effect inputs: value holds typed text, and defaultText shows the held effect's current
	/// value.
	/// </summary>
	GameObject mInputEcd;
	GameObject mInputEcid;
	GameObject mInputEdurable;
	GameObject mInputEkeeptime;
	GameObject mInputEopen;
	GameObject mInputEtype;
	GameObject mInputEeid;
	#endregion

	#region Trigger
	/// <summary>
	/// Trigger inputs, used the same way as the effect inputs; mInputTeid's text is stored without
	/// parsing.
	/// </summary>
	GameObject mInputTactive;
	GameObject mInputTcd;
	GameObject mInputTdelay;
	GameObject mInputTeid;
	GameObject mInputTid;
	GameObject mInputTlay;
	GameObject mInputTtype;
	GameObject mInputTvalue;
	#endregion

	/// <summary>
	/// Drag backgrounds whose UIDragScrollView ShowSV and ShowSVE point at the visible list,
	/// followed by the tab buttons wired to ClickBtn.
	/// </summary>
	GameObject mBGMOVE ;
	GameObject mBGMOVEE ;
	GameObject mBtnSV1 ;
	GameObject mBtnSV2 ;
	GameObject mBtnSV3 ;
	GameObject mBtnSV4 ;
	GameObject mBtnSV5 ;
	GameObject mBtnSV6 ;
	GameObject mBtnSVT ;
	GameObject mBtnSVE ;

}

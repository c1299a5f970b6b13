/*
 * Runs the bag and shop panel: opening it wires up its child widgets, shows the role or shop area
 * and refreshes every BagItem under it, and closing it saves the player's props, stats and
 * position. Picking an item calls refreshItem, which slides in the detail pane and sets UseType
 * from the item's type and the visible area. ClickBtn sends each button press by the clicked
 * object's name; the use button then equips, sells, buys or unequips using UseType and the
 * selected object in tager. InitData must run before any other method because the others read the
 * widget fields it fills.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using PublicXml;

public class PanelBag : MonoBehaviour {
		
	/// <summary>
	/// Set only by InitData, so GetInstance returns null until the panel has been opened at least
	/// once.
	/// </summary>
	protected static PanelBag mInstance;
	public GameObject mRoleArea;
	public GameObject mShopArea;
	public GameObject mItemShow;
	
	public GameObject mBtnBag1;
	public GameObject mBtnBag2;
	public GameObject mBtnBag3;
	public GameObject mBtnBag4;
	public GameObject mBtnShop1;
	public GameObject mBtnShop2;
	public GameObject mBtnShop3;
	public GameObject mBtnShop4;
	public GameObject mBtnClose;
	public GameObject mBtnRole;
	public GameObject mBtnShop;
	public GameObject mBtnUse;
	
	public GameObject mRoleName;
	public GameObject mItemName;
	public GameObject mItemContent;
	public GameObject mItemUse;
	public GameObject SpritePrice;
	public GameObject ItemPrice;
	
	/// <summary>
	/// Written by refreshItem and read only by the BtnUse branch of ClickBtn, so the use button
	/// acts on the last item shown.
	/// </summary>
	int UseType; //0装备，1出售，2购买，3卸载
	
	/// <summary>
	/// Zero-based tab index; ClickBtn compares it with the one-based number in the button name
	/// minus one.
	/// </summary>
	public int curBagPage;
	public int curShopPage;
	
	public prop mRoleP1;
	public prop mRoleP2;
	
	/// <summary>
	/// True while the detail pane is slid down; refreshItem and CloseShow check it so each tween
	/// plays once per open or close.
	/// </summary>
	bool	isShow;
	/// <summary>
	/// The selected item's GameObject, which must carry a BagItem. It is cleared after most actions
	/// so that refreshItem and CloseShow return early.
	/// </summary>
	public	GameObject	tager;

	/// <summary>
	/// Type passed to refreshItem: 0 gives equip or sell, 1 gives buy, 2 gives unload. It is kept
	/// so ClickBtn can re-show the same item after switching areas.
	/// </summary>
	int	curItemType;
	int	curItemIndex;
	
	/// <summary>
	/// Replaced as a whole by LoadBag, and BagList is rebuilt from its values in the dictionary's
	/// enumeration order.
	/// </summary>
	Dictionary<int,prop> BagDic = new Dictionary<int, prop>();
	public List<prop> BagList = new List<prop>();
	
	Dictionary<int,prop> ShopDic = new Dictionary<int, prop>();
	public List<prop> ShopList = new List<prop>();
	
	public List<Commodity> CommodityList = new List<Commodity>();

	public static PanelBag GetInstance(){
		if(mInstance == null){
		}
		return mInstance;
	}

	/// <summary>
	/// Scans this object and its active descendants by exact name. Inactive children are not
	/// returned, so their fields keep their earlier or inspector values. The click wiring below
	/// assumes the shop, close, role, shop and use buttons were found.
	/// </summary>
	public void InitData(){
		mInstance = this;
		Transform[] transformList = gameObject.GetComponentsInChildren<Transform>();
		foreach (Transform trans in transformList) {
			if(trans.name == "RoleArea"){
				mRoleArea = trans.gameObject;
			}else if(trans.name == "ShopArea"){
				mShopArea = trans.gameObject;
			}else if(trans.name == "BtnBag1"){
				mBtnBag1 = trans.gameObject;
			}else if(trans.name == "BtnBag2"){
				mBtnBag2 = trans.gameObject;
			}else if(trans.name == "BtnBag3"){
				mBtnBag3 = trans.gameObject;
			}else if(trans.name == "BtnBag4"){
				mBtnBag4 = trans.gameObject;
			}else if(trans.name == "Shop_1"){
				mBtnShop1 = trans.gameObject;
			}else if(trans.name == "Shop_2"){
				mBtnShop2 = trans.gameObject;
			}else if(trans.name == "Shop_3"){
				mBtnShop3 = trans.gameObject;
			}else if(trans.name == "Shop_4"){
				mBtnShop4 = trans.gameObject;
			}else if(trans.name == "BtnClose"){
				mBtnClose = trans.gameObject;
			}else if(trans.name == "BtnRole"){
				mBtnRole = trans.gameObject;
			}else if(trans.name == "BtnShop"){
				mBtnShop = trans.gameObject;
			}else if(trans.name == "BtnUse"){
				mBtnUse = trans.gameObject;
			}else if(trans.name == "RoleName"){
				mRoleName = trans.gameObject;
			}else if(trans.name == "ItemName"){
				mItemName = trans.gameObject;
			}else if(trans.name == "ItemContent"){
				mItemContent = trans.gameObject;
			}else if(trans.name == "ItemUse"){
				mItemUse = trans.gameObject;
			}else if(trans.name == "ItemShow"){
				mItemShow = trans.gameObject;
			}else if(trans.name == "btnBg"){
				// Every child named btnBg gets the handler, and ClickBtn treats a click on it as
				// closing the panel.
				UIEventListener.Get(trans.gameObject).onClick = ClickBtn;
			}else if(trans.name == "SpritePrice"){
				SpritePrice = trans.gameObject;
			}else if(trans.name == "ItemPrice"){
				ItemPrice = trans.gameObject;
			}
		}

		UIEventListener.Get(mBtnShop1.gameObject).onClick = ClickBtn;
		UIEventListener.Get(mBtnShop2.gameObject).onClick = ClickBtn;
		UIEventListener.Get(mBtnShop3.gameObject).onClick = ClickBtn;
		UIEventListener.Get(mBtnShop4.gameObject).onClick = ClickBtn;

		UIEventListener.Get(mBtnClose.gameObject).onClick = ClickBtn;
		UIEventListener.Get(mBtnRole.gameObject).onClick = ClickBtn;
		UIEventListener.Get(mBtnShop.gameObject).onClick = ClickBtn;
		UIEventListener.Get(mBtnUse.gameObject).onClick = ClickBtn;

		// Each call resets the shop tab highlight and curShopPage to the first page.
		ChangeShopPage(0);

	}

	/// <summary>
	/// Loads the commodity list, then refreshes every BagItem so they show the current data.
	/// </summary>
	void initDate(){
		LoadShop();
		refreshAllUI();
		
	}

	/// <summary>
	/// Only active BagItem components under this panel are refreshed; each one redraws from its own
	/// state.
	/// </summary>
	public void refreshAllUI(){
		BagItem[] items = this.gameObject.GetComponentsInChildren<BagItem>();
		for (int i = 0; i < items.Length; i++) {
			items[i].refreshUI();
		}
	}

	/// <summary>
	/// isOpen true opens the scene, finds widgets again, then shows the role area for type 0 or the
	/// shop area for type 1; any other type leaves both areas as they were. isOpen false saves and
	/// closes.
	/// </summary>
	public void BagControl(bool isOpen,int type){

		if (isOpen) {

			SceneManage.GetInstance ().OpenScene("PanelBag",gameObject.transform);
			InitData();
			if(type == 0){
				mRoleArea.SetActive(true);
				mShopArea.SetActive(false);
			}else if(type == 1){
				mRoleArea.SetActive(false);
				mShopArea.SetActive(true);
			}
			initDate();

		} else {
			HRMusicManager.GetInstance().PlayVoice("Cancel");
			PropUtil.GetInstance ().SaveProp ();
			PlayerUtil.GetInstance().write_player(ServerManage.play);
			// The copy must come before SavePosition, because SavePosition reads chapterId from
			// play0.
			ServerManage.play0 = PlayerUtil.GetInstance().CopyPlay(ServerManage.play);
			
			isShow = false;
			SceneManage.GetInstance().CloseScene("PanelBag");
			//保存玩家的位置
			Vector3 vector = SceneManage.GetInstance().m_UIRole.transform.localPosition;
			// Only x and y of the role's local position are saved; z is dropped.
			ServerManage.SavePosition(new Vector2(vector.x,vector.y), ServerManage.play0.chapterId);
			AchieveCenter.GetInstance().reachCost();
		}


	}

	/// <summary>
	/// Takes the player's propD and propA values as the two role slots.
	/// </summary>
	void LoadRole(){
		mRoleP1 = ServerManage.play.propD;
		mRoleP2 = ServerManage.play.propA;

	}

	void LoadShop(){
		CommodityList = XMLUtil.GetInstance().comlist;
		
		refreshAllUI ();	
	}

	void LoadBag(){
		// Cleared first so repeated page switches do not stack duplicate entries.
		BagList.Clear();
		
		BagDic = PropUtil.GetInstance().getProp();
		foreach (prop p in BagDic.Values) {
			BagList.Add(p);
		}
	}

	/// <summary>
	/// Returns at once when nothing is selected. The pane tween runs from y 0 to y -200 over 0.5
	/// seconds, and only when the pane is not already shown.
	/// </summary>
	public void refreshItem(int type,int index){
		if(tager == null)
			return;

		curItemType = type;
		curItemIndex = index;

		if(!isShow){

		TweenPosition position = mItemShow.GetComponent<TweenPosition>();
		
		position.from = new Vector3(287f,0f,0f);
		position.to = new Vector3(287f,-200f,0f);
		
		position.duration = 0.5f;
		position.ResetToBeginning();
		position.Play();
		
		isShow  = true;

		}
		
		// For type 0, if neither area is active, UseType keeps its previous value.
		if(type == 0){
			if(mRoleArea.activeSelf){
				UseType = 0;
				// Index 1 is the second UISprite found under the use button, so the button needs
				// at least two sprites.
				mBtnUse.GetComponentsInChildren<UISprite>()[1].spriteName = ServerManage.SpriteLanguageFix("Take");
			}else if(mShopArea.activeSelf){
				UseType = 1;
				mBtnUse.GetComponentsInChildren<UISprite>()[1].spriteName = ServerManage.SpriteLanguageFix("Sale");
			}
		}else if(type == 1){
			UseType = 2;
			mBtnUse.GetComponentsInChildren<UISprite>()[1].spriteName = ServerManage.SpriteLanguageFix("Buy");
		}else if(type == 2){
			UseType = 3;
			mBtnUse.GetComponentsInChildren<UISprite>()[1].spriteName = ServerManage.SpriteLanguageFix("Unload");
		}
		mBtnUse.GetComponentsInChildren<UISprite>()[1].MakePixelPerfect();

		// The details come from the selected BagItem's commodity. Quiver and Magazine show current
		// and maximum counts, three consumables show nothing, and any other picture is looked up
		// as a weapon by id.
		Commodity co = tager.GetComponent<BagItem>().curCom;
		mItemName.GetComponent<UILabel>().text = co.name;
		if (co.Picture == "Quiver") {
			mItemUse.GetComponent<UILabel>().text = string.Format( HRLanguageManager.GetTextByKey("PanelBagLabel1"),ServerManage.play.quiver,SetupUtil.GetInstance().getMaxQuiver());
		}else if(co.Picture == "Magazine"){
			mItemUse.GetComponent<UILabel>().text = string.Format( HRLanguageManager.GetTextByKey("PanelBagLabel1"),ServerManage.play.magazine,SetupUtil.GetInstance().getMaxMagazine());
		}else if(co.Picture == "Sprite1"){
			mItemUse.GetComponent<UILabel>().text = string.Empty;
		}else if(co.Picture == "Shieldblast"){
			mItemUse.GetComponent<UILabel>().text = string.Empty;
		}else if(co.Picture == "Shieldenrgy"){
			mItemUse.GetComponent<UILabel>().text = string.Empty;
		}else{
			Weapon wp = PropUtil.GetInstance().getWeapon(co.id);
			mItemUse.GetComponent<UILabel>().text = string.Format( HRLanguageManager.GetTextByKey("PanelBagLabel2"), wp.durable, wp.durable);
		}

		// The price label shows co.number.
		if(co.cost_type == 0){
			SpritePrice.GetComponent<UISprite>().spriteName = "Sprite9";
			SpritePrice.GetComponent<UISprite>().MakePixelPerfect();
			ItemPrice.GetComponent<UILabel>().text = co.number.ToString();
		}else{
			SpritePrice.GetComponent<UISprite>().spriteName = "Sprite9";
			SpritePrice.GetComponent<UISprite>().MakePixelPerfect();
			ItemPrice.GetComponent<UILabel>().text = co.number.ToString();
		}

		mItemContent.GetComponent<UILabel>().text = co.describe;

	}

	/// <summary>
	/// Plays the reverse tween, from y -200 back to y 0, only when the pane is shown.
	/// </summary>
	void CloseShow(){
		
		if(tager == null)
			return;

		if(isShow){
			
			TweenPosition position = mItemShow.GetComponent<TweenPosition>();
			
			position.from = new Vector3(287f,-200f,0f);
			position.to = new Vector3(287f,0f,0f);
			
			position.duration = 0.5f;
			position.ResetToBeginning();
			position.Play();
			
			isShow  = false;
			
		}
		
	}

	/// <summary>
	/// Resets all four bag tabs to the unselected sprite, then highlights one; a page outside 0 to
	/// 3 leaves all four unselected.
	/// </summary>
	void ChangeBagPage(int page){
		
		curBagPage = page;
		
		mBtnBag1.GetComponent<UISprite>().spriteName = "Sprite10";
		mBtnBag2.GetComponent<UISprite>().spriteName = "Sprite10";
		mBtnBag3.GetComponent<UISprite>().spriteName = "Sprite10";
		mBtnBag4.GetComponent<UISprite>().spriteName = "Sprite10";
		
		if(page == 0){
			mBtnBag1.GetComponent<UISprite>().spriteName = "Sprite2";
		}else if(page == 1){
			mBtnBag2.GetComponent<UISprite>().spriteName = "Sprite2";
		}else if(page == 2){
			mBtnBag3.GetComponent<UISprite>().spriteName = "Sprite2";
		}else if(page == 3){
			mBtnBag4.GetComponent<UISprite>().spriteName = "Sprite2";
		}
		
	}
	
	/// <summary>
	/// Same highlight scheme as ChangeBagPage, with the shop tab sprites.
	/// </summary>
	void ChangeShopPage(int page){
		
		curShopPage = page;
		
		mBtnShop1.GetComponent<UISprite>().spriteName = "Sprite8";
		mBtnShop2.GetComponent<UISprite>().spriteName = "Sprite8";
		mBtnShop3.GetComponent<UISprite>().spriteName = "Sprite8";
		mBtnShop4.GetComponent<UISprite>().spriteName = "Sprite8";
		
		if(page == 0){
			mBtnShop1.GetComponent<UISprite>().spriteName = "Sprite5";
		}else if(page == 1){
			mBtnShop2.GetComponent<UISprite>().spriteName = "Sprite5";
		}else if(page == 2){
			mBtnShop3.GetComponent<UISprite>().spriteName = "Sprite5";
		}else if(page == 3){
			mBtnShop4.GetComponent<UISprite>().spriteName = "Sprite5";
		}
		
	}

	void Update () {
	}

	/// <summary>
	/// Branches on go.name, so renaming a widget changes which branch runs.
	/// </summary>
	void ClickBtn(GameObject go){

		if(go.name == "BtnClose"){
			BagControl(false,0);
		}else if(go.name == "btnBg"){
			BagControl(false,0);
		}else if(go.name == "BtnRole"){
			// Reopening goes through BagControl, so InitData and initDate run again before the
			// item is re-shown.
			BagControl(true,0);
			LoadRole();
			refreshItem(curItemType,curItemIndex);
			if(curItemType == 1){
				CloseShow();
			}
		}else if(go.name == "BtnShop"){
			BagControl(true,1);
			refreshItem(curItemType,curItemIndex);
			if(curItemType == 2){
				CloseShow();
			}
			LoadShop();
		}else if(go.name.StartsWith("BtnBag")){
			// For example "BtnBag3" splits on 'g' into "BtnBa" and "3", giving page 3 and tab
			// index 2.
			int page = int.Parse(go.name.Split('g')[1]);
			
			// Clicking the current tab does nothing, which also skips the reload.
			if(curBagPage == page-1){
			return;
			}
			
			ChangeBagPage(page-1);
			
			LoadBag();
			
			// A selected bag item may not exist on the new page, so the pane is closed and the
			// selection cleared.
			if(curItemType == 0){
				CloseShow();
				tager = null;
			}
			
			refreshAllUI ();
			
		}else if(go.name.StartsWith("Shop_")){
			
			// For example "Shop_2" gives page 2 and tab index 1.
			int page = int.Parse(go.name.Split('_')[1]);
			
			if(curShopPage == page-1)
				return;
			
			ChangeShopPage(page-1);
			
			
			if(curItemType == 1){
				CloseShow();
				tager = null;
			}
			refreshAllUI ();
			
		}else if(go.name.StartsWith("BtnUse")){

			// Read before the switch for every UseType; the buy case uses curCom instead.
			prop p = tager.GetComponent<BagItem>().curP;

			switch(UseType){
			case 0:
				Debug.Log("装备 -- "+p.ID);
				HRMusicManager.GetInstance().PlayVoice("Click");
				PropUtil.GetInstance().changeProptoPlayer(p);
				CloseShow();
				tager = null;
				if(PropUtil.GetInstance().isWeapon(p.modelID)) {
					SceneManage.GetInstance().m_UIPanelCombat.m_UIRole.PickWeapon(p);
				} 
				break;
			case 1:
				Debug.Log("出售 -- "+p.ID);
				HRMusicManager.GetInstance().PlayVoice("Sell");
				PropUtil.GetInstance().delProp(p);
				// The sale credits the commodity's number in gold, the same figure refreshItem
				// shows as the price.
				PropUtil.GetInstance().changeGold(tager.GetComponent<BagItem>().curCom.number);
				CloseShow();
				tager = null;
				break;
			case 2:
				Commodity co = tager.GetComponent<BagItem>().curCom;
				Debug.Log(co.id);
				
				// Commodity ids 4 and 5 can be bought only when the wares3 and wares4 setup flags
				// are not 0.
				if(SetupUtil.GetInstance().getSetUpInfo().wares3 == 0 && co.id == 4){
					SceneManage.GetInstance().m_UIPanelCombat.ShowText(HRLanguageManager.GetTextByKey("TEXT17"),"Cancel",0);
					return;
				}if(SetupUtil.GetInstance().getSetUpInfo().wares4 == 0 && co.id == 5){
					SceneManage.GetInstance().m_UIPanelCombat.ShowText(HRLanguageManager.GetTextByKey("TEXT17"),"Cancel",0);
					return;
				}

				// cost_type 0 pays in gold, any other value in diamonds. The quiver and magazine
				// caps are checked before gold is taken, so a full stack costs nothing. With 100
				// gold and a price of 30, changeGold(-30) runs.
				if(co.cost_type == 0){//消耗金币
					if(ServerManage.play.gold >= co.number){

						if(co.Picture == "Quiver" &&
						   ServerManage.play.quiver >= SetupUtil.GetInstance().getMaxQuiver()){
							SceneManage.GetInstance().m_UIPanelCombat.ShowText(HRLanguageManager.GetTextByKey("TEXT10"),"Cancel",0);
							return;
						}else if(co.Picture == "Magazine" &&
						   ServerManage.play.magazine >= SetupUtil.GetInstance().getMaxMagazine()){
							SceneManage.GetInstance().m_UIPanelCombat.ShowText(HRLanguageManager.GetTextByKey("TEXT10"),"Cancel",0);
							return;
						}

						PropUtil.GetInstance().changeGold(-1 * co.number);
					}else{
						SceneManage.GetInstance().m_UIPanelCombat.ShowText(HRLanguageManager.GetTextByKey("TEXT9"),"Cancel",0);
						return;
					}
				}else{
					if(ServerManage.play.diamond >= co.number){
						PropUtil.GetInstance().changeDiamond(-1 * co.number);
					}else{
						SceneManage.GetInstance().m_UIPanelCombat.ShowText(HRLanguageManager.GetTextByKey("TEXT9"),"Cancel",0);
						return;
					}
				}

				// Consumables become a new prop with a fresh ID, a fixed model id and value, and
				// are handed to ThrowAndPick.
				if(co.Picture == "Sprite1"){
					SceneManage.GetInstance().m_UIPanelCombat.Getp = new prop();
					SceneManage.GetInstance().m_UIPanelCombat.Getp.ID = PropUtil.GetInstance().getPropID();
					SceneManage.GetInstance().m_UIPanelCombat.Getp.modelID = 5001;
					SceneManage.GetInstance().m_UIPanelCombat.Getp.vlaue = 3;
					SceneManage.GetInstance().m_UIPanelCombat.ThrowAndPick();
				}else if(co.Picture == "Shieldblast"){
					SceneManage.GetInstance().m_UIPanelCombat.Getp = new prop();
					SceneManage.GetInstance().m_UIPanelCombat.Getp.ID = PropUtil.GetInstance().getPropID();
					SceneManage.GetInstance().m_UIPanelCombat.Getp.modelID = 5003;
					SceneManage.GetInstance().m_UIPanelCombat.Getp.vlaue = 4;
					SceneManage.GetInstance().m_UIPanelCombat.ThrowAndPick();
				}else if(co.Picture == "Shieldenrgy"){
					SceneManage.GetInstance().m_UIPanelCombat.Getp = new prop();
					SceneManage.GetInstance().m_UIPanelCombat.Getp.ID = PropUtil.GetInstance().getPropID();
					SceneManage.GetInstance().m_UIPanelCombat.Getp.modelID = 5004;
					SceneManage.GetInstance().m_UIPanelCombat.Getp.vlaue = 6;
					SceneManage.GetInstance().m_UIPanelCombat.ThrowAndPick();
				}else if(co.Picture == "Quiver"){
					ServerManage.play.quiver = ServerManage.play.quiver + 1;
					mItemUse.GetComponent<UILabel>().text = string.Format( HRLanguageManager.GetTextByKey("PanelBagLabel1"),ServerManage.play.quiver,SetupUtil.GetInstance().getMaxQuiver());
				}else if(co.Picture == "Magazine"){
					ServerManage.play.magazine = ServerManage.play.magazine + 1;
					mItemUse.GetComponent<UILabel>().text = string.Format( HRLanguageManager.GetTextByKey("PanelBagLabel1"),ServerManage.play.magazine,SetupUtil.GetInstance().getMaxMagazine());
				}else
				if(co.id > 3000){
					SceneManage.GetInstance().m_UIPanelCombat.Getp = new prop();
					SceneManage.GetInstance().m_UIPanelCombat.Getp.ID = PropUtil.GetInstance().getPropID();
					SceneManage.GetInstance().m_UIPanelCombat.Getp.modelID = co.id;
					Weapon wp = XMLUtil.GetInstance().GetWeaponByID(co.id);
					SceneManage.GetInstance().m_UIPanelCombat.Getp.vlaue = wp.durable;
					SceneManage.GetInstance().m_UIPanelCombat.ThrowAndPick();
				}
				// Posted after every purchase that passes the checks, so gold and diamond displays
				// can reload.
				NotificationCenter.DefaultCenter().PostNotification(null, "loadGoldAndDemon");
				HRMusicManager.GetInstance().PlayVoice("Buy");

				break;
			case 3:
				HRMusicManager.GetInstance().PlayVoice("Click");
				bool weapon = PropUtil.GetInstance().isWeapon(p.modelID);
				PropUtil.GetInstance().changeProptoBG(p);
				CloseShow();
				tager = null;
				if(weapon) {
					SceneManage.GetInstance().m_UIPanelCombat.m_UIRole.PickWeapon(p);
				} 
				break;
			}
			
			// Reached after any use action that did not return early; the notifications go out and
			// initDate reloads the shop and redraws every item.
			NotificationCenter.DefaultCenter().PostNotification(this, "UpDataWeapon", null);
			NotificationCenter.DefaultCenter().PostNotification(this, "UpdataRole");
			initDate();
		}
	}
}

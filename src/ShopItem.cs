/*
 * Drives one cell of the clothing shop grid. InitData finds the cell's picture and status sprites
 * among its children. refreshData shows the cloth's icon and a locked, unlocked or in-use marker
 * based on ClothUtil's state, and Update highlights the cell while PanelShop's tager points at it.
 * InitData must run before either refreshData overload, since both use the sprites it stores.
 */
using UnityEngine;

public class ShopItem : MonoBehaviour
{
    public int curID;
    UISprite mItemPic;
    UISprite mItemType;

    public void InitData()
    {
        // The search includes this object itself, and when several children share a name the last
        // one found is kept.
        Transform[] ch = GetComponentsInChildren<Transform>();
        for (int i = 0; i < ch.Length; ++i)
        {
            if (ch[i].name == "Sprite")
            {
                mItemPic = ch[i].GetComponent<UISprite>();
            }
            else if (ch[i].name == "SpriteType")
            {
                mItemType = ch[i].GetComponent<UISprite>();
            }           
        }
    }

    public void refreshData(int id)
    {
        curID = id;
        refreshData();
    }

    public void refreshData()
    {
        if (curID != 0)
        {
            // Throws KeyNotFoundException when curID is not in the panel's clothDic.
            PublicXml.cloth mcloth = PanelShop.GetInstance().clothDic[curID];
            mItemPic.spriteName = mcloth.iconname;
            mItemPic.MakePixelPerfect();
            // The background tint is reset to white first, so the darker in-use tint from state 2
            // does not remain after the state changes.
            gameObject.GetComponent<UISprite>().color = new Color(1, 1, 1);

            int state = ClothUtil.GetInstance().GetclothStateByid(curID);
            mItemType.color = new Color(1, 1, 1);

            TweenAlpha myTween = mItemType.gameObject.GetComponent<TweenAlpha>();
            //0 锁住
            //1 解锁
            //2 已使用
            if (state == 0)
            {
                mItemType.spriteName = "locked";
                mItemType.alpha = 1;
                mItemType.gameObject.transform.localPosition = new Vector3(0, 0, 0);
                int curStar = AssessUtil.GetInstance().GetAllStar();
                // A locked cloth whose currencynum is at most the star total blinks: a ping-pong
                // alpha tween from 1 to 0 over 0.5 s is added once and reused on later refreshes.
                if (curStar >= mcloth.currencynum)
                {
                    if (myTween == null)
                    {
                        myTween = mItemType.gameObject.AddComponent<TweenAlpha>();
                        myTween.from = 1;
                        myTween.to = 0;
                        myTween.duration = 0.5f;
                        myTween.style = UITweener.Style.PingPong;
                        myTween.Play();
                    }
                }
                else
                {
                    if (myTween != null)
                    {
                        Destroy(myTween);
                    }
                    mItemType.color = new Color(1, 1, 1);
                    mItemType.alpha = 1;
                }
            }
            else if (state == 1)
            {
                // For an unlocked cloth the marker is hidden by making it fully transparent.
                if (myTween != null)
                {
                    Destroy(myTween);
                }
                mItemType.alpha = 0;
            }
            else if (state == 2)
            {
                if (myTween != null)
                {
                    Destroy(myTween);
                }
                mItemType.spriteName = "greentick";
                mItemType.alpha = 1;
                // The tick is offset to the lower right at (30, -30) and the background takes a
                // grey-blue tint.
                mItemType.gameObject.transform.localPosition = new Vector3(30, -30, 0);
                gameObject.GetComponent<UISprite>().color = new Color(96 / 255.0f, 136 / 255.0f, 150 / 255.0f);
            }
            mItemType.MakePixelPerfect();
        }
        else
        {
            // curID 0 marks an empty cell, shown with no picture and a locked marker.
            mItemPic.spriteName = string.Empty;
            mItemType.spriteName = "locked";
            mItemType.alpha = 1;
            mItemType.MakePixelPerfect();
            mItemType.gameObject.transform.localPosition = new Vector3(0, 0, 0);
        }
    }

    void Update()
    {
        if (PanelShop.GetInstance() != null)
        {
            GameObject tager = PanelShop.GetInstance().tager;
            if (tager == null)
            {
                gameObject.GetComponent<UISprite>().spriteName = "Back9";
            }
            else
            {
                // Cells are matched by object name and parent name, not by reference, so cells
                // need unique names within each parent for the highlight to be correct.
                if (tager.name == gameObject.name && tager.transform.parent.name == gameObject.transform.parent.name)
                {
                    gameObject.GetComponent<UISprite>().spriteName = "Back10";
                }
                else
                {
                    gameObject.GetComponent<UISprite>().spriteName = "Back9";
                }
            }
        }
    }

    void onSelect(GameObject go)
    {
        // Empty cells ignore selection. Otherwise the clicked object is stored as tager, which
        // Update uses for the highlight, and the panel is refreshed.
        if (mItemPic.spriteName == string.Empty)
        {
            return;
        }
        HRMusicManager.GetInstance().PlayVoice("Click");
        PanelShop.GetInstance().tager = go;       
        PanelShop.GetInstance().refreshItemShow();
    }
}

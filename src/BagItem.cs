using System.Collections.Generic;
using UnityEngine;
using PublicXml;
using XMLUtil = PublicXml.XMLUtil;

/// <summary>
/// One cell of PanelBag, told apart by its name: Bag<i> shows the i-th prop of the bag page,
/// Shop<i> the i-th commodity of the shop page (i from 0; the cells of one kind share a parent,
/// whose child count is the page size), Role1 the worn armour and Role2 the worn weapon. The
/// child "Sprite" shows the picture; a click selects the cell in PanelBag.
/// </summary>
public class BagItem : MonoBehaviour
{
    public Commodity curCom;
    public prop curP;
    int type;   // refreshItem's type: 0 bag, 1 shop, 2 worn
    int index;

    public void refreshUI()
    {
        PanelBag bag = PanelBag.GetInstance();
        curCom = null;
        curP = null;
        if (name.StartsWith("Shop"))
        {
            type = 1;
            index = bag.curShopPage * transform.parent.childCount + int.Parse(name.Substring(4));
            if (index < bag.CommodityList.Count)
            {
                curCom = bag.CommodityList[index];
            }
        }
        else if (name.StartsWith("Bag"))
        {
            type = 0;
            index = bag.curBagPage * transform.parent.childCount + int.Parse(name.Substring(3));
            List<prop> props = new List<prop>(PropUtil.GetInstance().getProp().Values);
            if (index < props.Count)
            {
                curP = props[index];
            }
        }
        else
        {
            type = 2;
            index = int.Parse(name.Substring(4));
            curP = index == 1 ? ServerManage.play.propD : ServerManage.play.propA;
        }
        if (curP != null)
        {
            curCom = getCommodity(curP);
            if (curCom == null)
            {
                curP = null;
            }
        }
        foreach (Transform t in GetComponentsInChildren<Transform>())
        {
            if (t.name == "Sprite")
            {
                t.GetComponent<UISprite>().spriteName = curCom == null ? string.Empty : curCom.Picture;
                t.GetComponent<UISprite>().MakePixelPerfect();
            }
        }
        UIEventListener.Get(gameObject).onClick = onSelect;
    }

    /// <summary>
    /// The shop commodity with the prop's picture, or one made from the weapon/armour table (id =
    /// model id, no price); null for an empty slot.
    /// </summary>
    Commodity getCommodity(prop p)
    {
        string picture = null;
        if (XMLUtil.GetInstance().Armor_XML.ContainsKey(p.modelID))
        {
            picture = XMLUtil.GetInstance().Armor_XML[p.modelID].picture;
        }
        else if (XMLUtil.GetInstance().Weapon_XML.ContainsKey(p.modelID))
        {
            picture = XMLUtil.GetInstance().Weapon_XML[p.modelID].picture;
        }
        if (picture == null)
        {
            return null;
        }
        foreach (Commodity co in XMLUtil.GetInstance().comlist)
        {
            if (co.Picture == picture)
            {
                return co;
            }
        }
        Commodity c = new Commodity();
        c.id = p.modelID;
        c.name = string.Empty;
        c.Picture = picture;
        c.describe = string.Empty;
        return c;
    }

    void onSelect(GameObject go)
    {
        if (curCom == null)
        {
            return;
        }
        HRMusicManager.GetInstance().PlayVoice("Click");
        PanelBag.GetInstance().tager = gameObject;
        PanelBag.GetInstance().refreshItem(type, index);
    }
}

/*
 * Dresses a character by filling seven NGUI sprite slots from cloth records. ShowCloth first finds
 * the child sprites by exact name (initData), then blanks and hides every slot (CleanCloth). It
 * then takes a fixed five-ID list for three chapter IDs, or the list from ClothUtil otherwise.
 * Each ID's Cloth_XML record is routed to one slot by its type, and slots that no record names
 * stay empty and transparent. Cloth and CleanCloth rely on the fields that initData fills, so
 * ShowCloth is the entry point that runs them in the needed order.
 */
using UnityEngine;
using PublicXml;
using System.Collections.Generic;
using LitJson;

public class RoleCloth : MonoBehaviour
{

    private UISprite Fly;
    private UISprite Fa1;
    private UISprite Hat;
    private UISprite Or1;
    private UISprite Or2;
    private UISprite Fa2;
    private UISprite Or3;

    /// <summary>
    /// Walks this Transform and its active descendants, keeping the UISprite of the last match for
    /// each name. A slot whose child is not found stays null, and CleanCloth dereferences all seven
    /// fields.
    /// </summary>
    void initData()
    {
        Transform[] trans = this.GetComponentsInChildren<Transform>();
        for (int i = 0; i < trans.Length; i++)
        { 
            if(trans[i].name == "Fly")
            {
                Fly = (UISprite)trans[i].GetComponent(typeof(UISprite));
            }
            else if(trans[i].name == "Fa1")
            {
                Fa1 = (UISprite)trans[i].GetComponent(typeof(UISprite));
            }
            else if (trans[i].name == "Hat")
            {
                Hat = (UISprite)trans[i].GetComponent(typeof(UISprite));
            }
            else if (trans[i].name == "Or1")
            {
                Or1 = (UISprite)trans[i].GetComponent(typeof(UISprite));
            }
            else if (trans[i].name == "Or2") 
            {
                Or2 = (UISprite)trans[i].GetComponent(typeof(UISprite));
            }
            else if (trans[i].name == "Fa2")
            {
                Fa2 = (UISprite)trans[i].GetComponent(typeof(UISprite));
            }
            else if (trans[i].name == "Or3")
            {
                Or3 = (UISprite)trans[i].GetComponent(typeof(UISprite));
            }
        }
    }
    public void ShowCloth()
    {
        initData();
        // Clearing before applying makes every slot that the current list does not name end up
        // hidden, rather than keeping a sprite from an earlier call.
        CleanCloth();

        List<int> ClothID = new List<int>();
        ClothID.Add(11);
        ClothID.Add(13);
        ClothID.Add(59);
        ClothID.Add(74);
        ClothID.Add(95);

        List<int> AllClothID = new List<int>();
        // For chapters 22040, 11130 and 11140 the fixed IDs 11, 13, 59, 74 and 95 replace the list
        // from ClothUtil.
        if (ServerManage.play.chapterId == 22040 || ServerManage.play.chapterId == 11130 || ServerManage.play.chapterId == 11140)
        {
            AllClothID = ClothID;
        }
        else
        {
            AllClothID = ClothUtil.GetInstance().GetAllcloth();
        }
        for (int i = 0; i < AllClothID.Count;i++ )
        {
            int id = AllClothID[i];
            // An ID missing from Cloth_XML ends the whole method, so IDs after it are not applied
            // while the ones before it stay shown.
            if (!XMLUtil.GetInstance().Cloth_XML.ContainsKey(id))
            { 
                return;
            }
            cloth Myc = XMLUtil.GetInstance().Cloth_XML[id];

            Cloth(Myc);
        }
    }
    /// <summary>
    /// Picks the slot by type: 1 Fly, 2 Fa1, 3 Fa2, 4 Hat, 5 to 7 Or1 to Or3; any other type
    /// changes nothing. Alpha 1 undoes the hiding done by CleanCloth, depth comes from the record's
    /// layer so overlapping pieces stack in order, and MakePixelPerfect resizes the sprite to its
    /// image. If two records share a type, the later one wins.
    /// </summary>
    void Cloth(cloth c)
    {
        switch (c.type)
        {
            case 1:
                Fly.spriteName = c.picname;
                Fly.alpha = 1;
                Fly.depth = c.layer;
                Fly.MakePixelPerfect();
                break;
            case 2:
                Fa1.spriteName = c.picname;
                Fa1.alpha = 1;
                Fa1.depth = c.layer;
                Fa1.MakePixelPerfect();
                break;
            case 3:
                Fa2.spriteName = c.picname;
                Fa2.alpha = 1;
                Fa2.depth = c.layer;
                Fa2.MakePixelPerfect();
                break;
            case 4:
                Hat.spriteName = c.picname;
                Hat.alpha = 1;
                Hat.depth = c.layer;
                Hat.MakePixelPerfect();
                break;
            case 5:
                Or1.spriteName = c.picname;
                Or1.alpha = 1;
                Or1.depth = c.layer;
                Or1.MakePixelPerfect();
                break;
            case 6:
                Or2.spriteName = c.picname;
                Or2.alpha = 1;
                Or2.depth = c.layer;
                Or2.MakePixelPerfect();
                break;
            case 7:
                Or3.spriteName = c.picname;
                Or3.alpha = 1;
                Or3.depth = c.layer;
                Or3.MakePixelPerfect();
                break;
        
            default:
                break;
        }
    }
    /// <summary>
    /// Resets all seven slots to no sprite and alpha 0, so each slot shows nothing until Cloth
    /// fills it.
    /// </summary>
    void CleanCloth()
    {
        Fly.spriteName = string.Empty;
        Fa1.spriteName =string.Empty;
        Hat.spriteName =string.Empty;
        Or1.spriteName =string.Empty;
        Or2.spriteName =string.Empty;
        Or3.spriteName =string.Empty;
        Fa2.spriteName =string.Empty;
        Fly.alpha = 0;
        Fa1.alpha =0;
        Hat.alpha =0;
        Or1.alpha =0;
        Or2.alpha =0;
        Or3.alpha =0;
        Fa2.alpha =0;
       
        
    }
}

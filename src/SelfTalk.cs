/*
 * Fills a dialogue bubble from a Dialogue record. Both methods are coroutines that find the
 * avatar, text and background children by name. InitLabel then types the text one character per
 * interval and resizes the background to the printed text at each step. As iterator methods, they
 * do nothing until run with StartCoroutine or otherwise enumerated.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SelfTalk : MonoBehaviour
{
    //对话数据
    public PublicXml.Dialogue Dialogue0;
    //头像
    public UISprite SpriteShow;
    //对话内容
    public UILabel LabelContent;
    //气泡背景
    public UISprite SpriteBack;
    //对话间隔时间
    public float time = 0.05f;
    //初始化对话气泡数据
    public IEnumerator InitData(PublicXml.Dialogue dialogue0)
    {
        //气泡名字为对话ID+0
        this.name = dialogue0.DialogID + "0";
        // The object's name becomes DialogID followed by "0", e.g. dialogue 15 is named "150".
        Dialogue0 = dialogue0;
        Transform[] trans = this.gameObject.GetComponentsInChildren<Transform>();
        for (int i = 0; i < trans.Length; i++)
        {
            //头像
            if (trans[i].name == "SpriteShow")
            {
                // The avatar sprite is chosen by the RoleID text and then set to its native size.
                SpriteShow = trans[i].GetComponent<UISprite>();
                //头像编号为RoleID
                SpriteShow.spriteName = Dialogue0.RoleID.ToString();
                //头像大小原图
                SpriteShow.MakePixelPerfect();
            }
            //对话内容
            else if (trans[i].name == "LabelContent")
            {
                LabelContent = trans[i].GetComponent<UILabel>();
                LabelContent.text = string.Empty;
            }
            //背景
            else if (trans[i].name == "SpriteBack")
            {
                // LabelContent was emptied above, so the background width set after this loop is
                // the empty text's width plus 100.
                SpriteBack = trans[i].GetComponent<UISprite>();
            }
        }
        //设置背景大小为文字大小+100
        SpriteBack.width = (int)LabelContent.printedSize.x + 100;
        yield return 1;
    }
    //初始化对话标签数据
    public IEnumerator InitLabel(PublicXml.Dialogue dialogue0)
    {
        //气泡名字为对话ID+0
        this.name = dialogue0.DialogID + "0";
        Dialogue0 = dialogue0;
        Transform[] trans = this.gameObject.GetComponentsInChildren<Transform>();
        for (int i = 0; i < trans.Length; i++)
        {

            //对话内容
            if (trans[i].name == "LabelContent")
            {
                LabelContent = trans[i].GetComponent<UILabel>();
                LabelContent.text = string.Empty;
            }
            //背景
            else if (trans[i].name == "SpriteBack")
            {
                SpriteBack = trans[i].GetComponent<UISprite>();
            }
        }
        //顺序读取对话
        char[] chars = Dialogue0.Dialog.ToCharArray();
        // With time 0.05, a 20-character line takes about 1 second to type and then holds for time
        // * 10 = 0.5 s. A time of 0 or less appends the first character, shows the whole text at
        // once and skips the hold. An empty dialog skips the loop and only holds.
        for (int i = 0; i < chars.Length; i++)
        {
            //每个字符添加到对话中
            LabelContent.text += chars[i];
            //设置背景大小为字体大小+100
            SpriteBack.width = (int)LabelContent.printedSize.x + 100;
            if (time > 0)
            {

                yield return new WaitForSeconds(time);
            }
            else
            {
                //不需要逐字显示
                LabelContent.text = Dialogue0.Dialog;
                //设置背景大小为字体大小+100
                SpriteBack.width = (int)LabelContent.printedSize.x + 100;
                break;
            }
        }
        if (time > 0)
        {
            //停留时间
            yield return new WaitForSeconds(time * 10);
        }
        // A caller that yields on this coroutine resumes only after the text has been shown and
        // held.
        yield return 1;
    }

}

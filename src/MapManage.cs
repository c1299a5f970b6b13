/*
 * Builds a level's scene from map data by cloning one hidden template sprite, "Ground 1", once for
 * each ground tile, wall and map object in a PublicXml.Map, and it resets or tears that level
 * down. InitData is the entry coroutine. It finds the template and name label, then either
 * rebuilds through MapClear, CreateMapByID and CountObstatcle, or, for an unchanged id, only
 * resets doors and clears spawned items. The MapClone overloads record walls in ALLObstacle and
 * doors in listChange, and CountObstatcle turns ALLObstacle into path-finding rectangles.
 * FindPlace reads the SelfMatter markers to pick spawn points.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MapManage : MonoBehaviour
{
    /// <summary>
    /// Id of the map currently built. InitData compares the requested id with it, so a request
    /// equal to the current value, including the initial one, builds nothing and only resets the
    /// level.
    /// </summary>
    public int ID;
    /// <summary>
    /// Label object found under this transform and hidden. MapClear keeps any child with its name,
    /// and every map object's SelfMatter receives it.
    /// </summary>
    public GameObject LabelMapName;

    /// <summary>
    /// Map entry last built by CreateMapByID.
    /// </summary>
    private PublicXml.Map mCurMap;
    /// <summary>
    /// Replaced by the shared Map_XML dictionary at the start of CreateMapByID before it is read.
    /// </summary>
    private Dictionary<int, PublicXml.Map> MapDic = new Dictionary<int, PublicXml.Map>();
    /// <summary>
    /// Template every clone is copied from. Its parent is the container of all built objects, so
    /// InitData must have found it before any MapClone call.
    /// </summary>
    private GameObject mGround1;
    /// <summary>
    /// Door walls (wallType 2) that InitData turns back to their start angle when the same map is
    /// requested again. MapClear empties it.
    /// </summary>
    private List<GameObject> listChange = new List<GameObject>();
    /// <summary>
    /// Walls of types 0, 1 and 3, which CountObstatcle turns into blocked areas for FindWayUtil.
    /// </summary>
    public List<GameObject> ALLObstacle = new List<GameObject>();

    /// <summary>
    /// Marker objects kept by TestClone when called with action true. CreateMap2 destroys them
    /// before drawing a new set.
    /// </summary>
    public List<GameObject> ListTest = new List<GameObject>();

    /// <summary>
    /// True when no CreateMap1 run started by CreateMap2 is in progress. CreateMap2 sets it false
    /// and CreateMap1 sets it back at its end.
    /// </summary>
    private bool over = true; 

    /// <summary>
    /// Obstacle rectangles appended by CountObstatcle, one for each ALLObstacle entry that has a
    /// BoxCollider.
    /// </summary>
    public List<ObstacleObj> list = new List<ObstacleObj>();

    /// <summary>
    /// Coroutine that readies the map for the given id. Callers should run it with StartCoroutine
    /// and wait, because a new map is built over several frames.
    /// </summary>
    public IEnumerator InitData(int id)
    {
        // All clones are children of the template's parent, which lies under this transform, so
        // this reset also clears any rotation of the whole map.
        transform.localEulerAngles = Vector3.zero;

        // GetComponentsInChildren without arguments skips inactive objects. Once the template and
        // label are hidden here, later calls no longer find them, and the fields keep their
        // earlier values.
        Transform[] trans = gameObject.transform.GetComponentsInChildren<Transform>();
        for (int i = 0; i < trans.Length; i++)
        {
            if (trans[i].gameObject.name == "Ground 1")
            {
                mGround1 = trans[i].gameObject;
                NGUITools.SetActive(mGround1, false);
            }

            if (trans[i].gameObject.name == "LabelMapName")
            {
                LabelMapName = trans[i].gameObject;
                NGUITools.SetActive(LabelMapName, false);
            }
        }

        // A new id clears the old map and waits for the full build. Only then is CountObstatcle
        // run, because it reads the ALLObstacle entries that the build creates.
        if (ID != id)
        {
            ID = id;
            MapClear();
            yield return StartCoroutine(CreateMapByID(id));
            CountObstatcle();
        }
        else
        {
            //门归位
            for (int i = 0; i < listChange.Count; i++)
            {
                Door obj = listChange[i].GetComponent<Door>();
                if (obj != null)
                {
                    // Stops the door and zeroes its point, then restores the rotation that
                    // MapClone stored as StartZ.
                    obj.IsAction = false;
                    obj.point = 0;

                    listChange[i].transform.localEulerAngles = new Vector3(0, 0, obj.StartZ);
                }
            }
            //所有武器消失
            SceneManage.GetInstance().ClearWeapon();
            //箱子产生的道具消除
            for (int i = 0; i < SceneManage.GetInstance().listDestory.Count; i++)
            {
                // The null check skips entries that were already destroyed.
                GameObject obj = SceneManage.GetInstance().listDestory[i];
                if (obj != null)
                {
                    Destroy(obj);
                }
            }
        }
    }

    /// <summary>
    /// Makes sure the id is present in Map_XML, then creates ground, walls and matter in that
    /// order. Each list yields a frame after items 0, 20, 40 and so on, so large maps are spread
    /// over frames.
    /// </summary>
    public IEnumerator CreateMapByID(int id)
    {
        MapDic = PublicXml.XMLUtil.GetInstance().Map_XML;
        // Picture ids of matter entries, passed to DownMap after every object has been placed.
        List<int> listID = new List<int>();
        if (!MapDic.ContainsKey(id))
        {
            // The map is missing both locally and in ClientMapCenter, so this shows the loading
            // panel, requests a download and polls.
            if (ClientMapCenter.GetInstance().getMapByID(id) == null)
            {
                float time = 0;
                SceneManage.GetInstance().m_UIPanelCombat.OpenLoading();
                ClientMapCenter.GetInstance().sendDownMapMsg(id);
                // Polls every 0.1 s, and time grows by 0.1 on each pass. After 100 passes (about
                // 10 seconds) it reconnects, shows a notice, sends the request again and starts
                // counting anew. The loop only ends when the map arrives.
                while (ClientMapCenter.GetInstance().getMapByID(id) == null)
                {
                    time += 0.1f;
                    if (time >= 10)
                    {
                        time = 0;
                        ClientHandler.getInstance().ReConnect();//重连
                        SceneManage.GetInstance().m_UIPanelCombat.ShowText(HRLanguageManager.GetTextByKey("TEXT37"), 3);
                        ClientMapCenter.GetInstance().sendDownMapMsg(id);//重新请求下载
                    }
                    yield return new WaitForSeconds(0.1f);
                }
                SceneManage.GetInstance().m_UIPanelCombat.CloseLoading();
                // Re-reads the shared dictionary once the map has arrived.
                MapDic = PublicXml.XMLUtil.GetInstance().Map_XML;
            }
            else
            {
                MapDic = PublicXml.XMLUtil.GetInstance().Map_XML;
            }
        }

        // Posted in every case, whether or not the map is found below.
        NotificationCenter.DefaultCenter().PostNotification(null,"loadEffect", 13);//关闭关卡加载页

        // If the id is still absent, nothing is built and the coroutine ends after one frame.
        if (MapDic.ContainsKey(id))
        {
            mCurMap = MapDic[id];

            for (int i = 0; i < mCurMap.ListGround.Count; i++)
            {
                PublicXml.Ground g = mCurMap.ListGround[i];
                MapClone(g, i);
                // The test i % 20 == 0 yields at i = 0, 20 and 40, so a list of 45 items yields
                // three times.
                if (i % 20 == 0)
                {
                    yield return 1;
                }
            }

            for (int i = 0; i < mCurMap.ListWall.Count; i++)
            {
                PublicXml.Wall w = mCurMap.ListWall[i];
                MapClone(w, i);
                if (i % 20 == 0)
                {
                    yield return 1;
                }
            }
            for (int i = 0; i < mCurMap.ListMatter.Count; i++)
            {
                PublicXml.Matter m = mCurMap.ListMatter[i];
                MapClone(m, i);
                // Matter whose pictureType is -1 or one of these listed values is left out of the
                // preload list. All other values, duplicates included, are passed on.
                if (m.pictureType != 11110
                    && m.pictureType != 20010
                    && m.pictureType != 20300
                    && m.pictureType != 22040
                    && m.pictureType != -1)
                {
                    listID.Add(m.pictureType);
                }
                
                if (i % 20 == 0)
                {
                    yield return 1;
                }
            }
            //预加载贴图问题
            ClientMapCenter.GetInstance().DownMap(listID);
        }
        else
        {
            yield return 1;
        }
    }

    /// <summary>
    /// Creates one ground tile: a visible copy of the template at z 10 with size, rotation, atlas,
    /// sprite and depth from the data. Its collider is disabled, so tiles do not block.
    /// </summary>
    public void MapClone(PublicXml.Ground obj, int i)
    {
        GameObject mObj = null;
        mObj = (GameObject)GameObject.Instantiate(mGround1);
        mObj.transform.parent = mGround1.transform.parent;
        mObj.transform.localPosition = new Vector3(obj.position_X, obj.position_Y, 10);
        mObj.transform.localScale = Vector3.one;
        // Adds to the template's copied angle instead of replacing it, unlike the wall overload,
        // which zeroes it first. The rotation is truncated to whole degrees.
        mObj.transform.localEulerAngles += new Vector3(0, 0, (int)(obj.rotate));

        NGUITools.SetActive(mObj, true);

        UISprite sp = mObj.GetComponent<UISprite>();
        // For n from 1 to 6, a picture name containing "_n" selects atlas Res/Map n, except "_6",
        // which uses Res/Map2. Later matches win, so "W_a_1_3" ends on Map3. A name with no match
        // keeps the template's atlas.
        for (int l = 0; l < 6; l++)
        {
            string picStr = obj.picture;
            if (picStr.Contains("_" + (l + 1).ToString()))
            {
                if (l + 1 != 6)
                {
                    UIAtlas atlas = (UIAtlas)Resources.Load("Res/Map" + (l + 1).ToString(), typeof(UIAtlas));
                    sp.atlas = atlas;
                }
                else
                {
                    UIAtlas atlas = (UIAtlas)Resources.Load("Res/Map" + 2.ToString(), typeof(UIAtlas));
                    sp.atlas = atlas;
                }
            }
        }

        // lenth and weight give the sprite width and height and the collider x and y. The cast
        // truncates, so 99.7 becomes 99.
        sp.width = (int)(obj.lenth);
        sp.height = (int)(obj.weight);
        BoxCollider bc = mObj.GetComponent<BoxCollider>();
        bc.size = new Vector3(obj.lenth, obj.weight, 0);

        bc.enabled = false;
        // pictureType 0, 1 and 2 select Tiled, Sliced and Simple. Any other value keeps the
        // template's type.
        if (obj.pictureType == 0)
        {
            sp.type = UIBasicSprite.Type.Tiled;
        }
        else if (obj.pictureType == 1)
        {
            sp.type = UIBasicSprite.Type.Sliced;
        }
        else if (obj.pictureType == 2)
        {
            sp.type = UIBasicSprite.Type.Simple;
        }

        sp.depth = obj.depth;
        sp.spriteName = obj.picture;

        mObj.name = "Ground_" + i.ToString();

        // shadow 1 adds a copy shifted 15 right, 15 down and 1 further along z. It is tinted black
        // at alpha 180/255, drawn at fixed depth -2, and has its collider disabled.
        if (obj.shadow == 1)
        {
            GameObject hightObj = (GameObject)GameObject.Instantiate(mObj);
            hightObj.transform.parent = mObj.transform.parent;
            hightObj.transform.localScale = Vector3.one;
            hightObj.transform.localPosition = mObj.transform.localPosition + new Vector3(15,-15,1 );

            UISprite shadow = hightObj.GetComponent<UISprite>();
            shadow.depth = -2;
            shadow.color = new Color(0, 0, 0, 180 / 255f);
            shadow.spriteName = obj.picture;
            BoxCollider bcshadow = hightObj.GetComponent<BoxCollider>();
            bcshadow.enabled = false;
        }
    }

    /// <summary>
    /// Creates one wall. wallType then decides the collider depth, the final z position and which
    /// list the wall joins.
    /// </summary>
    public void MapClone(PublicXml.Wall obj, int i)
    {
        GameObject mObj = null;
        mObj = (GameObject)GameObject.Instantiate(mGround1);
        mObj.transform.parent = mGround1.transform.parent;
        // Walls start at minus half their height on z, so a wall 100 high starts at -50 before
        // wallType adjusts it.
        mObj.transform.localPosition = new Vector3(obj.position_X, obj.position_Y, -obj.height / 2);
        mObj.transform.localScale = Vector3.one;
        mObj.transform.localEulerAngles = Vector3.zero;
        mObj.transform.localEulerAngles += new Vector3(0, 0, (int)(obj.rotate));
        NGUITools.SetActive(mObj, true);


        UISprite sp = mObj.GetComponent<UISprite>();
        for (int l = 0; l < 6; l++)
        {
            string picStr = obj.picture;
            if (picStr.Contains("_" + (l + 1).ToString()))
            {
                if (l + 1 != 6)
                {
                    UIAtlas atlas = (UIAtlas)Resources.Load("Res/Map" + (l + 1).ToString(), typeof(UIAtlas));
                    sp.atlas = atlas;
                }
                else
                {
                    UIAtlas atlas = (UIAtlas)Resources.Load("Res/Map" + 2.ToString(), typeof(UIAtlas));
                    sp.atlas = atlas;
                }
            }
        }

        sp.width = (int)(obj.lenth);
        sp.height = (int)(obj.weight);
        BoxCollider bc = mObj.GetComponent<BoxCollider>();
        bc.size = new Vector3(obj.lenth, obj.weight,obj.height);


        if (obj.pictureType == 0)
        {
            sp.type = UIBasicSprite.Type.Tiled;
        }
        else if (obj.pictureType == 1)
        {
            sp.type = UIBasicSprite.Type.Sliced;
        }
        else if (obj.pictureType == 2)
        {
            sp.type = UIBasicSprite.Type.Simple;
        }

        sp.depth = 2;
        mObj.name = "mWall_" + i.ToString();
        sp.spriteName = obj.picture;
        sp.depth = obj.depth;

        // Sprites named with "empty" become almost invisible walls (alpha 1/255) whose colliders
        // stay active.
        if (sp.spriteName.Contains("empty"))
        {
            sp.color = new Color(0, 0, 0, 1 / 255f);
        }

        // Type 0 has its Rigidbody frozen and gets a collider 500 deep at z -250, or 100 deep at
        // -50 for "empty" sprites. It joins ALLObstacle.
        if (obj.wallType == 0)
        {
            //固定墙壁
            Rigidbody rg = sp.GetComponent<Rigidbody>();
            rg.constraints = RigidbodyConstraints.FreezeAll;
            bc.size = new Vector3(obj.lenth, obj.weight, 500);
            mObj.transform.localPosition = new Vector3(obj.position_X, obj.position_Y, -250);

            if (sp.spriteName.Contains("empty"))
            {
                bc.size = new Vector3(obj.lenth, obj.weight, 100);
                mObj.transform.localPosition = new Vector3(obj.position_X, obj.position_Y, -50);
            }
            sp.depth++;

            ALLObstacle.Add(mObj); 

        }
        else if (obj.wallType == 1)
        {
            // Type 1 is frozen, gets a collider 160 deep at z -80, and joins ALLObstacle.
            sp.depth++;
            //活动墙壁
            Rigidbody rg = sp.GetComponent<Rigidbody>();
            rg.constraints = RigidbodyConstraints.FreezeAll;
            bc.size = new Vector3(obj.lenth, obj.weight, 160);
            mObj.transform.localPosition = new Vector3(obj.position_X, obj.position_Y, -80);
            ALLObstacle.Add(mObj); 
        }
        else if (obj.wallType == 2)
        {
            // Type 2 is a door. It gets a Door component holding its start angle and goes into
            // listChange, not ALLObstacle, so CountObstatcle leaves it out of the path grid.
            mObj.transform.localPosition = new Vector3(obj.position_X, obj.position_Y, -150);
            Rigidbody rg = sp.GetComponent<Rigidbody>();
            rg.constraints = RigidbodyConstraints.FreezeAll;
            if (obj.rotate >= 0)
            {
                // For rotate >= 0 the sprite pivots on its left edge, so the collider centre moves
                // right by half the length to stay over the sprite. A length of 200 shifts it 100
                // right and 100 toward -z.
                sp.pivot = UIWidget.Pivot.Left;
                bc.center += new Vector3(obj.lenth/2, 0, -100);
            }
            Door door = mObj.AddComponent<Door>();
            door.StartZ = obj.rotate;
            bc.size = new Vector3(obj.lenth, obj.weight, 500);
            listChange.Add(mObj);
        }
        else if (obj.wallType == 3)
        {
            // Type 3 is like type 1 but 100 deep at z -50. Any other wallType keeps the collider
            // set above and joins neither list.
            sp.depth++;
            //活动墙壁
            Rigidbody rg = sp.GetComponent<Rigidbody>();
            rg.constraints = RigidbodyConstraints.FreezeAll;
            bc.size = new Vector3(obj.lenth, obj.weight, 100);
            mObj.transform.localPosition = new Vector3(obj.position_X, obj.position_Y, -50);
            ALLObstacle.Add(mObj); 
        }

        if (sp.spriteName == "fire_3")
        {
            SceneManage.GetInstance().PlayEffect(0, sp.transform.gameObject, 1, 6, "fire", 1, 10, new Vector3(0, 0, 0));
        }

        // Colliders thinner than 25 on x or y are widened to 25, so a 10 by 300 wall ends as 25 by
        // 300.
        if (bc.size.x <= 25)
        {
            bc.size = new Vector3(25, bc.size.y, bc.size.z);
        }
        if (bc.size.y <= 25)
        {
            bc.size = new Vector3(bc.size.x, 25, bc.size.z);
        }

        /////测试代码
        if (obj.picture == "W_Gatewall_4")
        {
            bc.size = new Vector3(80, 400, bc.size.z);
            bc.center = new Vector3(-50,0 ,bc.center.z);
        }
        if (obj.picture == "W_arena_4")
        {
            bc.size = new Vector3(400, 100, bc.size.z);
        }
 

        // Doors get no shadow. The shadow copies the finished wall, Rigidbody and collider
        // included, then disables its collider and draws at depth 0.
        if (obj.shadow == 1 && obj.wallType != 2)
        {
            GameObject hightObj = (GameObject)GameObject.Instantiate(mObj);
            hightObj.transform.parent = mObj.transform.parent;
            hightObj.transform.localScale = Vector3.one;
            hightObj.transform.localPosition = mObj.transform.localPosition + new Vector3(15,-15,1);

            UISprite shadow = hightObj.GetComponent<UISprite>();
            shadow.depth = 0;
            shadow.color = new Color(0, 0, 0, 180 / 255f);
            shadow.spriteName = obj.picture;
            BoxCollider bcshadow = hightObj.GetComponent<BoxCollider>();
            bcshadow.enabled = false;
        }
    }

    /// <summary>
    /// Creates one map object with the Language atlas and a collider fixed at 100 wide. It is
    /// tagged with a SelfMatter whose CapterId is the entry's pictureType, which FindPlace later
    /// searches.
    /// </summary>
    public void MapClone(PublicXml.Matter obj, int i)
    {
        GameObject mObj = (GameObject)GameObject.Instantiate(mGround1);
        mObj.transform.parent = mGround1.transform.parent;
        mObj.transform.localPosition = new Vector3(obj.position_X, obj.position_Y, -obj.height / 2);
        mObj.transform.localScale = Vector3.one;
        mObj.transform.localEulerAngles += new Vector3(0, 0, (int)(obj.rotate));
        NGUITools.SetActive(mObj, true);

        UISprite sp = mObj.GetComponent<UISprite>();
        sp.width = (int)(obj.lenth);
        sp.height = (int)(obj.weight);
        sp.atlas = SceneManage.GetInstance().Language.atlas;
        BoxCollider bc = mObj.GetComponent<BoxCollider>();
        bc.size = new Vector3(100, obj.weight, obj.height);


        if (obj.pictureType == 0)
        {
            sp.type = UIBasicSprite.Type.Tiled;
        }
        else if (obj.pictureType == 1)
        {
            sp.type = UIBasicSprite.Type.Sliced;
        }
        else if (obj.pictureType == 2)
        {
            sp.type = UIBasicSprite.Type.Simple;
        }
     
        sp.depth = 2;
        mObj.name = "mMatter_" + i.ToString();
        sp.spriteName = obj.picture;
        // The sprite named "Finish" draws at depth 4 instead of 2.
        if (sp.spriteName == "Finish" )
        {
            sp.depth = 4;
        }

        sp.MakePixelPerfect();
        // Kept disabled while SelfMatter is set up. It is re-enabled below unless it is an "empty"
        // sprite, which stays disabled and almost transparent.
        sp.enabled = false;

        SelfMatter self = mObj.AddComponent<SelfMatter>();
        self.CapterId = obj.pictureType;
        Dictionary<int, PublicXml.WorldMapInfo> WorldMapDic = PublicXml.XMLUtil.GetInstance().WorldMap_XML;

        // If the id names a world-map entry, its Chinese or English name, chosen by the current
        // language, goes to SelfMatter together with the shared label. Any other language passes
        // nothing.
        if (WorldMapDic.ContainsKey(self.CapterId))
        {
            if (HRLanguageManager.GetInstance().Language == HRLanguageManager.WINLANGUAGE.Chinese)
            {
                self.InitData(WorldMapDic[self.CapterId].c_Name, LabelMapName);
             }
            else if (HRLanguageManager.GetInstance().Language == HRLanguageManager.WINLANGUAGE.English)
            {
                self.InitData(WorldMapDic[self.CapterId].e_Name, LabelMapName);
            }
       }

        if (sp.spriteName.Contains("empty"))
        {
            sp.color = new Color(0, 0, 0, 1 / 255f);
        }
        else
        {
            sp.enabled = true;
        }

        // The shadow copy for matter draws at depth 1, with its collider disabled.
        if (obj.shadow == 1)
        {
            GameObject hightObj = (GameObject)GameObject.Instantiate(mObj);
            hightObj.transform.parent = mObj.transform.parent;
            hightObj.transform.localScale = Vector3.one;
            hightObj.transform.localPosition = mObj.transform.localPosition + new Vector3(15,-15,1);

            UISprite shadow = hightObj.GetComponent<UISprite>();
            shadow.depth = 1;
            shadow.color = new Color(0, 0, 0, 180 / 255f);
            shadow.spriteName = obj.picture;
            BoxCollider bcshadow = hightObj.GetComponent<BoxCollider>();
            bcshadow.enabled = false;
        }
    }

    /// <summary>
    /// Removes the current map. It destroys every sibling of the template except objects named like
    /// the template or label, and every object in SceneManage's listTager and listDestory. It also
    /// empties the door and obstacle lists and clears weapons.
    /// </summary>
    private void MapClear()
    {
        ALLObstacle.Clear(); 
        //清除物件
        for (int i = 0; i < mGround1.transform.parent.childCount; i++)
        {
            GameObject obj = mGround1.transform.parent.GetChild(i).gameObject;
            if (obj.name != mGround1.name && obj.name!=LabelMapName.name)
            {
                GameObject.Destroy(obj);
            }
        }
        for (int i = 0; i < SceneManage.GetInstance().listTager.Count; i++)
        {
            GameObject obj = SceneManage.GetInstance().listTager[i];
            GameObject.Destroy(obj);
        }

        for (int i = 0; i < SceneManage.GetInstance().listDestory.Count; i++)
        {
            GameObject obj = SceneManage.GetInstance().listDestory[i];
            if (obj != null)
            {
                Destroy(obj);
            }
        }
        listChange.Clear();
        //所有武器消失
        SceneManage.GetInstance().ClearWeapon();
    }

    /// <summary>
    /// Returns a point 200 units beside the first SelfMatter whose CapterId equals ID, with the
    /// direction taken from its z rotation. If none matches, it tries the id the settings map
    /// returns for GOID. If that also fails, it returns (0, 0, -1), which callers can test for.
    /// </summary>
    public Vector3 FindPlace(int ID, int GOID)
    {
        Vector3 vec = new Vector3(0, 0, -1);
        SelfMatter[] tMatter = GetComponentsInChildren<SelfMatter>();
        foreach (SelfMatter item in tMatter)
        {
            if (item.CapterId == ID)
            {
                // 0° gives +x, 85–95° gives +y, 175–185° gives -x and 265–275° gives -y. An item
                // at (100, 50) turned 90° gives (100, 250). Other angles leave vec at (0, 0, -1),
                // so the item's own position shifted -1 on z is returned.
                if (item.transform.localEulerAngles.z == 0)
                {
                    vec = new Vector3(200, 0, 0);
                }
                if (item.transform.localEulerAngles.z >= 85 && item.transform.localEulerAngles.z <= 95)
                {
                    vec = new Vector3(0, 200, 0);
                }
                if (item.transform.localEulerAngles.z >= 175 && item.transform.localEulerAngles.z <= 185)
                {
                    vec = new Vector3(-200, 0, 0);
                }
                if (item.transform.localEulerAngles.z >= 265 && item.transform.localEulerAngles.z <= 275)
                {
                    vec = new Vector3(0, -200, 0);
                }
                return item.transform.localPosition + vec;
            }
        }

        //当为空的时候行走一段距离后会判定重生点问题
        if (vec == new Vector3(0, 0, -1))
        {
            int TempID = SceneManage.GetInstance().m_SettingUI.map.getFromId(GOID);
            foreach (SelfMatter item in tMatter)
            {
                if (item.CapterId == TempID)
                {
                    if (item.transform.localEulerAngles.z == 0)
                    {
                        vec = new Vector3(200, 0, 0);
                    }
                    if (item.transform.localEulerAngles.z >= 85 && item.transform.localEulerAngles.z <= 95)
                    {
                        vec = new Vector3(0, 200, 0);
                    }
                    if (item.transform.localEulerAngles.z >= 175 && item.transform.localEulerAngles.z <= 185)
                    {
                        vec = new Vector3(-200, 0, 0);
                    }
                    if (item.transform.localEulerAngles.z >= 265 && item.transform.localEulerAngles.z <= 275)
                    {
                        vec = new Vector3(0, -200, 0);
                    }
                    return item.transform.localPosition + vec;
                }
            }
        }
        return vec;
    }


    ///////////////测试函数
    public void TestClone(float x, float y, bool action)
    {
        GameObject mObj = null;
        mObj = (GameObject)GameObject.Instantiate(mGround1);
        mObj.transform.parent = mGround1.transform.parent;
        mObj.transform.localPosition = new Vector3(x, y, 0);
        mObj.transform.localScale = Vector3.one;
        mObj.transform.localEulerAngles += new Vector3(0, 0, (int)(0));

        NGUITools.SetActive(mObj, true);

        UISprite sp = mObj.GetComponent<UISprite>();
        sp.width = FindWayUtil.GetInstance().PX;
        sp.height = FindWayUtil.GetInstance().PX;

        sp.type = UIBasicSprite.Type.Sliced;

        sp.depth = 100;

        BoxCollider bc = mObj.GetComponent<BoxCollider>();
        Destroy(bc);

        mObj.name = "test" + ListTest.Count;
        sp.spriteName = "I_deak_1";
        if (action)
        {
            ListTest.Add(mObj);
        }
    }
    /// <summary>
    /// Places one marker per point, one per frame, then sets over to mark the run finished.
    /// </summary>
    public IEnumerator CreateMap1(List<Vector2> list, bool action)
    {
        for (int i = 0; i < list.Count; i++)
        {
            if (i % 1 == 0)
            {
                TestClone(list[i].x, list[i].y, action);
                yield return 1;
            }
        }
        over = true;
    }
    /// <summary>
    /// Runs only when no earlier CreateMap2 run is active. It destroys the previously kept markers
    /// and draws a new kept set.
    /// </summary>
    public void CreateMap2(List<Vector2> list)
    {
        if (over)
        {
            over = false;
            for (int i = 0; i < ListTest.Count; i++)
            {
                Destroy(ListTest[i]);
            }
            StartCoroutine(CreateMap1(list, true));

        }

    }
    /// <summary>
    /// Draws markers that are not kept. It neither clears nor sets the over flag, so a later
    /// CreateMap2 is not blocked by it.
    /// </summary>
    public void CreateMap3(List<Vector2> list)
    {
        if (over)
        {
            StartCoroutine(CreateMap1(list, false));

        }
    }

    /// <summary>
    /// Places a single unkept marker at once.
    /// </summary>
    public void CreateMap0(Vector2 list)
    {
        TestClone(list.x, list.y, false);
    }

    /// <summary>
    /// Resets FindWayUtil with init, then registers each obstacle wall as a rectangle. It reads the
    /// obstacle list through SceneManage's m_MapManage rather than through this instance.
    /// </summary>
    private void CountObstatcle()
    {
        FindWayUtil.GetInstance().init();
        for (int i = 0; i < SceneManage.GetInstance().m_MapManage.ALLObstacle.Count; i++)
        {
            ObstacleObj obj = new ObstacleObj();
            BoxCollider bx = SceneManage.GetInstance().m_MapManage.ALLObstacle[i].GetComponent<BoxCollider>();
            if (bx != null)
            {
                // At 0° or 180° the collider's x is the length and y the height. Other angles swap
                // them, as for a wall turned 90°. Both sides gain 50, so a 300 by 20 wall at 90°
                // becomes l 70 and h 350. The angle is truncated, so 180.4 counts as 180.
                if (bx.transform.localEulerAngles.z == 0 || (int)(bx.transform.localEulerAngles.z) == 180)
                {
                    obj.x = bx.transform.localPosition.x;
                    obj.y = bx.transform.localPosition.y;
                    obj.l = bx.size.x + 50;//测试用
                    obj.h = bx.size.y + 50;//测试用
                }
                else
                {
                    obj.x = bx.transform.localPosition.x;
                    obj.y = bx.transform.localPosition.y;
                    obj.l = bx.size.y + 50;//测试用
                    obj.h = bx.size.x + 50;//测试用

                }
                list.Add(obj);

                FindWayUtil.GetInstance().addBaroCcupy(obj.x, obj.y, obj.l, obj.h);
            }
        }
    }
}

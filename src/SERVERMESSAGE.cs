using System.Xml.Serialization;
using PublicXml;
using System.Xml.Schema;

    /// <summary>
    /// Message codes shared with the server; each value must match the server, so never renumber.
    /// </summary>
    public enum SERVERMESSAGE
    {

        None = 0x000000, 
		G_MSG_SEND = 0x000001,//session链接消息
		/// <summary>
		/// Listed out of numeric order: account login is 1000 and account creation is 1001.
		/// </summary>
		G_LOGIN_CREATE = 0x3e9,// 创建账号的消息             1001
        G_ACCOUNT_LOGIN = 0x3e8,// 用户账号登录消息    1000
		G_ROLE_CREAT = 0x3ea,// 客户端角色创建消息
		
		G_ROLE_LIST = 0x3eb,//取得列表
		G_ROLE_LOGIN = 0x3ec,//登录角色

		G_UP_LOAD = 0x3ed,//客户端数据上传                   1005
		G_DOWD_LOAD = 0x3ee,//客户端下载数据                1006
		G_DOWD_LOAD_LAST = 0x3ef,//客户端下载最新数据      1007
		G_WHRTER_HAVE_ARCHIVE = 0x3f0,//请求存档传回存档状态   1008
		//地图编辑器				
		G_MAP_UPLOAD = 0x3f2,//地图上传        1010
		G_MAP_DOWNLOAD = 0x3f3,//地图下载		1011

		/// <summary>
		/// Chapter download is 1013 and list is 1012, so the listed order is not the numeric order.
		/// </summary>
		G_CHAPTER_DOWNLOAD = 0x3f5,//章节地图下载     1013
		G_USER_CHAPTER_LIST = 0x3f4,//获取地图列表     1012
    
		G_USER_MAP_DOWNLOAD = 0x3f6,//地图下载          1014
		G_USER_MAP_UPLOAD = 0x3f7, //地图上传（增加） 1015
		G_USER_MAPINFO_UPLOAD = 0x3f8, //地图信息上传     1016
		G_CHECK_USER_MAPID = 0x3f9,//检查地图ID       1017
		G_USER_MAPINFO_LIST = 0x3fa,//地图信息列表      1018
		G_USER_MAPINFO_DELETE = 0x3fb,//地图信息删除    1019
		G_USER_MAPINFO_UPDATE = 0x3fc,//地图信息下载    1020
		G_USER_MAPINFO_MAPID = 0x3fd,//地图名查找       1021		
		G_USER_RANKINGLIST = 0x3fe,//地图排行榜         1022

		//地图信息
		G_MATCH_LIST = 0x7d0,//进入世界地图 2000
		G_MATCH_PUSH = 0x7d1,//请求副本地图信息
		G_MATCH_LIST_EXIT = 0x7d2,
		//对战信息
		G_COMBAT_INIT = 0xbb8,// 战斗初始化                 3000
		G_COMBAT_READY = 0xbb9,// 战斗准备完毕             3001
		G_COMBAT_ROLE_CHOOSE_PUSH = 0xbba,// 客户端获取角色ID     3002
		G_COMBAT_MOVE_DECISION = 0xbbb,// 对战：行动方移动决策  3003
		G_COMBAT_MOVE_END = 0xbbc,// 对战：角色移动完成       3004
		G_COMBAT_ACTION_DECISION = 0xbbd,// 对战：行动方动作决策 3005
		G_COMBAT_ACTION_END = 0xbbe,// 对战：角色动作完成     3006
		G_COMBAT_END = 0xbbf,// 对战：战斗结束               3007
		G_COMBAT_PLAY = 0xbc0,// 回放                        3008
		G_COMBAT_MOVE = 0xbc1,//弹出移动位置                3009
        /// <summary>
        /// Chat sits apart from the combat block at 0x2329, which is 9001.
        /// </summary>
        G_COMBAT_Talk = 0x2329,//角色聊天
    }

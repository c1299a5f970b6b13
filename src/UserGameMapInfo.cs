/*
 * Plain record for one user map; SelfMapUtil writes the fields from id to havemap as XML
 * attributes, while score, num and down stay in memory only.
 */
using UnityEngine;

public class UserGameMapInfo   {

	public int id=0;
	public string mapName;
	public int mapId =0 ;
	public int accountId=0;
	public string author;
	public int rewardType=0;
	public int rewardNum=0;
	public int demandType=0;
	public int demandNum=0;
	public string lastTime;
	public int lenth=0;
	public int width=0;
	public int havemap=0;
	
	public double score=0;
	
	public int num=0;
	
	public int down=0;
	
	/// <summary>
	/// Copies field by field into a new instance; string fields refer to the same string objects.
	/// </summary>
	public static UserGameMapInfo CloneInfo(UserGameMapInfo info){
		UserGameMapInfo newinfo = new UserGameMapInfo();
		newinfo.id  = info.id;
		newinfo.mapName = info.mapName;
		newinfo.mapId = info.mapId;
		newinfo.rewardType = info.rewardType;
		newinfo.rewardNum = info.rewardNum;
		newinfo.demandType = info.demandType;
		newinfo.demandNum = info.demandNum;
		newinfo.lastTime = info.lastTime;
		newinfo.lenth = info.lenth;
		newinfo.width = info.width;
		newinfo.havemap = info.havemap;
		newinfo.score = info.score;
		newinfo.num = info.num;
		newinfo.down = info.down;
		return newinfo;
	}
}

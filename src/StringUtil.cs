/*
 * Small formatting and conversion helpers reached through a lazily created shared instance; none
 * of them keep state.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

public class StringUtil  {
	
	private static StringUtil mInstance;



	public StringUtil(){
		
	}
	
	public static StringUtil GetInstance(){
		if(mInstance == null){
			mInstance = new StringUtil();
		}
		return mInstance;
	}
	
	/// <summary>
	/// Turns seconds into mm:ss with zero padding: 125 gives "02:05"; minutes above 99 keep all
	/// their digits.
	/// </summary>
	public string intToMin(int x){
		int min = x/60;
		int sec = x%60;
		string minStr = getdoubleStr(min) + ":" +getdoubleStr(sec);
		return minStr;
	}
	
	private string getdoubleStr(int x){
		string str = System.String.Empty + x;
		if(x <10){
			str = "0"+x;
		}
		return str;
	}
	
	/// <summary>
	/// Splits on '_': "10_10_10" gives [10, 10, 10]; an empty part, as from a trailing '_', makes
	/// int.Parse throw.
	/// </summary>
	public List<int> StringToList(string str){//"10_10_10"
		
		List<int> list = new List<int>();
		string[] strchest = str.Split('_');
		for(int i=0 ;i<strchest.Length;i++){
			int c = int.Parse(strchest[i]);
			list.Add(c);
		}
		return list;
	}
	
	public bool intTobool(int a){
		if(a>0){
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// Only the exact string "1" is true, matching boolTostring.
	/// </summary>
	public bool stringTobool(string a){
		if(a.Equals("1")){
			return true;
		}
		return false;
	}
	
	public string boolTostring(bool a){
		if(a==true){
			return "1";
		}
		return "0";
	}
	
	public string getNowTime(){
		return DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
	}
	
	public string getNowTime2(){
		return DateTime.Now.ToString("MM/dd/yyyy");
	}
}

/*
 * Loads one language's key-to-text table and serves lookups from it through the static
 * GetTextByKey. When setup info exists, Awake picks Chinese for language 1 and English for any
 * other value; otherwise the Inspector value stays. Awake then registers itself as the instance
 * GetInstance returns and loads the table. It also registers for the "ResetLanguage" notification,
 * which matches the ResetLanguage method that reloads the table. The table is static, so every
 * caller sees the last loaded language.
 */
using UnityEngine;
using System.Collections.Generic;
using System;


public class HRLanguageManager : MonoBehaviour
{
	protected static HRLanguageManager mHRLanguageManager;

	public WINLANGUAGE Language = WINLANGUAGE.Chinese;

	public enum WINLANGUAGE
	{
		Chinese,    	//简体中文
		Vietnam,			//越南语
		Korea,			//韩语
		TanWan,			//繁体中文
		English,			//英语
		French,			//法语
		Japanese,			//日本
	};

	protected static Dictionary<string, string> mDicText = new Dictionary<string, string>();

	//语言文件
	public TextAsset[] LanguageTxts;

	protected string mLanguage;

	/// <summary>
	/// Returns null until Awake has run.
	/// </summary>
	public static HRLanguageManager GetInstance()
	{
		if (mHRLanguageManager == null)
		{
		}
		return mHRLanguageManager;
	}


	private void Awake()
	{
		if (SetupUtil.GetInstance() != null && SetupUtil.GetInstance().getSetUpInfo() != null)
		{
			if (SetupUtil.GetInstance().getSetUpInfo().language == 1)
			{
				Language = WINLANGUAGE.Chinese;
			}
			else
			{
				Language = WINLANGUAGE.English;
			}

		}
		mHRLanguageManager = this;

		ReadLanguage();

		//刷新语言 
		NotificationCenter.DefaultCenter().AddObserver(this, "ResetLanguage");
	}

	private void ReadLanguage()
	{
		OnLanguage();
	}

	private void OnLanguage()
	{

		try
		{
			if (LanguageTxts != null)
			{
				for (int i = 0, max = LanguageTxts.Length; i < max; i++)
				{
					TextAsset asset = LanguageTxts[i];

					// The asset's name must equal the enum name, e.g. "English"; if none matches,
					// the previous table stays.
					if (asset != null && asset.name == Language.ToString())
					{
						LoadTextAsset(asset);
						break;
					}
				}
			}
		}
		catch (System.Exception ex)
		{
			Debug.LogWarning("Catch:" + ex.Data + "/Message=" + ex.Message + "/ex.Source=" + ex.Source);
		}
	}

	void ResetLanguage()
	{
		OnLanguage();
	}

	void LoadTextAsset(TextAsset asset)
	{

		try
		{
			// The table is cleared before parsing, so a parse failure leaves it empty rather than
			// keeping the old one.
			mDicText.Clear();

			mLanguage = asset.name;
			PlayerPrefs.SetString("Language", mLanguage);

			ByteReader br = new ByteReader(asset);

			mDicText = br.ReadDictionary();

		}
		catch (System.Exception ex)
		{
			Debug.LogWarning("Catch:" + ex.Data + "/Message=" + ex.Message + "/ex.Source=" + ex.Source);
		}
	}

	public static string GetTextByKey(string key)
	{
		if (mDicText == null)
		{
			return null;
		}

		if (mDicText.ContainsKey(key))
		{
			return mDicText[key];
		}
		return null;
	}

	public bool isfirst = false;
}

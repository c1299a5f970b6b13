/*
 * Provides two NGUI helpers. PLanguage puts the localized text for Key into a UILabel, or uses it
 * as a UISprite name. It retries every frame until a pass succeeds, and again after a
 * "ResetLanguage" notification. JALTENORSpriteAnimation steps a UISprite through mSpriteNames at
 * FPS frames per second. It loops, ping-pongs, or plays once, then removes itself and messages
 * Target.
 */
using UnityEngine;
using System.Collections.Generic;

[AddComponentMenu("Custom/Language %#&z")]
public class PLanguage : MonoBehaviour
{
    public enum OBJECTTYPE
    {
        Label ,
        Sprite,
    }
	public OBJECTTYPE Type;					// Instantiate Object Type
	public string Key = string.Empty;		// Key

    public bool IsPerfectDisplay = true;   //是否image or label MakePixelPerfect

	/// <summary>
	/// Stays false until UpdateLanguage completes. Awake and Update apply the text while it is
	/// false, and ResetLanguage clears it.
	/// </summary>
	protected bool mFlagUpdate;             // Update or not

	void Awake()
	{
		if (!mFlagUpdate)
		{
			UpdateLanguage();
		}

        NotificationCenter.DefaultCenter().AddObserver(this, "ResetLanguage");
    }

    void Update()
    {
        if (!mFlagUpdate)
        {
            UpdateLanguage();
        }
    }
    void ResetLanguage()
    {
        mFlagUpdate = false;
    }
	public void UpdateLanguage()
	{
		try
		{
			string TextTemp = HRLanguageManager.GetTextByKey(Key);
			// A missing key leaves the flag false, so the lookup repeats every frame.
			if (TextTemp == null)
			{
				return;
			}
			

			// A missing UILabel or UISprite still counts as done. Only null text or an exception
			// keeps it retrying.
			switch (Type)
			{
				case OBJECTTYPE.Label:
				{
					// Get UILabel
					UILabel uiLabel = this.GetComponent<UILabel>();
					if (uiLabel != null)
					{
						uiLabel.text = TextTemp;
						if (IsPerfectDisplay)
						{
							uiLabel.MakePixelPerfect();
						}
						
					}	
				}
				break;
				
				case OBJECTTYPE.Sprite:
				{
					// Get UISprite
					UISprite uiSprite = this.GetComponent<UISprite>();
					if (uiSprite != null)
					{
						uiSprite.spriteName =TextTemp;
						if (IsPerfectDisplay)
						{
							uiSprite.MakePixelPerfect();
						}
						
					}	
				}
				break;

				default:
					break;
			}

			// Update completed
			mFlagUpdate = true;
		}
		catch (System.Exception ex)
		{
			Debug.LogWarning("Catch:" + ex.Data);
		}		
	}
} 

[AddComponentMenu("Custom/JALTENORSpriteAnimation")]
[RequireComponent(typeof(UISprite))]
public class JALTENORSpriteAnimation : MonoBehaviour
{	
	public enum LOOPTYPE
	{
		Once ,
		Loop,
		PingPong,
	}

	protected UISprite  mSprite;
    protected float mDelta = 0f;
    protected int mIndex = 0;

    public GameObject Target;
    public string functionName;

	public int 	      FPS = 30;				// UISprite
	public string Prefix = string.Empty;	// Picture List
	public LOOPTYPE LoopType = LOOPTYPE.Loop;// Loop  Type
	public bool     Snap = true;			// make sprite pixel perfect
	public List<string> mSpriteNames = new List<string>();		// List
	public float    Size = 1.0f;			// Scale
    
    protected bool mActive = true;

	// Number of frames in the animation
	public int frames { get { return mSpriteNames.Count; } }

	// Animation framerate
	public int framesPerSecond { get { return FPS; } set { FPS = value; } }

	// Set the name prefix used to filter the sprites
	public string namePrefix { get { return Prefix; } set { if (Prefix != value) { Prefix = value; RebuildSpriteList(mSpriteNames); } } }

	// Is the animation actually playing right now?
	public bool isPlaying { get { return mActive; } }

	protected virtual void Start()
	{
		RebuildSpriteList(mSpriteNames);
	}
	
	// Advance the animation
	protected virtual void Update()
	{
        // Needs at least two names and a positive FPS, or the sprite is left alone.
        if (mActive && mSpriteNames.Count > 1 && FPS > 0f)
		{
			mDelta += Time.deltaTime;
			float rate = 1f / FPS;

			// At most one frame advances per Update, and leftover time carries over. At 30 FPS
			// each step is about 0.033 s.
			if (rate < mDelta)
			{
				mDelta = (rate > 0f) ? mDelta - rate : 0f;
				++mIndex;

                if (LoopType == LOOPTYPE.Loop)
                {
                    if (mIndex >= mSpriteNames.Count)
                    {
                        mIndex = 0;
                        mActive = true;
                    }
                }
                else if (LoopType == LOOPTYPE.PingPong)
                {
                    // With N names, PingPong runs mIndex from 0 to 2N-3. With N = 4 that is six
                    // steps shown as 0,1,2,3,2,1.
                    if (mIndex >= mSpriteNames.Count*2-2 )
                    {
                        mIndex = 0;
                        mActive = true;
                    }
                }
                else
                {
                    if (mIndex >= mSpriteNames.Count)
                    {
						mIndex = 0;
						mActive = false;

						// Destroy takes effect at the end of the frame, so the message below is
						// still sent.
						Destroy (this);
						// Send a notification that the animation has finished
						if (Target != null && functionName != string.Empty)
						{
							Target.SendMessage (functionName, SendMessageOptions.DontRequireReceiver);
						}
                    }
                }

				// If still active, perform the sprite change
				if (mActive)
				{
					int displayIndex = mIndex;
					if(LoopType == LOOPTYPE.PingPong && displayIndex >= mSpriteNames.Count)
					{
						// Mirrors the second half. For N = 4, mIndex 4 shows frame 2 and mIndex 5
						// shows frame 1.
						displayIndex = mSpriteNames.Count*2-2-displayIndex;
					}
					mSprite.spriteName =mSpriteNames[displayIndex];  
					
					// Make the sprite fit the sprite size
					mSprite.MakePixelPerfect();

					// Size scales the pixel-perfect size, e.g. a 64 px frame at 0.5 becomes 32.
					mSprite.width = (int)(mSprite.width * Size);
					mSprite.height = (int)(mSprite.height * Size);
				}
            }
        }
    }


    // Rebuild the sprite list first thing.
    public void RebuildSpriteList(List<string> list)
	{
		if (mSprite == null) mSprite = GetComponent<UISprite>();
		
        // Stores the given list itself, not a copy.
        mSpriteNames = list;

    }

    // Reset to the first frame of the animation
    public void Reset()
    {
        // Restarts playback from frame 0. Snap is applied only here.
        mActive = true;
        mIndex = 0;

        if (mSprite != null && mSpriteNames.Count > 0)
        {
            mSprite.spriteName = mSpriteNames[mIndex];

            if (Snap) mSprite.MakePixelPerfect();
        }
    }
}

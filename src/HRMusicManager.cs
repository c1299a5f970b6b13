/*
 * Plays all scene audio: looping background layers, ambient one-shots fired on a timer, footstep
 * loops and one-off voice clips, each loaded from Resources under "Music/". Awake collects named
 * child AudioSources as templates, and getVoice, getMusic and getSound clone them for each new
 * clip. PlayBkMusic builds a level's sound set from the BKMusic table in XMLUtil. It puts looping
 * layers in MusicListA and non-looping ambient clips in MusicListB, which PlayOtherMusic steps
 * through every 30 seconds. SetMusicVolume mutes or restores the templates and every listed clone,
 * and ClearMusic destroys the current set before a new one is built.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using PublicXml;
using LitJson;
using ProtoBuf;


public class HRMusicManager : MonoBehaviour
{
    /// <summary>
    /// Singleton; claimed by the first instance to run Awake, or created on demand by GetInstance.
    /// </summary>
    protected static HRMusicManager mInstance;
    /// <summary>
    /// Template sources are assigned in Awake by child GameObject name and stay null when no child
    /// has that name.
    /// </summary>
    protected AudioSource mAudioSourceMusic;
    protected AudioSource mAudioSourceVoice;
    protected AudioSource mAudioSourceWalk;
    protected AudioSource mAudioSourceWalk2;
    protected AudioSource mAudioSourceSound;
     
    /// <summary>
    /// Looping layers started by PlayMusic; ClearMusic destroys them on every background change.
    /// </summary>
    protected List<AudioSource> MusicListA = new List<AudioSource>();
    /// <summary>
    /// Non-looping ambient clips prepared by OtherMusic and played one at a time by PlayOtherMusic.
    /// </summary>
    protected List<AudioSource> MusicListB = new List<AudioSource>();
    /// <summary>
    /// Looping clones made by BundSound and BundSound2; entries can be destroyed later, which is
    /// why the volume loops check for null.
    /// </summary>
    public List<AudioSource> listloop = new List<AudioSource>();
    /// <summary>
    /// Index of the next MusicListB entry to play; ClearMusic resets it to 0 so it stays in range
    /// after the list is rebuilt.
    /// </summary>
    private int otherM = 0;
    /// <summary>
    /// Level id of the current background set; 0 while a track chosen by name is playing.
    /// </summary>
    private int capt = 0;
    /// <summary>
    /// Name of the track chosen by PlayBkMusic(string); emptied when a level-based set is chosen.
    /// </summary>
    private string bkm = string.Empty;
    /// <summary>
    /// Last value passed to WalkMusic, used to detect a change.
    /// </summary>
    private float I0 = 0;
    /// <summary>
    /// Ids already announced by PlayMostFind; an id leaves only through DelMostFind.
    /// </summary>
    private List<int> mostlist = new List<int>();
    
 
    /// <summary>
    /// Playback depends on the template sources, and Awake only finds them when this object already
    /// has the named children.
    /// </summary>
    public static HRMusicManager GetInstance()
    {
        if (mInstance == null)
        { 
            // Double-checked lock, so concurrent first calls create only one instance.
            lock (typeof(HRMusicManager))
            {
                if (mInstance == null)
                {
                    mInstance = new GameObject(typeof(HRMusicManager).Name).AddComponent<HRMusicManager>();
                }
            }
        }
        return mInstance;
    }

    /// <summary>
    /// True sets the templates and all clones to full volume (Rain to 0.5) through StartMusic;
    /// false sets them all to 0 through PauseMusic.
    /// </summary>
    public void SetMusicVolume(bool vo)
    {
        if (vo)
        { 
            mAudioSourceMusic.volume = 1;
            mAudioSourceVoice.volume = 1;
            mAudioSourceWalk.volume = 1;
            mAudioSourceSound.volume = 1; 
            StartMusic();
        }
        else
        { 
            mAudioSourceMusic.volume = 0;
            mAudioSourceVoice.volume = 0;
            mAudioSourceWalk.volume = 0;
            mAudioSourceSound.volume = 0; 
            PauseMusic();
        }
    }
     
    void Start()
    { 
         // First tick after 30 s, then every 30 s; each tick does nothing while MusicListB is
         // empty.
         InvokeRepeating("PlayOtherMusic", 30, 30);
    }
 
    void Awake()
    {
        if (mInstance == null)
        {
            mInstance = this;
        }
 
        try
        {  
            // Also searches this object's own sources. The walk sources get their clips at once,
            // so WalkMusic can play them later.
            AudioSource[] audioSources = GetComponentsInChildren<AudioSource>();
            foreach (AudioSource ads in audioSources)
            {
                if (ads.gameObject.name == "Music")
                { mAudioSourceMusic = ads; }
                else if (ads.gameObject.name == "Voice")
                { mAudioSourceVoice = ads; }
                else if (ads.gameObject.name == "Sound")
                { mAudioSourceSound = ads; }
                else if (ads.gameObject.name == "Walk")
                { mAudioSourceWalk = ads;  initWalk(); }
                else if (ads.gameObject.name == "Walk2")
                {  mAudioSourceWalk2 = ads; initWalk2(); }
            }
        }
        catch (Exception ex)
        {
            // A failure here leaves any template not yet matched unassigned.
            Debug.LogWarning("Catch:" + ex.Data + "/Message=" + ex.Message + "/ex.Source=" + ex.Source);
        }
    }

    /*********************Load AudioSource**************************/
    private AudioSource getVoice()
    {
        // The clone is parented beside the template at local origin and unit scale, so every clone
        // shares one place in the hierarchy.
        AudioSource sr = (AudioSource)GameObject.Instantiate(mAudioSourceVoice);
        sr.transform.parent = mAudioSourceVoice.transform.parent;
        sr.transform.localScale = Vector3.one;
        sr.transform.localPosition = new Vector3(0, 0, 0);
        return sr;
    }

    private AudioSource getMusic()
    {
        AudioSource sr = (AudioSource)GameObject.Instantiate(mAudioSourceMusic);
        sr.transform.parent = mAudioSourceVoice.transform.parent;
        sr.transform.localScale = Vector3.one;
        sr.transform.localPosition = new Vector3(0, 0, 0);
        return sr;
    }

    private AudioSource getSound()
    {
        AudioSource sr = (AudioSource)GameObject.Instantiate(mAudioSourceSound);
        sr.transform.parent = mAudioSourceVoice.transform.parent;
        sr.transform.localScale = Vector3.one;
        sr.transform.localPosition = new Vector3(0, 0, 0);
        return sr;
    }

    /// <summary>
    /// Returns any AudioSource already on obj or its children without loading a clip. Otherwise it
    /// places a clone beside obj at obj's world position and, once the clip's length has passed,
    /// destroys that AudioSource component.
    /// </summary>
    public AudioSource BundSound2(GameObject obj, string name, bool bl = false)
    {
        AudioSource audio = obj.GetComponentInChildren<AudioSource>();
        if (audio == null)
        {
            audio = getSound();
            audio.clip = (AudioClip)Resources.Load("Music/" + name, typeof(AudioClip));
            audio.transform.parent = obj.transform.parent;
            audio.transform.position = obj.transform.position;
            audio.loop = bl; 
            audio.gameObject.name = name;
            if (bl) { listloop.Add(audio); }
            Destroy(audio, audio.clip.length);
        }
        return audio;
    }

    /// <summary>
    /// Same lookup as BundSound2, but the clone is parented under obj at its origin so it follows
    /// obj, and it is not scheduled for destruction.
    /// </summary>
    public AudioSource BundSound(GameObject obj, string name, bool bl = false)
    {
 
       AudioSource audio = obj.GetComponentInChildren<AudioSource>();
       if (audio == null)
       {
           audio = getSound();
           audio.clip = (AudioClip)Resources.Load("Music/" + name, typeof(AudioClip));
           audio.transform.parent = obj.transform;
           audio.transform.localPosition = new Vector3(0, 0, 0);
           audio.loop = bl;
           if (bl) { listloop.Add(audio); }
           audio.gameObject.name = name;
       }
       return audio;
    }
    
    /// <summary>
    /// Loads the footstep loop stopped, so it sounds only when WalkMusic plays it.
    /// </summary>
    private void initWalk()
    { 
        mAudioSourceWalk.clip = (AudioClip)Resources.Load("Music/Walk", typeof(AudioClip));
        mAudioSourceWalk.loop = true;
        mAudioSourceWalk.Stop();
    }
    
    private void initWalk2()
    { 
        mAudioSourceWalk2.clip = (AudioClip)Resources.Load("Music/SwampWalking", typeof(AudioClip));
        mAudioSourceWalk2.loop = true;
        mAudioSourceWalk2.Stop();
    }
    
    /// <summary>
    /// Silences by volume rather than Stop, so the sources keep playing and keep their place in the
    /// clip.
    /// </summary>
    private void PauseMusic()
    {
        for (int i = 0; i < MusicListB.Count; i++)
        {
            MusicListB[i].volume = 0;
        }
        for (int i = 0; i < MusicListA.Count; i++)
        {
            MusicListA[i].volume = 0;
        }
        for (int i = 0; i < listloop.Count; i++)
        {
            if (listloop[i] != null)
            {
                listloop[i].volume = 0;
            }
        }
    }

    private void StartMusic()
    {
        for (int i = 0; i < MusicListB.Count; i++)
        {
            MusicListB[i].volume = 1;
        }
        for (int i = 0; i < MusicListA.Count; i++)
        {
            MusicListA[i].volume = 1;

            // Keeps the Rain layer at half volume, matching PlayMusic.
            if (MusicListA[i].gameObject.name.Equals("Rain"))
            { MusicListA[i].volume = 0.5f; }
        }
        for (int i = 0; i < listloop.Count; i++)
        {
            if (listloop[i] != null)
            {
                listloop[i].volume = 1;
            }
        }
    }
 
    /// <summary>
    /// Names the GameObject after the clip so StartMusic and PlayOtherMusic can recognise it by
    /// name.
    /// </summary>
    private void PlayMusic(AudioSource ado, string name)
    {
        ado.Stop();
        ado.clip = (AudioClip)Resources.Load("Music/" + name, typeof(AudioClip));
        ado.loop = true;
        ado.gameObject.name = name;
        ado.Play();
        // Rain starts at half volume only if the music is not muted.
        if(name.Equals("Rain") && ado.volume > 0)
        { ado.volume = 0.5f; }
        MusicListA.Add(ado);
    }

    /// <summary>
    /// Only prepares the clip; PlayOtherMusic starts it later.
    /// </summary>
    private void OtherMusic(AudioSource ado, string name)
    {
        ado.Stop();
        ado.clip = (AudioClip)Resources.Load("Music/" + name, typeof(AudioClip));
        ado.loop = false; 
        ado.gameObject.name = name;
        MusicListB.Add(ado);
    }

    /// <summary>
    /// Round robin over MusicListB: with 3 entries, otherM goes 0, 1, 2, 0. A Thunder entry also
    /// posts the PlayThunder notification.
    /// </summary>
    private void PlayOtherMusic()
    {
        if (MusicListB.Count > 0)
        {
            AudioSource ado = MusicListB[otherM];
            if (ado != null)
            { 
                ado.Play();
                if (ado.gameObject.name.Equals("Thunder"))
                { NotificationCenter.DefaultCenter().PostNotification(this, "PlayThunder", null); }
                if (otherM == (MusicListB.Count - 1))
                { otherM = 0; }
                else { otherM++; }
            } 
        }
    }

    /// <summary>
    /// Cancels any earlier schedule first. Difficulty 0 plays thunder every 30 s after 30 s; 1
    /// every 20 s after 20 s; 2 first after 5 s, then every 10 s. Any other value leaves thunder
    /// off.
    /// </summary>
    public void PlayDiffecty()
    { 
        CancelInvoke("PlayThunder");
        if (ServerManage.difficulty == 0)
        {
            InvokeRepeating("PlayThunder", 30, 30);
        }
        else if (ServerManage.difficulty == 1)
        {
             InvokeRepeating("PlayThunder", 20, 20);
        }
        else if (ServerManage.difficulty == 2)
        {
             InvokeRepeating("PlayThunder", 5, 10);
        }
    }

    public void PlayThunder()
    {
        PlayVoice("Thunder");
        NotificationCenter.DefaultCenter().PostNotification(this, "PlayThunder", null);
    }

    /// <summary>
    /// Destroys the GameObjects behind both lists and empties them; listloop is left untouched.
    /// </summary>
    private void ClearMusic()
    {
        otherM = 0;
        for (int i = 0; i < MusicListB.Count; i++)
        {
            Destroy(MusicListB[i].gameObject);
        }
        MusicListB.Clear();
        for (int i = 0; i < MusicListA.Count; i++)
        {
            Destroy(MusicListA[i].gameObject);
        }
        MusicListA.Clear();
    }

    /// <summary>
    /// An empty name only logs. A played clone is destroyed once its clip's length has passed.
    /// </summary>
    public void PlayVoice(string name)
    { 
        if (name == string.Empty)
        {
            Debug.LogWarning("Voice = null");
            return;
        }
        AudioSource audio = getVoice();
        AudioClip clip = (AudioClip)Resources.Load("Music/" + name, typeof(AudioClip));
        if (audio != null && clip != null)
        {
            audio.clip = clip;
            audio.loop = false;
            audio.Play();
            Destroy(audio.gameObject, clip.length);
        }
    }

    /// <summary>
    /// Does nothing when captid is already the current level. For example, a row with Rain 1 and
    /// Wolfcry 1 puts the main track and Rain in MusicListA and Wolfcry in MusicListB.
    /// </summary>
    public void PlayBkMusic(int captid)
    {
        if (captid != capt)
        {
            capt = captid;
            // Clearing bkm makes a later PlayBkMusic(string) restart, even with the previous name.
            bkm = string.Empty; 
            ClearMusic();
            if (XMLUtil.GetInstance().BKMusic_XML.ContainsKey(captid))
            {
                BKMusic bk = XMLUtil.GetInstance().BKMusic_XML[captid];
                PlayMusic(getMusic(), bk.Music);
                if (bk.Rain > 0)
                { PlayMusic(getMusic(), "Rain"); }
                if (bk.Bustle > 0)
                { PlayMusic(getMusic(), "Bustle"); }
                if (bk.ScreamMale > 0)
                { OtherMusic(getMusic(), "ScreamMale"); }
                if (bk.ScreamFemale > 0)
                { OtherMusic(getMusic(), "ScreamFemale"); }
                if (bk.Wolfcry > 0)
                { OtherMusic(getMusic(), "Wolfcry"); }
                if (bk.Drip > 0)
                { PlayMusic(getMusic(), "Drip"); }
            }
            else 
            {
                // An id missing from the table falls back to a random id that is in it.
                PlayRandomBKM();
            }
        }
    }

    /// <summary>
    /// Setting capt to 0 lets any later level call rebuild the set.
    /// </summary>
    public void PlayBkMusic(string name)
    {
        if (!bkm.Equals(name))
        {
            bkm = name;
            capt = 0;
            ClearMusic();
            PlayMusic(getMusic(), name);
        }
    }

    /// <summary>
    /// The sign of i chooses the clip: i &gt;= 0 plays Walk, i &lt; 0 plays Walk2 and stops the
    /// other. It restarts when the chosen clip is not playing or i differs from the last call.
    /// Calling with 1 twice plays once; calling with 1 and then 2 restarts Walk.
    /// </summary>
    public void WalkMusic(float i)
    {
        if ((i >= 0 && !mAudioSourceWalk.isPlaying) || (i < 0 && !mAudioSourceWalk2.isPlaying) || I0 != i)
        {
            if (i >= 0)
            {
                mAudioSourceWalk.Play();
                mAudioSourceWalk2.Stop();
            }
            else
            {
                mAudioSourceWalk2.Play();
                mAudioSourceWalk.Stop();
            }
        }
        I0 = i;
    }

    public void StopWalkMusic()
    { 
        mAudioSourceWalk.Stop();  
        mAudioSourceWalk2.Stop();  
    }

    /// <summary>
    /// Plays key only the first time an id is seen, until DelMostFind removes that id.
    /// </summary>
    public void PlayMostFind(int id, string key)
    {
        if (!mostlist.Contains(id))
        {
            mostlist.Add(id);
            PlayVoice(key);
        }
    }

    public void DelMostFind(int id)
    { 
        if (mostlist.Contains(id))
        {
            mostlist.Remove(id);
        }
    }

    public void PlayRandomBKM()
    {
        List<int> list = new List<int>();
        foreach (int i in XMLUtil.GetInstance().BKMusic_XML.Keys)
        {
            list.Add(i);
        }

        // Range with int bounds excludes the upper bound, so i2 is a valid index into list.
        int i2 = UnityEngine.Random.Range(0, list.Count);
        int mmid = list[i2];
        PlayBkMusic(mmid);
    }
}


/// <summary>
/// One row of the BKMusic table. PlayBkMusic enables a layer when its field is greater than 0, and
/// Music names the main clip under "Music/".
/// </summary>
public class BKMusic
{
    public int captid;
    public int Rain;
    public int Thunder;
    public int Bustle;
    public int ScreamMale;
    public int ScreamFemale;
    public int Wolfcry;
    public int Drip;
    public string Music;
}

public class Role_Voice
{
    public int roleid;
    public string find;
    public string dead;
    public string npc;
}

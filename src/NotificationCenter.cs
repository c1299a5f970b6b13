/*
 * Routes named messages between components. Observers register under a notification name in a
 * shared table. Posting a Notification looks up that name and uses Unity's SendMessage to call the
 * method with the same name on each observer's GameObject, passing the Notification as the
 * argument. The table lives in the one component that DefaultCenter creates on first use, so every
 * caller shares the same registrations. Destroyed observers are dropped during the next post of
 * their name.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 通知类
/// </summary>
public class Notification
{
    /// <summary>
    /// 发送数据的对象 
    /// </summary>
    public object sender;
    /// <summary>
    /// 消息名字 
    /// </summary>
    public string name;
    /// <summary>
    /// 发送数据 
    /// </summary>
    public object data;

    /// <summary>
    /// 创建一个通知对象
    /// </summary>
    /// <param name="aSender">发出通知的对象</param>
    /// <param name="aName">通知的名称</param>
    public Notification(object aSender, string aName)
    {
        sender = aSender;
        name = aName;
        // Posts made through this constructor carry null data, so handlers that read data must
        // expect null.
        data = null;
    }
    /// <summary>
    /// 创建一个通知对象
    /// </summary>
    /// <param name="aSender">发出通知的对象</param>
    /// <param name="aName">通知的名称</param>
    /// <param name="aData">通知的数据</param>
    public Notification(object aSender, string aName, object aData)
    {
        sender = aSender;
        name = aName;
        data = aData;
    }
}



/// <summary>
/// 消息管理类
/// </summary>
public class NotificationCenter : MonoBehaviour
{

    //单例
    static NotificationCenter mInstance = null;


    /// <summary>
    /// 用来保存所有的观察者
    /// < Notification.name, List < observer > >
    /// </summary>
    Hashtable mHashtable;
    /// <summary>
    /// 构造函数
    /// </summary>
    NotificationCenter()
    {
        // Keys are notification names and values are List<object> of observers; a name's entry
        // appears on its first AddObserver and is removed when RemoveObserver empties it.
        this.mHashtable = new Hashtable();
    }
    /// <summary>
    /// 默认中心
    /// </summary>
    /// <returns></returns>
    public static NotificationCenter DefaultCenter()
    {
        // On first use this creates a GameObject named "NotificationCenter" carrying this
        // component; later calls return that same instance.
        if (mInstance == null)
        {
            GameObject o = new GameObject("NotificationCenter");
            mInstance = o.AddComponent<NotificationCenter>();
        }
        return mInstance;
    }
    /// <summary>
    /// 添加指定消息名称的观察者 
    /// </summary>
    /// <param name="observer"></param>
    /// <param name="name"></param>
    public void AddObserver(object observer, string name)
    {
        this.AddObserver(observer, name, null);
    }
    /// <summary>
    /// 添加指定消息名称的观察者 
    /// </summary>
    /// <param name="observer"></param>
    /// <param name="name"></param>
    /// <param name="sender"></param>
    public void AddObserver(object observer, string name, object sender)
    {
        // An empty name is rejected in the same way as null, with ArgumentNullException.
        if (string.IsNullOrEmpty(name))
        {
            throw new System.ArgumentNullException("name=null");
        }
        if (this.mHashtable[name] == null)
        {
            this.mHashtable[name] = (new List<object>());
        }
        List<object> observers = (List<object>)this.mHashtable[name];
        // Registering the same observer twice for one name keeps a single entry, so it gets each
        // post once.
        if (!observers.Contains(observer))
        {
            observers.Add(observer);
        }
    }
    /// <summary>
    /// 移除指定消息名称的观察者
    /// </summary>
    /// <param name="observer"></param>
    /// <param name="name"></param>
    public void RemoveObserver(object observer, string name)
    {
        if (string.IsNullOrEmpty(name))
        {
            throw new System.ArgumentNullException("name=null");
        }

        List<object> observers = (List<object>)this.mHashtable[name];
        if (observers != null)
        {
            if (observers.Contains(observer))
            {
                observers.Remove(observer);
            }
            // Dropping the empty list lets AddObserver's null check create a fresh one, and a
            // later post to this name finds no list and does nothing.
            if (observers.Count == 0)
            {
                mHashtable.Remove(name);
            }
        }
    }
    /// <summary>
    /// 不可以传递消息数据
    /// </summary>
    /// <param name="aSender"></param>
    /// <param name="aName"></param>
    public void PostNotification(object aSender, string aName)
    {
        this.PostNotification(aSender, aName, null);
    }
    /// <summary>
    /// 可以传递消息数据
    /// </summary>
    /// <param name="aSender"></param>
    /// <param name="aName"></param>
    /// <param name="aData"></param>
    public void PostNotification(object aSender, string aName, object aData)
    {

        PostNotification(new Notification(aSender, aName, aData));
    }

    //发送消息
    public void PostNotification(Notification ev)
    {
        if (ev == null)
        {
            throw new System.ArgumentNullException("ev=null");
        }
        // Unlike AddObserver and RemoveObserver, an empty name here returns silently instead of
        // throwing.
        if (string.IsNullOrEmpty(ev.name)) return;
        //根据消息名称找观察者
        List<System.Object> observers = (List<System.Object>)this.mHashtable[ev.name];
        if (observers != null)
        {
            //保存（保存将要被移除的观察者）
            List<System.Object> temp = new List<object>();

            // For each live observer, SendMessage calls a method named after the notification on
            // every script of its GameObject, e.g. ReturnSendMapScore on SelfMapCenter;
            // DontRequireReceiver skips objects without such a method without an error.
            for (int i = 0; i < observers.Count; i++)
            {
                object o = observers[i];

                // Observers must be MonoBehaviours, because the cast throws for any other type. A
                // null entry or a destroyed component tests false below and is collected for
                // removal.
                MonoBehaviour obj = (MonoBehaviour)o;
                //如果被销毁
                if (!obj)
                {
                    temp.Add(o);
                }
                else
                {

                    //转发消息
                    obj.SendMessage(ev.name, ev, SendMessageOptions.DontRequireReceiver);


                }
            }
            //遍历将要被移除的观察者，将其移除
            for (int i = 0; i < temp.Count; i++)
            {
                // Removal waits until the loop ends, because removing inside the index loop would
                // shift later observers down one slot and skip the next one.
                object o = temp[i];
                observers.Remove(o);
            }
        }
    }
}

/*
 * Reacts when a collider enters this object's trigger. If the other object's name equals tager,
 * contains tagerContains or equals an entry of tagers, it sends functionName to EventReceive and
 * then destroys this object, stops it, or both, according to result.
 */
using UnityEngine;
using System.Collections.Generic;
public class TriggerChoose : MonoBehaviour {
		public enum Result
		{
			OnDestory,                 // 销毁
			OnStop,               // 碰撞后,停止移动
			OnStopAndDestory,     // 碰撞后,停止移动,然后销毁对象
		}
		/// <summary>
		/// Delay in seconds passed to Destroy.
		/// </summary>
		public float time = 0;
		public string tager = string.Empty;
		public string tagerContains =string.Empty;
        public List<string> tagers = new List<string>();
		public GameObject EventReceive;
		public string functionName;
		public Result result = Result.OnDestory;
		// Use this for initialization
		void Start () {
		
		}
		
		// Update is called once per frame
		void Update () {
		
		}

		/// <summary>
		/// Each rule is checked separately, so a name that matches several rules runs
		/// GameObjectResult once per match.
		/// </summary>
		void OnTriggerEnter(Collider other)
		{
	
			if(other.gameObject.name == tager)
			{
				GameObjectResult(this.gameObject,other.gameObject);
			}
			// Skipped when empty, since every name contains the empty string.
			if(tagerContains !=string.Empty)
			{
				if(other.gameObject.name.Contains(tagerContains))
				{
					GameObjectResult(this.gameObject,other.gameObject);
				}
			}
            for (int i = 0; i < tagers.Count; i++)
            {
                if (other.gameObject.name == tagers[i])
                {
                    GameObjectResult(this.gameObject, other.gameObject);
                }
            }
			
		}
		
		private void GameObjectResult(GameObject obj,GameObject ColliderTrigger)
		{
			if(EventReceive != null)
			{
			    // DontRequireReceiver avoids an error when EventReceive has no method by that
			    // name. The entering object is passed as the argument.
			    EventReceive.SendMessage(functionName,ColliderTrigger.gameObject,SendMessageOptions.DontRequireReceiver);
			}
			if(result ==Result.OnDestory||result ==Result.OnStopAndDestory)
			{
				Destroy(obj,time);
			}
			if(result ==Result.OnStop||result ==Result.OnStopAndDestory)
			{
			    // Stopping only zeroes the velocity, and an object without a Rigidbody is left as
			    // it is.
			    Rigidbody rg = obj.GetComponent<Rigidbody>();
			    if (rg != null)
			    {
				    rg.velocity = Vector3.zero;
		    	}
			}
		}
}

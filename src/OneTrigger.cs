using UnityEngine;

/// <summary>
/// Trigger icon, built the same way as OneEffect. It keeps its own copy of the TriggerBase.
/// </summary>
public class OneTrigger : MonoBehaviour {
    public TriggerBase mTrigger;

	public OneTrigger() {
	}

	public void init(TriggerBase tb) {
        mTrigger = new TriggerBase(tb);

        UISprite sprite = this.gameObject.GetComponentInChildren<UISprite>();
        sprite.spriteName = tb.picture;
        sprite.MakePixelPerfect();
        sprite.transform.localScale = Vector3.one;
        sprite.GetComponent<UISprite>().width = 120;
        sprite.GetComponent<UISprite>().height = 120;
        sprite.GetComponent<UISprite>().depth = tb.depth;
        UIEventListener.Get(sprite.gameObject).onClick = Click;
	}

    private void Click(GameObject go) {
        // A click on a placed copy, which sits under TriggerObj, is ignored. Only the palette
        // template is cloned here.
        if (this.gameObject.transform.parent.name == "TriggerObj") {
            return;
        }

        UIManager.GetInstance().CloneTObj(go, this);
    }
}

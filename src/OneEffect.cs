using UnityEngine;

/// <summary>
/// Effect icon. The copy kept inside is separate from the template passed in, so later edits don't
/// change the palette entry.
/// </summary>
public class OneEffect : MonoBehaviour {
    public EControl mEcontrol;

	public OneEffect() {
	}

	public void init(EControl ec) {
        mEcontrol = new EControl(ec);

        UISprite sprite = this.gameObject.GetComponentInChildren<UISprite>();
        sprite.spriteName = ec.imgname;
        sprite.MakePixelPerfect();
        sprite.transform.localScale = Vector3.one;
        // Forces a 120x120 icon after MakePixelPerfect, whatever the sprite's real size.
        sprite.GetComponent<UISprite>().width = 120;
        sprite.GetComponent<UISprite>().height = 120;
        sprite.GetComponent<UISprite>().depth = ec.depth;
        UIEventListener.Get(sprite.gameObject).onClick = Click;
	}

    private void Click(GameObject go) {
        // A click on a placed copy, which sits under EffectObj, is ignored. Only the palette
        // template is cloned here.
        if(this.gameObject.transform.parent.name == "EffectObj") {
            return;
        }

        UIManager.GetInstance().CloneEObj(go, this);
    }
}

/*
 * Finds the first MapClone, TrapEClone and TrapTClone component under this object and hands each
 * one found to the matching UI center's CloneObj. The obj argument is not read.
 */
using UnityEngine;

public class CloneBg : MonoBehaviour {


	public CloneBg() {
	}

    private void Clone(GameObject obj) {
        MapClone m_c = this.gameObject.GetComponentInChildren<MapClone>();
        if (m_c != null) {
            MapUICenter.GetInstance().CloneObj(m_c.gameObject);
        }

        // Both trap kinds are looked up independently, so both get cloned when both are present.
        TrapEClone t_eC = this.gameObject.GetComponentInChildren<TrapEClone>();
        TrapTClone t_tC = this.gameObject.GetComponentInChildren<TrapTClone>();
        if (t_eC != null) {
            TrapUICenter.GetInstance().CloneObj(t_eC.gameObject);
        }
        if (t_tC != null) {
            TrapUICenter.GetInstance().CloneObj(t_tC.gameObject);
        }
    }
}

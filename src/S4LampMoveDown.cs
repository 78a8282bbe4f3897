/*
 * At start, records pos as opened and this lamp as deleted. After 2.5 s it slides the lamp onto
 * pos over 0.8 s, shows pos and destroys the lamp.
 */
using DG.Tweening;
using UnityEngine;

public class S4LampMoveDown : MonoBehaviour {

    public Transform pos;

	void Start () {
        Invoke("MoveDown", 2.5f);
        GameSave.instance.SaveOpenPath(pos);
        GameSave.instance.SaveDeletePath(transform);
	}

    private void MoveDown()
    {
        transform.DOMove(pos.position, 0.8f).OnKill(()=> {
            pos.gameObject.SetActive(true);
            Destroy(this.gameObject);
        });
    }
}

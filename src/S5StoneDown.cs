/*
 * After one second, drops this object onto finalPos, fades soilder2 out, then shows down and saves
 * both removals plus the opened path.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class S5StoneDown : MonoBehaviour
{
    public Transform finalPos;
    public Transform soilder2;
    public Transform down;

    private void Start()
    {
        Invoke("StoneDown", 1f);
    }

    void StoneDown()
    {
        transform.DOMove(finalPos.position, 0.3f).SetEase(Ease.InQuint).OnKill(() =>
        {
            soilder2.GetComponent<Image>().DOFade(0, 0.3f).OnKill(() => {
                down.gameObject.SetActive(true);
                // Destroy runs at frame end, so transform still works on the next line.
                Destroy(gameObject);
                GameSave.instance.SaveDeletePath(transform);
                GameSave.instance.SaveOpenPath("Mains/S5/S5Soilder2Down");
                soilder2.gameObject.SetActive(false);
                GameSave.instance.SaveDeletePath(soilder2);
            });
        });
    }
}

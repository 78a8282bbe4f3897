/*
 * Reacts only when the selected tool is named S3MedicineBottle. The gap image fades and turns a
 * quarter, and the tool icon flies to this object. A pulling image then fades out, and finally
 * both stages slide to their target heights and swap for their final versions. The save records
 * are written at once on click, before any animation has run.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class S3MedicineUse : MonoBehaviour, IPointerClickHandler
{
    public Transform leftStage, leftStageFinal, rightStage, rightFinalStage, lPos, rPos;

    public Transform gap, pulling;

    public void OnPointerClick(PointerEventData eventData)
    {
        if (Tools.GetUsingName() == "S3MedicineBottle")
        {
            // The 0.8 s fade outlasts the 0.4 s rotation, so it is still running when the tool
            // step starts.
            gap.GetComponent<Image>().DOFade(0f, 0.8f).SetEase(Ease.Linear);
            gap.DORotate(new Vector3(0f, 0f, 90f), 0.4f).OnKill(() =>
            {
                Tools.UseTool(this.transform, 0.01f, () =>
                {
                    pulling.gameObject.SetActive(true);
                    pulling.GetComponent<Image>().DOFade(0f, 0.8f).OnKill(() =>
                    {
                        Destroy(pulling.gameObject);
                        LeftRightMove();
                    });
                    GameSave.instance.SaveTools();
                });
            });
            GameSave.instance.SaveDeletePath("Mains/S3/S3RightMask");
            GameSave.instance.SaveDeletePath("Mains/S3/S3StageLeftMask");
            GameSave.instance.SaveOpenPath("Mains/S3/S3LeftShow");
            GameSave.instance.SaveOpenPath("Mains/S3/S3RightShow");
        }
    }

    void LeftRightMove()
    {
        leftStage.DOMoveY(lPos.position.y, 1f).OnKill(() =>
        {
            // Destroying the parent removes the moving stage and everything under it before the
            // final stage is shown.
            Destroy(leftStage.parent.gameObject);
            leftStageFinal.gameObject.SetActive(true);
        });
        rightStage.DOMoveY(rPos.position.y, 1f).OnKill(() =>
        {
            Destroy(rightStage.parent.gameObject);
            rightFinalStage.gameObject.SetActive(true);
        });
    }
}

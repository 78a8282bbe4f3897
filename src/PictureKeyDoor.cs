/*
 * Runs a picture combination lock in which each target image cycles through pictures when clicked.
 * When the indices of the first checkCounts targets match CorrectKey, the step is recorded and
 * ShowAndHide applies the configured open and close changes. At Start each target gets a
 * ClickToChangePic that calls back into this component.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PictureKeyDoor : MonoBehaviour
{
    public GameObject btnSwitch;
    public List<GameObject> changeTars;//保存要更改的图片物体
    public int checkCounts;//检查图片的个数
    
    public List<int> picStartNums;
    public List<Sprite> pictures;//保存要更改的图片
    public string CorrectKey;//保存正确的密码

    string _nowKey;
    public bool doFade = true;


    public List<string> Steps_Need;
    public string Steps_Add;
    public List<GameObject> OpenTars, CloseTars;
    public string SceneName;
    public List<string> PathsOpenTars,PathsCloseTars;
    public bool doScale;


    public bool finishClick = false; //完成以后还能点击
    bool isFinished = false;
    private void Start()
    {
        if (checkCounts == 0)//检查的图片个数如果没选,那默认是全部检查
        {
            checkCounts = changeTars.Count;
        }
        for (int i = 0; i < changeTars.Count; i++)
        {
            // picStartNums[i] gives both the starting sprite and the starting index of target i,
            // so it needs an entry for every target.
            changeTars[i].AddComponent<ClickToChangePic>().Sets(this,pictures[picStartNums[i]],picStartNums[i]);
        }
        if (btnSwitch!=null)
        {
            btnSwitch.name = "SwitchButton";
            btnSwitch.AddComponent<ClickToChangePic>().Sets(this, null, 0);
        }
    }

    public void ClickThePicture(ClickToChangePic child)
    {
        if (!finishClick && isFinished)
        {
            return;
        }
        child.pictureID++; //按照序号更换精灵(这个序号要记录保存在物体的脚本中，不太好说)，记录当前精灵的序列编号
        // Indices wrap: with four pictures, index 3 advances to 4 and goes back to 0.
        if (child.pictureID >= pictures.Count)
        {
            child.pictureID = 0; //超出图片个数则返回原来的设置
        }
        child.ChangeSprite(pictures[child.pictureID]);//换图片

        SoundsManager.PlaySound_Key();
        // With a switch button, a click here only changes the picture and does not test the key.
        if (btnSwitch==null)
        {
            TryToOpen();
        }
    }

    public void TryToOpen()
    {
        if(Steps_Need.Count > 0 && !Steps.CheckStep(Steps_Need))
        {
            return;
        }
        _nowKey = string.Empty;
        foreach (var item in changeTars)//检测这些图片序列的对错
        {
            // The key is the indices joined as text. Indices 2, 0, 1 make 201, and checkCounts 2
            // compares only 20 with the first two characters of CorrectKey.
            _nowKey += item.GetComponent<ClickToChangePic>().pictureID.ToString();
        }
        if (_nowKey.Substring(0,checkCounts) != CorrectKey.Substring(0, checkCounts))//当之前的图片序列可判断对错，就加入对错判断，如果不对则不执行
        {
            Debug.Log(_nowKey.Substring(0, checkCounts));
            Debug.Log(CorrectKey.Substring(0, checkCounts));
            return;
        }
        if (!string.IsNullOrEmpty(Steps_Add))
        {
            Steps.AddStep(Steps_Add);
        }
        ShowAndHide.ShowHide(SceneName, PathsCloseTars, PathsOpenTars, OpenTars,CloseTars, doFade, doScale);
        SoundsManager.PlaySound_OpenDoor();
        isFinished = true;
    }

}

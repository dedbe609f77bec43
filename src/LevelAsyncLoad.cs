/*
 * Loading screen: grows a bar's x scale from 0 to 1 while private assets load. It polls
 * privateAssetLoading each frame, then loads the scene named in CurLevel asynchronously.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class LevelAsyncLoad : MonoBehaviour
{

    private Transform loadpre;


    IEnumerator Start()
    {

        loadpre = this.transform.FindChild("loadImgPre");
        // The target scene name is read before any waiting.
        string loadName = JMFUtils.LeveDataMgr.CurLevel;

        StartCoroutine(LoadTween(0.1f));

        StartCoroutine(JMFUtils.LoadData.LoadPrivateAsset());

        // Polls once per frame until the loader reports it has finished.
        while (true)
        {
            if (!JMFUtils.LoadData.privateAssetLoading)
            {
                break;
            }
            yield return 0;
        }

        AsyncOperation async = Application.LoadLevelAsync(loadName);


        yield return async;
    }

    IEnumerator LoadTween(float delaytime)
    {
        float fullScale = 1;
        float speed = 1.0f;

        loadpre.localScale = new Vector3(0, 1, 1);
        float pro = 0;
        while (true)
        {
            // At speed 1 the bar fills in about one second, independent of actual load progress.
            pro += speed * Time.deltaTime;
            loadpre.localScale = new Vector3(pro, 1, 1);

            if (pro >= fullScale)
            {
                break;
            }

            yield return 0;

        }




    }

}

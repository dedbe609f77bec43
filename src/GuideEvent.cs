/*
 * Drives one guide tip panel: Awake caches the text mesh and the next button, SetType fills the
 * text and decides whether the button shows, and the two click handlers play the click sound
 * before handing control back to the shared guide through JMFUtils.
 */
using UnityEngine;
/// <summary>
/// 指引脚本
/// </summary>
public class GuideEvent : MonoBehaviour {
     private Transform SureBtn;
     private Transform txtTr;
     private tk2dTextMesh textMesh;
     private GuideTipType type = GuideTipType.WordAndOperation;

     void Awake() {
         SureBtn = transform.FindChild("nextBtn");
         txtTr = transform.FindChild("txt");
         textMesh = txtTr.GetComponent<tk2dTextMesh>();
     }

     public void SetType(GuideTipType type,string str) {
        textMesh.text = str;
        // OnlyWord waits for a tap on the button, WordAndOperation hides the button, and any other
        // type blanks the text.
        if(type == GuideTipType.OnlyWord){
          SureBtn.gameObject.SetActive(true);
        }
        else if (type == GuideTipType.WordAndOperation) {
          SureBtn.gameObject.SetActive(false);
        }
        else {
          textMesh.text=string.Empty;
        }
     }

     public void SureClick() {
         JMFUtils.audioScript.playSound(PlayFx.BUTTONCLICK);
         if (JMFUtils.guideTip != null) {
             JMFUtils.guideTip();
         }
     }

     public void BreakClick() {
         JMFUtils.audioScript.playSound(PlayFx.BUTTONCLICK);
         JMFUtils.newBieGuide.BreakGuide();
     }
}

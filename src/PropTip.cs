/*
 * Sets up a prop description bubble from a prop id and text. When isRight is set, Init switches
 * the background sprite and shifts the text left. It wires the use button to the id and shows the
 * button only if the prop's info allows use from the pack. Escape destroys the bubble.
 */
using UnityEngine;


public class PropTip : MonoBehaviour {

	private Transform UseBtn;

	private tk2dTextMesh TxtCs;

	private Transform txtTr;

	private Vector3 txtOriPosition;

	private Vector3 oriScale;

	private tk2dSprite sprite;

	private TipType curType;

    private Vector3 transformOriPos;

	public float scaleTweenSpeed = 0.3f;

    public float moveOutSpeed = 0.5f;

	// Update is called once per frame
	void Update () {

		if( Input.GetKey(KeyCode.Escape))
		{
            Destroy(this.gameObject);
		}
	}


	public void Init(string id, string desc, Vector3 transformOriPos, bool isRight)
	{
		UseBtn = transform.FindChild("UseBtn");
		txtTr = transform.FindChild("TipsTxt");
		if(isRight)
		{
			transform.FindChild("TipBg").GetComponent<tk2dSprite>().SetSprite("fish_bag_in05");
			txtTr.transform.position += new Vector3(-0.9f,0,0);
		}

		UseBtn.GetComponent<OnClickUseBtn>().Init(id);

		// id must parse as an integer; int.Parse throws otherwise.
		PropInfo temPropInfo = JMFUtils.propDataMgr.GetPropInfoFromID(int.Parse(id));

		if (temPropInfo.canBeUseInPack == true)
		{
			UseBtn.gameObject.SetActive(true);
		}
		else
		{
			UseBtn.gameObject.SetActive(false);
		}

        txtTr.GetComponent<tk2dTextMesh>().text = desc;

	}
}

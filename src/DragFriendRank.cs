using UnityEngine;

[RequireComponent(typeof(BoxCollider), typeof(tk2dUIItem))]
public class DragFriendRank :MonoBehaviour
{
    [HideInInspector]
    public tk2dUIItem uiItem;

    [HideInInspector]
    public tk2dUIManager uiManager;
    //the state of dragbar which is being draged
    bool isBtnActive = false;
    //the Y axis value of mouse pos for the moment
    private float preMouseY;
    //the Y axis value of mouse pos for vary 
    private float curMouseY;
    //the original Y axis value of dragBar before dragging
    private float startPosY;
    private float mouseIncrement;
    //the gameobject of the main camera and main transform of the dragbar
    private Camera viewingCamera;
    private Transform dragTransform;
    public bool ismoveX = false;
    public bool ismoveY = true;
    public bool ismoveXY = false;
    //the offset of camera axis
    private Vector3 offset = Vector3.zero;
    //the world position of the touch point
    private Vector3 worldPos;
    //the new target position of the dragbar
    private Vector3 smoothTargetPos = Vector3.zero;

    public string userID;
    // Use this for initialization
    void Start()
    {
        this.viewingCamera = Camera.main;
        // The dragged object is this item's grandparent, so the item must sit two levels below it.
        this.dragTransform = this.transform.parent.parent;
    }
       void OnEnable()
    {
        if (uiItem == null)
        {
            uiItem = GetComponent<tk2dUIItem>();
        }

        if (uiItem)
        {
            uiItem.OnDown += ButtonDown;
            uiItem.OnRelease += ButtonRelease;
            uiItem.OnClick += clickAction;
        }
    }

    void OnDisable()
    {
        if (uiItem)
        {
            uiItem.OnDown -= ButtonDown;
            uiItem.OnRelease -= ButtonRelease;
            uiItem.OnClick -= clickAction;
        }

        // If disabled mid-drag, the per-input update is unhooked, but only when a UI manager
        // already exists.
        if (isBtnActive)
        {
            if (tk2dUIManager.Instance__NoCreate != null)
            {
                tk2dUIManager.Instance.OnInputUpdate -= UpdateBtnPosition;
            }
            isBtnActive = false;
        }
    }
    

    void UpdateBtnPosition()
    {
        //calculate the new position and asign it to the draged bar       
        smoothTargetPos = CalculateNewPos();
        JMFUtils.friendControlUI.HandDrag(smoothTargetPos);

    }

    //calculate the new position of draged bar
    Vector3 CalculateNewPos()
    {
        Vector2 touchPos = uiItem.Touch.position;

        // preMouseY changes only when y actually moves, so it holds the last distinct y and the
        // release delta is the final movement step.
        if (curMouseY != touchPos.y)
        {
            preMouseY = curMouseY;
        }

        curMouseY = touchPos.y;
        // Depth is the camera-to-drag-plane distance, so the touch maps onto the plane the dragged
        // object lies in.
        worldPos = viewingCamera.ScreenToWorldPoint(new Vector3(touchPos.x, touchPos.y, dragTransform.position.z - viewingCamera.transform.position.z));
        worldPos.z = dragTransform.position.z;
        worldPos += offset;
        return worldPos;
    }

    //the action that dragBar is or was being pressed,initial offset and cache the position of mousecursor
    public void ButtonDown()
    {
        if (!isBtnActive)
        {
            tk2dUIManager.Instance.OnInputUpdate += UpdateBtnPosition;
        }
        isBtnActive = true;
        offset = Vector3.zero;
        curMouseY = preMouseY = startPosY = Input.mousePosition.y;
        Vector3 touchPos = CalculateNewPos();
        // offset was zeroed so the call above returns the raw touch point. With the object at y 2
        // and the touch at 1.5, offset is 0.5, and a touch at 1.8 places it at 2.3.
        offset = this.dragTransform.position - touchPos;


    }

    //the action that dragBar is not being pressed
    public void ButtonRelease()
    {


        if (isBtnActive)
        {
            tk2dUIManager.Instance.OnInputUpdate -= UpdateBtnPosition;
        }
        isBtnActive = false;
        // No vertical movement recorded since the press counts as a tap, so no slide is started.
        if (this.curMouseY == this.startPosY)
        {
            return;
        }
        curMouseY = Input.mousePosition.y;
        float fingerChange = curMouseY - preMouseY;
        StartCoroutine(JMFUtils.friendControlUI.FingersSliding(fingerChange));
    }

    // called when touch is over this uiitem
    public void clickAction()
    {

        JMFUtils.friendControlUI.SelectFriend(this.transform, userID);
      
    }
}

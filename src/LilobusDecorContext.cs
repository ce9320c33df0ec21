/*
 * Singleton context menu with rotate and change buttons that follows a Lilobus box's interaction
 * icon. Show attaches it to a box and its object under the game interface's lilobus container.
 * Update tracks the icon each frame. It hides, destroying the singleton, during cutscenes, while a
 * dialog is open, or once the object or its icon is gone.
 */
using UnityEngine;

public class LilobusDecorContext : Singleton<LilobusDecorContext>
{
	public GameObject btnRotate;
    public GameObject btnChange;

	GameObject attachedGO;
    LilobusBox attachedBox;

    public LilobusBox liloBox
    {
        get { return attachedBox; }
    }

    protected override void Init()
    {
        base.Init();
    }

    public void Show(LilobusBox box, GameObject go)
    {
        attachedBox = box;
        attachedGO = go;

        transform.SetParent(GameInterface.instance.lilobus, false);
        transform.position = attachedGO.GetComponent<InteractiveObject>().icon.transform.position;
    }

    public void Update()
    {
        if (CutSceneController.isCutSceneRun || (DialogInterface.HasInstance && DialogInterface.instance.isActiveAndEnabled))
        {
            Hide();
            return;
        }

        if (attachedGO != null && attachedGO.GetComponent<InteractiveObject>().icon != null)
        {
            transform.position = attachedGO.GetComponent<InteractiveObject>().icon.transform.position;
        }
        else
        {
            Hide();
        }

        // The player controller is stopped on every frame that reaches this point, including the
        // frame in which the icon was lost.
        PlayerController.instance.Stop();
    }

    public void OnClickRotate()
    {
        LilobusInterface.instance.needHideContext = false;
		LilobusController.Rotate(attachedBox, attachedGO);
        AudioManager.instance.PlayUI(GamePreferences.instance.nextDialog);
    }

    public void OnClickChange()
    {
        // Change passes the box's instance UID to LilobusController and then closes the menu.
        LilobusController.ClickBox(attachedBox.boxArtikul.InstanceUID);
        Hide();
    }

	public void Hide()
    {
		attachedGO = null;
        attachedBox = null;
        DestroySingleton();
    }
}

/*
 * One row of the save window. Save opens an input prompt prefilled with a summary and sends a save
 * request with the accepted text. Load clears SaveInterface.isOpen, requests that save, and then
 * reloads the game.
 */
using System;
using TMPro;
using UnityEngine;

[RequireComponent(typeof(RectTransform))]
public class SaveInterfaceItem : MonoBehaviour
{
    public virtual void Start()
    {
        this.text.text = this.itemName;
    }

    public void ClickSave()
    {
        String summary = Reference.GetAsset<SceneInfo>(ScenePreferences.CurrentSceneUID).SceneName;
        summary += "\nExp: " + Singleton<Inventory>.instance.GetItem(Model.EXP_UID).count + ", $" + Singleton<Inventory>.instance.GetItem(Model.MONEY_UID).count;
        // The minute is built from its tens and units digits, so 7 prints as "07". Month, day and
        // hour are not padded.
        summary += "\n" + DateTime.Now.Year + "/" + DateTime.Now.Month + "/" + DateTime.Now.Day + " " + DateTime.Now.Hour + ":" + DateTime.Now.Minute / 10 + DateTime.Now.Minute % 10;
        PromptInputWindow.Prompt(summary, this.onAcceptName, null);
    }

    private void onAcceptName(String name)
    {
        // The sentinel row sends an empty save name instead of its label; other rows reuse their
        // own name.
        String saveName = (this.itemName != SaveInterface.NEW_SAVE_SLOT) ? this.itemName : String.Empty;
        Storage.DoRequest(new SRODebugSave(saveName, name), this.OnDebugSave);
    }

    private void OnDebugSave(StorageRequest request)
    {
        if (request.success)
        {
            // A successful save closes the save window; a failure leaves it open and shows a
            // message.
            Singleton<SaveInterface>.instance.Close();
        }
        else
        {
            Singleton<MessageWindow>.instance.Show("Save failed!", null, MessageWindow.Options.None);
        }
    }

    public void ClickLoad()
    {
        SaveInterface.isOpen = false;
        Storage.DoRequest(new SRODebugLoad(this.itemName), this.OnDebugLoad);
    }

    private void OnDebugLoad(StorageRequest request)
    {
        // The game reloads whether or not the load request succeeded.
        Game.Reload(true);
    }

    public String itemName;

    public TextMeshProUGUI text;
}

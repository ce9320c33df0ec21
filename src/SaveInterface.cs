/*
 * Save-slot window. Open and LoadAll clear the rows, hide the close button and request a list of
 * saves. The reply adds one row per save plus a final NEW_SAVE_SLOT row, then shows the close
 * button again. The static isOpen blocks a second Open until Close or a load clears it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SaveInterface : GameWindow<SaveInterface>
{
    public void Start()
    {
    }

    public override void Open()
    {
        if (SaveInterface.isOpen)
        {
            return;
        }
        SaveInterface.isOpen = true;
        base.Open();
        // Rows are removed from the last index down, so the indices of the remaining children stay
        // valid during the loop.
        for (Int32 i = this.items.childCount - 1; i >= 0; i--)
        {
            UnityEngine.Object.DestroyObject(this.items.GetChild(i).gameObject);
        }
        // The close button is hidden while a request is pending, and Close checks it, so the
        // window cannot close before the reply arrives.
        this.buttonClose.gameObject.SetActive(false);
        Storage.DoRequest(new SROGetSaveList(), this.OnSaveList);
    }

    private void OnSaveList(StorageRequest request)
    {
        this.buttonClose.gameObject.SetActive(true);
        this.list = (request as SROGetSaveList).saves;
        // The sentinel row always comes last; SaveInterfaceItem treats it as a new slot.
        this.list.Add(SaveInterface.NEW_SAVE_SLOT);
        for (Int32 i = 0; i < this.list.Count; i++)
        {
            GameObject row = UnityEngine.Object.Instantiate<GameObject>(this.itemPrefab);
            row.transform.SetParent(this.items, false);
            row.GetComponent<SaveInterfaceItem>().itemName = this.list[i];
        }
    }

    public void LoadAll()
    {
        for (Int32 i = this.items.childCount - 1; i >= 0; i--)
        {
            UnityEngine.Object.DestroyObject(this.items.GetChild(i).gameObject);
        }
        this.buttonClose.gameObject.SetActive(false);
        Storage.DoRequest(new SROGetSaveListAll(), this.OnSaveListAll);
    }

    private void OnSaveListAll(StorageRequest request)
    {
        this.buttonClose.gameObject.SetActive(true);
        this.list = (request as SROGetSaveListAll).saves;
        this.list.Add(SaveInterface.NEW_SAVE_SLOT);
        for (Int32 i = 0; i < this.list.Count; i++)
        {
            GameObject row = UnityEngine.Object.Instantiate<GameObject>(this.itemPrefab);
            row.transform.SetParent(this.items, false);
            row.GetComponent<SaveInterfaceItem>().itemName = this.list[i];
        }
    }

    public override void Close()
    {
        // Closing is refused while a list request is pending, shown by the hidden close button.
        if (this.buttonClose.gameObject.activeInHierarchy)
        {
            SaveInterface.isOpen = false;
            base.Close();
        }
    }

    /// <summary>
    /// Row label for the extra slot, and the value SaveInterfaceItem compares against.
    /// </summary>
    public const String NEW_SAVE_SLOT = "NEW SAVE SLOT";

    public static Boolean isOpen;

    public RectTransform buttonClose;

    public GameObject itemPrefab;

    public RectTransform items;

    private List<String> list;
}

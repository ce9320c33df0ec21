/*
 * Shows or hides this object's child path pieces to match a map icon. Refresh shows every child
 * when iconController.isCompleted is set and caches isSelected. Update re-runs Refresh whenever
 * the icon reports isRefreshed. While the icon is selected, Update reveals the children one by one
 * as MapLoadingController.lilobusPos grows.
 */
using System;
using UnityEngine;

[Serializable]
internal class MapPathController : MonoBehaviour
{
    public void Start()
    {
        this.Refresh();
    }

    public void Refresh()
    {
        Int32 i = 0;
        while (i < base.transform.childCount)
        {
            base.transform.GetChild(i).gameObject.SetActive(this.iconController.isCompleted);
            i++;
        }
        // isSelected is read only here, so a selection change on the icon takes effect after the
        // next refresh.
        this.isSelected = this.iconController.isSelected;
    }

    public void Update()
    {
        if (this.iconController.isRefreshed)
        {
            this.Refresh();
            return;
        }
        if (this.isSelected)
        {
            Int32 i = 0;
            while (i < base.transform.childCount)
            {
                // Child i shows once pos × childCount ≥ i + 2. With 5 children at pos 0.5, 2.5
                // shows child 0 only. At pos 1, 5 shows children 0 to 3, so the last child needs
                // the step below.
                base.transform.GetChild(i).gameObject.SetActive(MapLoadingController.lilobusPos * base.transform.childCount >= i + 2);
                i++;
            }
            if (MapLoadingController.lilobusPos >= 1f)
            {
                base.transform.GetChild(base.transform.childCount - 1).gameObject.SetActive(true);
            }
        }
    }

    public MapIconController iconController;

    private Boolean isSelected;
}

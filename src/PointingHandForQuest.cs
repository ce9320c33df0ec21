/*
 * Hides this pointing hand when the quest button is first clicked, then drops the listener. The
 * this != null check skips the work if this object was destroyed.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class PointingHandForQuest : MonoBehaviour
{
    private void Start()
    {
        this.questButton = Singleton<GameInterface>.instance.questButtonAnimation.GetComponent<Button>();
        this.questButton.onClick.AddListener(this.HideHand);
    }

    private void HideHand()
    {
        if (this != null)
        {
            base.GetComponent<Animator>().SetBool("visible", false);
            this.questButton.onClick.RemoveListener(this.HideHand);
        }
    }

    private Button questButton;
}

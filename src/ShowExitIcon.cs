using UnityEngine;

/// <summary>
/// Создает иконку выхода за пределы области экрана
/// </summary>
public class ShowExitIcon : UIAttachment {

    /// <summary>
    /// Игнорировать дистанцию в расчетах
    /// </summary>
    public bool iconIgnoreDistance = false;

    /// <summary>
    /// Экземпляр рамки выхода.
    /// </summary>
    [System.NonSerialized]
    public InteractionIcon icon;

    public void Start() {
        // Each exit marker gets its own icon instance attached to this point, registered in the
        // shared interface.
        var iconPrefab = Object.Instantiate(GamePreferences.instance.exitIcon);
        icon = iconPrefab.GetComponent<InteractionIcon>();
        icon.attachment = this;
        icon.iconIgnoreDistance = iconIgnoreDistance;
        Singleton<GameInterface>.instance.AddInteractionIcon(icon.gameObject);
    }

}

/*
 * A level exit that acts as its own interaction handler: always active, priority 10, needing a
 * position but no animation. Interacting loads the scene of the anchor named by target and places
 * the player at that anchor object.
 */
using UnityEngine;

[AddComponentMenu("Game/Level Exit")]
[RequireComponent(typeof(Reference))]
public class LevelExit : InteractiveObject, IInteractionHandler {

    [GameObjectFilter(ReferenceFilterScope.CurrentLocation, ReferenceLabel.Anchor)]
    public string target;
    private GameObject _icon;

    public bool isActive
    {
        get { return true; }
    }
    public bool requirePosition
    {
        get { return true; }
    }
    public bool requireAnimation
    {
        get { return false; }
    }
    public InteractionIcon interactionIcon
    {
        get {
            if (this._icon == null)
            {
                // The icon object is created once and then reused.
                this._icon = Instantiate(GamePreferences.instance.interactiveIcon);
            }
            return this._icon.GetComponent<InteractionIcon>();
        }
    }
    public int priority
    {
        get { return 10; }
    }
    public override void Start()
    {
        base.Start();
        // Registers itself after base setup, so the exit's icon is chosen at once.
        this.AddHandler(this);
    }
	
	public bool HandleInteraction(InteractiveObject obj){
        SceneObject sceneObject = Reference.GetAsset<SceneObject>(this.target);
        Preloader.ChangeLevel(sceneObject.Scene, sceneObject, false);        
        return true;
    }
}

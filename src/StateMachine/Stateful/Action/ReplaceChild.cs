/*
 * Stateful action that replaces all children of the object with one instance of a configured
 * prefab. The instance keeps the parent's world position and rotation and the prefab's local
 * scale.
 */
using UnityEngine;
using StateMachine;
using StateMachine.Action;


namespace StateMachine.Stateful.Action
{
	[Info(category = "Game.Object"), StateArguments("replacechild")]
    public class ReplaceChild : StatefulAction
    {
        [AssetReference(typeof(GameObject), true), PropertyValue]
		public string replacementUid;

        public override void Execute(GameObject go)
        {
            Transform parent = go.transform;
            var prefab = AssetReferenceInfo.GetAsset<GameObject>(replacementUid);
            // The instance is created at the scene root before the loop, so it is not among the
            // children destroyed.
            var instantiatedGameobject = Object.Instantiate(prefab, parent.transform.position, parent.transform.rotation);
            foreach (Transform child in parent)
            {
                // Unity's Destroy is deferred, so iterating the children while destroying them is
                // allowed.
                Object.Destroy(child.gameObject);
            }
            // Parenting keeps the world pose, and the scale is then reset to the prefab's own
            // local scale.
            instantiatedGameobject.transform.SetParent(parent, true);
            instantiatedGameobject.transform.localScale = prefab.transform.localScale;
        }
    }
}

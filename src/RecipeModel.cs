/*
 * Component holding a craft engine uid and a recipe uid.
 */
using UnityEngine;

public class RecipeModel : MonoBehaviour {

    public string craftEngineUid;

    public string recipeUid;

    public void OnSelect(RectTransform tr)
    {

    }
}

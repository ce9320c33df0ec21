/*
 * Holds a reference to a mana effect object; Start does nothing.
 */
using UnityEngine;

public class LilobusDecorComponent : MonoBehaviour
{
    public GameObject manaEffect;

	public void Start ()
	{	
	}
}

/*
 * Holds the bit mask of visible variation indices that ContentVariation objects below it read.
 */
using UnityEngine;



public class ContentVariationsDirector : MonoBehaviour {


    public int visibleVariations;
    public VariationType variationType;
    public ContentHideStrategy hideStrategy;

}

/*
 * Serializable reference record placing a box of a given type at a position, with a rotation, in a
 * scene.
 */
using System;

[Serializable]
public class BoxArtikulInfo : ReferenceInfo {
    public int server_id;
    public int box_type_id;
    public int pos_x;
    public int pos_y;
    public int rotation;
    public int scene_id;
    public string visual;
}

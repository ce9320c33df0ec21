/*
 * Serializable reference record giving a box type's server id and its size along x and y.
 */
using System;

[Serializable]
public class BoxTypeInfo : ReferenceInfo 
{
    public int server_id;
    public int size_x;
    public int size_y;
}

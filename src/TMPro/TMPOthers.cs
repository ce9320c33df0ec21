using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    /// <summary>
    /// With inclusive indices, a link over characters 4 to 7 has characterCount 4.
    /// </summary>
    public struct TMP_LinkInfo
    {
        public int hashCode;          // The hashcode of the ID of the link.
        public int firstCharacterIndex;  // The index of the first character part of this link.
        public int lastCharacterIndex;   // The index of the last character part of this link.
        public int characterCount;      // The number of characters part of this link.
    }


    /// <summary>
    /// Content about each page of text.
    /// </summary>
    public struct TMP_PageInfo
    {
        public int firstCharacterIndex;  // Page start index
        public int lastCharacterIndex;   // Page end index
        public float ascender;            // Maximum ascender value on this page
        public float baseLine;            // Maximum baseline value on this page
        public float descender;           // Maximum descender value on this page
    }


    /// <summary>
    /// Three indices into different sequences (sprite, character and vertex), so they are not
    /// interchangeable.
    /// </summary>
    public struct TMP_SpriteInfo
    {
        public int spriteIndex;
        public int characterIndex;
        public int vertexIndex;
    }


    /// <summary>
    /// The end is startIndex plus length: start 5 with length 3 ends just before 8.
    /// </summary>
    public struct TagAttribute
    {
        public int startIndex;
        public int length;
        public int hashCode;
    }


    /// <summary>
    /// Structure containing vertex information.
    /// </summary>
    public struct TMP_Vertex
    {
        /// <summary>
        /// Mutable struct: editing a copy taken from an array element leaves the array unchanged,
        /// so write the copy back.
        /// </summary>
        public Vector3 position;
        public Vector2 uv;
        public Vector2 uv2;
        public Color32 color;
        public Vector3 normal;
        public Vector4 tangent;
    }
}

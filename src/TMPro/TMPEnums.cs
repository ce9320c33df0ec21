/*
 * Groups text rendering options: masking, overflow, texture mapping, tag units, render flags and
 * character kinds.
 */
namespace TMPro
{
    public enum MaskingTypes { MaskOff = 0, MaskHard = 1, MaskSoft = 2 }
    public enum MaskingOffsetMode { Percentage, Pixel }

    /// <summary>
    /// Overflow modes are numbered 0 to 5 explicitly, so stored integers keep their meaning if the
    /// members are reordered.
    /// </summary>
    public enum TextOverflowModes { Overflow = 0, Ellipsis = 1, Masking = 2, Truncate = 3, ScrollRect = 4, Page = 5 }

    public enum Compute_DistanceTransform_EventTypes { Processing, Completed }

    public enum TextureMappingOptions { Character = 0, Line = 1, Paragraph = 2, MatchAspect = 3 }

    public enum TagUnits { Pixels = 0, FontUnits = 1, Percentage = 2 }

    public enum TextRenderFlags { Render = 0, DontRender = 1, GetPreferredSizes = 2 }

    public enum TMP_CharacterType { Character = 0, Sprite = 1 };
}

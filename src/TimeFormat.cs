/// <summary>
/// Lists four time display formats numbered 0 to 3.
/// </summary>
public enum TimeFormat
{
    TIME_HHMMSS         =   0,
    TIME_HHh_MMm_SSs    =   1,
    TIME_HHMMorMMSS     =   2,
    TIME_HHh_MMm_or_MMm_SSs =  3
};

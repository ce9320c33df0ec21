/*
 * Plain record of one help request or gift, with fields set to empty strings, Gift and zero by
 * default.
 */
using UnityEngine;

// helps == requests == gifts
public class RequestInfo
{
    public string id      = string.Empty;
    public string fromID  = string.Empty;
    public RequestType type = RequestType.Gift;
    public string itemID  = string.Empty;
    public int itemCount    = 0;
    public string ask_id  = string.Empty;
}

/*
 * Plain record of a player's id, experience and money, zero by default.
 */
using UnityEngine;

public class SocialInfo
{
    public string id = string.Empty;
    public int exp = 0;
    public int money = 0;
}

using System;
using UnityEngine;

[Serializable]
public class PlatoArtikulInfo : ReferenceInfo
{
    public int server_id;
    public string limit;
    public string modifier;

    private int[] PL; // limit
    private int[] PLM; // modifier

    /// <summary>
    /// Parses comma lists into pairs of tier thresholds and multipliers. Extra entries in the
    /// longer list are dropped.
    /// </summary>
    public void init() {
        string[] l = limit.Split(new string[] {","}, StringSplitOptions.RemoveEmptyEntries);
        string[] m = modifier.Split(new string[] {","}, StringSplitOptions.RemoveEmptyEntries);

        PL = new int[Math.Min(l.Length, m.Length)];
        PLM = new int[Math.Min(l.Length, m.Length)];

        for(int i = 0; i < PL.Length; i++) {
            PL[i] = int.Parse(l[i]);
            PLM[i] = int.Parse(m[i]);
        }
    }

    /// <summary>
    /// Interpolates between tiers. Example: with PL {10,20,30} and PLM {100,200,300}, amount 15
    /// gives 100 + 5*100/10 = 150. An amount of 0 or less gives 0, and amounts not above the first
    /// threshold give 1.
    /// </summary>
    public int Price(int amount) {
        if(PL == null) init();
        float price = 0;
        if(amount > 0) {
            price = 1;
            for(int i = PL.Length-2; i >= 0; i--) {
                if(amount > PL[i]) {
                    price = PLM[i];
                    if(i < PL.Length-1) {
                        price += (amount - PL[i]) * (PLM[i+1] - PLM[i]) / (float)(PL[i+1] - PL[i]);
                    }
                    break;
                }
            }    
        } 
        
        return Mathf.RoundToInt(price);
    }
}

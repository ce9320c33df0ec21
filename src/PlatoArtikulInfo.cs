/*
 * Computes a tiered price multiplier. The comma-separated limit and modifier strings are parsed
 * into int arrays on the first call to Price. Price then interpolates linearly between
 * neighbouring tiers.
 */
using System;
using UnityEngine;

[Serializable]
public class PlatoArtikulInfo : ReferenceInfo
{
    public int server_id;
    public string limit;
    public string modifier;

    private int[] limits;
    private int[] modifiers;

    /// <summary>
    /// Empty entries are dropped, and both arrays are cut to the shorter list. For example,
    /// "10,20,30" and "100,200" give limits {10,20}. int.Parse throws on any non-numeric entry.
    /// </summary>
    public void init() {
        string[] l = limit.Split(new string[] {","}, StringSplitOptions.RemoveEmptyEntries);
        string[] m = modifier.Split(new string[] {","}, StringSplitOptions.RemoveEmptyEntries);

        limits = new int[Math.Min(l.Length, m.Length)];
        modifiers = new int[Math.Min(l.Length, m.Length)];

        for(int i = 0; i < limits.Length; i++) {
            limits[i] = int.Parse(l[i]);
            modifiers[i] = int.Parse(m[i]);
        }
    }

    /// <summary>
    /// Interpolates between tiers. Example: with limits {10,20,30} and modifiers {100,200,300}, amount 15
    /// gives 100 + 5*100/10 = 150. An amount of 0 or less gives 0, and amounts not above the first
    /// threshold give 1.
    /// </summary>
    public int Price(int amount) {
        if(limits == null) init();
        float price = 0;
        if(amount > 0) {
            price = 1;
            // Searches from the second-to-last threshold downward and uses the first threshold
            // that amount exceeds. Amounts past the last threshold extend the top segment: with
            // limits {10,20,30} and modifiers {100,200,300}, amount 35 gives 200 + 15*100/10 =
            // 350.
            for(int i = limits.Length-2; i >= 0; i--) {
                if(amount > limits[i]) {
                    price = modifiers[i];
                    if(i < limits.Length-1) {
                        price += (amount - limits[i]) * (modifiers[i+1] - modifiers[i]) / (float)(limits[i+1] - limits[i]);
                    }
                    break;
                }
            }    
        } 
        
        // Rounds to the nearest int.
        return Mathf.RoundToInt(price);
    }
}

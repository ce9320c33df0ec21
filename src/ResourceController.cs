/*
 * Watches the inventory each frame to raise level-ups when experience crosses a level threshold
 * and to regain energy over time. When the storage countdown has gone negative and energy is below
 * max, one unit is added and the countdown is pushed forward by the recover time divided by max.
 * OnItemAdded, subscribed on the first experience read, tops energy up when max energy grows and
 * clears the countdown once energy is full. Nothing in Update runs during a cutscene.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

[AddComponentMenu("Game/Resources")]
public class ResourceController : MonoBehaviour
{
    /// <summary>
    /// -1 means exp has not been read yet, so the first read only records the value and
    /// subscribes to inventory changes. Exp is read once the inventory is loaded (not empty).
    /// </summary>
    private int last_known_exp = -1;

    public void Update()
    {
        if (CutSceneController.isCutSceneRun)
        {
            return;
        }

        int exp = Singleton<Inventory>.instance.GetItem(Model.EXP_UID).count;
        if (last_known_exp != exp && Inventory.Items.Any())
        {
            if (last_known_exp >= 0)
            {
                // Picks the first level whose threshold lies in (old, new]. Example: old 90 and
                // new 120 with thresholds 100 and 200 picks 100. If several thresholds are crossed
                // in one change, only the first is shown.
                var level = Model.levels.Where(s => (last_known_exp < s.exp && s.exp <= exp)).FirstOrDefault();
                if (level != null)
                {
                    last_known_exp = exp;
                    Bonus levelBonus = Storage.LevelUp(level.bonusUID);
                    Singleton<LevelUpInterface>.instance.UpdateBonus(level.level, levelBonus);
                    Singleton<LevelUpInterface>.instance.Open();
                }
            }
            else
            {
                // Subscribes on the first read, while the field still holds -1.
                Singleton<Inventory>.instance.ItemAdded += OnItemAdded;
            }
            last_known_exp = exp;
        }

        int energy_current = Singleton<Inventory>.instance.GetItem(Model.ENERGY_UID).count;
        int energy_max = Singleton<Inventory>.instance.GetItem(Model.ENERGYMAX_UID).count;

        if (energy_current < energy_max && Storage.secondsToNextEnergy < 0)
        {
            CountedItem item = ScriptableObject.CreateInstance<CountedItem>();
            item.gameItemUID = Model.ENERGY_UID;
            item.count = 1;

            Singleton<Inventory>.instance.AddItem<UntrackableTraffic>(item, true);
            energy_current++;

            if (energy_current < energy_max)
            {
                // Example: recover time 600 and max 10 add 60 seconds. No time is added when this
                // unit fills energy.
                Storage.secondsToNextEnergy += (float)Model.SC_ENERGY_RECOVER_TIME / energy_max;
            }
        }
    }

    public IEnumerator OnItemAdded(InventoryChangedEventArgs args)
    {
        if (args.item.gameItemUID == Model.ENERGYMAX_UID && args.change >= 0)
        {
            CountedItem energy = Singleton<Inventory>.instance.GetItem(Model.ENERGY_UID);
            int max = Singleton<Inventory>.instance.GetItem(Model.ENERGYMAX_UID).count;

            if (energy.count < max)
            {
                // Fills the gap up to the new max; for example, energy 3 with max raised to 5 adds
                // 2.
                Singleton<Inventory>.instance.AddItem<UntrackableTraffic>(Model.ENERGY_UID, max - energy.count, false);
            }
        }

        //reset energy timeout when player has max energy
        if (args.item.gameItemUID == Model.ENERGY_UID && Storage.secondsToNextEnergy > 0)
        {
            int energy_current = Singleton<Inventory>.instance.GetItem(Model.ENERGY_UID).count;
            int energy_max = Singleton<Inventory>.instance.GetItem(Model.ENERGYMAX_UID).count;

            if (energy_current >= energy_max)
            {
                Storage.secondsToNextEnergy = 0;
            }
        }

        yield break;
    }

    void OnDestroy()
    {
        if (Singleton<Inventory>.HasInstance)
        {
            Singleton<Inventory>.instance.ItemAdded -= OnItemAdded;
        }
    }
}

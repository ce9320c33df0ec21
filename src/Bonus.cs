/*
 * Decodes a reward from a byte array and encodes it back to a MemoryStream in the same binary
 * layout. Read and Write keep that layout field for field. Experience, money, max energy and
 * energy live in the items list as items with special Model UIDs. On the wire they are not
 * ordinary items: experience and money become the two leading uint32 fields, and the two energy
 * values become skill records. Scenes, boxes and decors are plain uint32 id lists.
 */
using System.IO;
using System.Collections.Generic;
using System;
using System.Text;
using UnityEngine;

public class Bonus
{
    /// <summary>
    /// Holds both the special items (experience, money, max energy, energy), told apart by their
    /// Model UIDs, and ordinary game items with their counts.
    /// </summary>
    public List<CountedItem> items ;
    public List<uint> scenes;
    public List<uint> boxes;
    public List<uint> decors;

    public Bonus() {
        items = new List<CountedItem>();
        scenes = new List<uint>();
        boxes = new List<uint>();
        decors = new List<uint>();
    }

    /// <summary>
    /// Decodes from offset i and leaves i just past the record, so the caller can keep reading the
    /// same array.
    /// </summary>
    public Bonus(byte[] dat, ref int i) {
        Read(dat, ref i);
    }

    /// <summary>
    /// Only items are printed, e.g. one item gives "{ items = { gameItemUID = a count = 5, }}";
    /// scenes, boxes and decors are left out.
    /// </summary>
    public override string ToString ()
    {
        StringBuilder tmpStr = new StringBuilder ("{");
        tmpStr.Append (" items = {");
        foreach (CountedItem item in items) {
            tmpStr.AppendFormat (" {0}, ", item.ToString ());
        }
        tmpStr.Append ("}");
        tmpStr.Append ("}");
        
        return tmpStr.ToString ();
    }

    /// <summary>
    /// Reads, in order: uint32 experience, uint32 money, a uint16 count of (uint32 server id,
    /// uint16 count) pairs, a uint16 count of (uint32 skill id, uint32 amount) records, then three
    /// uint16-prefixed uint32 lists for scenes, boxes and decors. All four lists are replaced.
    /// </summary>
    public void Read(byte[] dat, ref int i) 
    {
        items = new List<CountedItem>();
        CountedItem item = ScriptableObject.CreateInstance<CountedItem>();
        item.gameItemUID = Model.EXP_UID;
        item.count = (int)Binary.ReadUInt32(dat, ref i);
        // A zero experience or money amount is not stored as an item, so Write emits 0 for it
        // again.
        if (item.count > 0) items.Add(item);

        item = ScriptableObject.CreateInstance<CountedItem>();
        item.gameItemUID = Model.MONEY_UID;
        item.count = (int)Binary.ReadUInt32(dat, ref i);
        if (item.count > 0) items.Add(item);

        int count = Binary.ReadUInt16(dat, ref i);
        for (int j=0; j<count; j++){
            item = ScriptableObject.CreateInstance<CountedItem>();
            // The wire carries a server id, which is turned into the local InstanceUID through
            // Model.Get.
            item.gameItemUID = Model.Get<GameItem>(Binary.ReadUInt32(dat, ref i)).InstanceUID;
            item.count = Binary.ReadUInt16(dat, ref i);
            items.Add(item);
        }

        count = Binary.ReadUInt16(dat, ref i);
        for (int j=0; j<count; j++){
            // The two energy skill ids become items whose count is the uint32 amount that follows.
            switch (Binary.ReadUInt32(dat, ref i))
            {
                case Model.SKILL_MAX_ENERGY: {
                            item = ScriptableObject.CreateInstance<CountedItem>();
                            item.gameItemUID = Model.ENERGYMAX_UID;
                            item.count = (int)Binary.ReadUInt32(dat, ref i);
                            items.Add(item);
                        } break;

                case Model.SKILL_ENERGY: {
                            item = ScriptableObject.CreateInstance<CountedItem>();
                            item.gameItemUID = Model.ENERGY_UID;
                            item.count = (int)Binary.ReadUInt32(dat, ref i);
                            items.Add(item);
                        } break;
            }
        }

        count = Binary.ReadUInt16(dat, ref i);
        scenes = new List<uint>();
        for (int j=0; j<count; j++){
            scenes.Add(Binary.ReadUInt32(dat, ref i));
        }

        count = Binary.ReadUInt16(dat, ref i);
        boxes = new List<uint>();
        for (int j=0; j<count; j++){
            boxes.Add(Binary.ReadUInt32(dat, ref i));
        }

        count = Binary.ReadUInt16(dat, ref i);
        decors = new List<uint>();
        for (int j=0; j<count; j++){
            decors.Add(Binary.ReadUInt32(dat, ref i));
        }
    }

    /// <summary>
    /// Writes the layout Read consumes. ucount starts at items.Count and loses one for each special
    /// UID found, leaving the number of ordinary pairs. For example, items exp, money, energy and
    /// two ordinary items give ucount 5 - 3 = 2 and extcount 1.
    /// </summary>
    public void Write(MemoryStream ms)
    {
        int ucount = items.Count;
        
        CountedItem exp= items.Find (s => s.gameItemUID == Model.EXP_UID);
        if (exp != null) {
            ucount --;
            Binary.MSWriteUInt32 (ms, (uint)exp.count);
        } else {
            Binary.MSWriteUInt32 (ms, 0);
        }

        CountedItem money= items.Find (s => s.gameItemUID == Model.MONEY_UID);
        if (money != null){
            ucount --;
            Binary.MSWriteUInt32(ms, (uint)money.count);
        } else {Binary.MSWriteUInt32(ms, 0);}

        // extcount is the number of skill records written below, so the header count matches them.
        uint extcount = 0;
        if (items.Find (s => s.gameItemUID == Model.ENERGYMAX_UID) != null) { extcount++; ucount -- ;}
        if (items.Find (s => s.gameItemUID == Model.ENERGY_UID) != null) { extcount++; ucount -- ;}

        // The loop below skips the same four special UIDs that were subtracted from ucount.
        Binary.MSWriteUInt16(ms, (uint)ucount);
        for (int i = 0; i < items.Count; i++){
            if (items[i].gameItemUID == Model.EXP_UID) continue;
            if (items[i].gameItemUID == Model.MONEY_UID) continue;
            if (items[i].gameItemUID == Model.ENERGYMAX_UID) continue;
            if (items[i].gameItemUID == Model.ENERGY_UID) continue;
            
            // Ordinary items go back to server ids through Model.ServerID, and their counts are
            // written as uint16.
            Binary.MSWriteUInt32(ms, Model.ServerID(items[i].gameItemUID));
            Binary.MSWriteUInt16(ms, (uint)items[i].count);
        }

        Binary.MSWriteUInt16(ms, extcount);

        CountedItem emax = items.Find (s => s.gameItemUID == Model.ENERGYMAX_UID);
        if (emax != null) {
            Binary.MSWriteUInt32 (ms, Model.SKILL_MAX_ENERGY);
            Binary.MSWriteUInt32 (ms, (uint)emax.count);
        }
        
        CountedItem energy = items.Find (s => s.gameItemUID == Model.ENERGY_UID);
        if (energy != null) {
            Binary.MSWriteUInt32 (ms, Model.SKILL_ENERGY);
            Binary.MSWriteUInt32 (ms, (uint)energy.count);
        }

        // Each id list is written as a uint16 count followed by uint32 values, mirroring Read.
        Binary.MSWriteUInt16(ms, (uint)scenes.Count);
        for (int i=0; i<scenes.Count; i++){
            Binary.MSWriteUInt32(ms, scenes[i]);
        }
        
        Binary.MSWriteUInt16(ms, (uint)boxes.Count);
        for (int i=0; i<boxes.Count; i++){
            Binary.MSWriteUInt32(ms, boxes[i]);
        }

        Binary.MSWriteUInt16(ms, (uint)decors.Count);
        for (int i=0; i<decors.Count; i++){
            Binary.MSWriteUInt32(ms, decors[i]);
        }
    }
}

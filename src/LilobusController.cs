/*
 * Places the crafting boxes of the current scene, and the finished decorations on them, as room
 * objects; the player can drag, rotate and tap them, and their grid positions are saved to
 * Storage. Coroutines load each model from an asset bundle and add the new object to one of two
 * static lists, boxes or decors, which every lookup by instance UID then searches. A drag runs
 * DragBoxStart, then DragBoxTo on each pointer move, then DragBoxStop. These share the static drag
 * fields and the last conflict-free cell in allowed_x and allowed_y, and a wobble coroutine runs
 * for as long as dragObject is set. Stored coordinates are in half-cells, so a world position is
 * the stored value divided by two.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using System.Linq;
using UnityEngine;
using AssetBundles;

[AddComponentMenu("")]
public class LilobusController
{
    /// <summary>
    /// Origin added to stored coordinates before they are halved into world units.
    /// </summary>
    const int ZERO_POSITION_X = 0;
    const int ZERO_POSITION_Y = 0;
    /// <summary>
    /// Room floor size in world units. Dragging keeps a footprint within ±4.5 on x and ±2.5 on z,
    /// and the border probes in findConflictBox use these values plus one, in half-units.
    /// </summary>
    const float ROOM_CELL_WIDTH = 9f;
    const float ROOM_CELL_HEIGHT = 5f;
    /// <summary>
    /// Height a dragged object is raised by while it moves; DragBoxStop lowers it again.
    /// </summary>
    const float DRAG_UP = 0.2f;

    /// <summary>
    /// Instantiated box and decor objects, created by PlaceDecorations. Every lookup by UID
    /// searches these lists, so PlaceDecorations must run before the other methods.
    /// </summary>
    private static List<GameObject> boxes;
    private static List<GameObject> decors;
    /// <summary>
    /// State of the drag in progress; a non-null dragObject means a drag is active and keeps
    /// AnimDragBox running.
    /// </summary>
    private static LilobusBox dragBox = null;
    private static Vector3 dragFrom = new Vector3();
    private static GameObject dragObject = null;
    /// <summary>
    /// Rotation restored when a drag ends, because AnimDragBox wobbles the object;
    /// SetObjectOrientation also updates it.
    /// </summary>
    private static Quaternion dragStartRotation;
    /// <summary>
    /// Lift applied during the current drag, or null when the object is not raised.
    /// </summary>
    private static float? dragPosUp = null;
    private static float dragMaxChange = 0.0f;
    /// <summary>
    /// Largest pointer offset seen in this drag, and the time after which a press counts as a drag;
    /// see IsItRealDrag.
    /// </summary>
    private static float maxMagnitude;
    private static float timeoutDrag;
    /// <summary>
    /// Last half-cell where the dragged box had no conflict; SetBoxNewOrientation commits this cell
    /// rather than the pointer position.
    /// </summary>
    private static int allowed_x = ZERO_POSITION_X;
    private static int allowed_y = ZERO_POSITION_Y;
    /// <summary>
    /// Sentinel that findConflictBox returns for a room border; Rotate compares against it by
    /// reference.
    /// </summary>
    private static LilobusBox wall = new LilobusBox();

    /// <summary>
    /// Spawns the stored boxes of the current scene one after another. If the room interface is
    /// gone or disabled, it stops at once and UpdateTimers is not called.
    /// </summary>
    public static IEnumerator PlaceDecorations()
    {
        SceneInfo scene = Storage.GetCurrentScene();

        boxes = new List<GameObject>();
        decors = new List<GameObject>();

        foreach (LilobusBox userBox in Storage.lilobusBoxes)
        {
            if (userBox.boxArtikul.scene_id != Model.ServerID(scene.InstanceUID)) continue;

            if (Singleton<LilobusInterface>.HasInstance && Singleton<LilobusInterface>.instance.isActiveAndEnabled)
            {
                yield return Singleton<Scheduler>.instance.StartCoroutine(PlaceNewBox(userBox));
            }
            else
            {
                yield break;
            }
        }

        Singleton<LilobusInterface>.instance.UpdateTimers();
    }

    /// <summary>
    /// Spawns only those current-scene boxes that have no object yet, so it can run again after
    /// boxes are added without duplicating the existing ones.
    /// </summary>
    public static IEnumerator UpdateBoxes()
    {
        SceneInfo scene = Storage.GetCurrentScene();

        foreach (LilobusBox userBox in Storage.lilobusBoxes)
        {
            if (LilobusController.GetLilobusBoxGameObject(userBox.boxArtikul.InstanceUID) != null) continue;
            if (userBox.boxArtikul.scene_id != Model.ServerID(scene.InstanceUID)) continue;

            yield return Singleton<Scheduler>.instance.StartCoroutine(PlaceNewBox(userBox));
        }

        Singleton<LilobusInterface>.instance.UpdateTimers();
    }

    /// <summary>
    /// Chooses how a box is shown. An empty box (decor id 0), or one whose decor is still CRAFTING,
    /// gets the box model, and a finished decor gets its own model. An unknown decor id is only
    /// logged, and nothing is spawned.
    /// </summary>
    static IEnumerator PlaceNewBox(LilobusBox userBox)
    {
        if (userBox.decor_artikul_id == 0)
        {
            yield return Singleton<Preloader>.instance.StartCoroutine(LilobusController.PlaceBox(userBox));

        }
        else
        {   
            IEnumerable<LilobusDecor> ldecor = Storage.lilobusDecors
                .Where(d => d.decor_artikul_id == userBox.decor_artikul_id);

            if (ldecor.Count() == 0)
            {
                Debug.LogError("There is no decors with artikul_id=" + userBox.decor_artikul_id);

            }
            else if (ldecor.Count() > 0 && ldecor.First().state == LilobusDecorState.CRAFTING)
            {
                yield return Singleton<Preloader>.instance.StartCoroutine(LilobusController.PlaceBox(userBox));

            }
            else
            {
                yield return Singleton<Preloader>.instance.StartCoroutine(LilobusController.PlaceDecorAtBox(userBox));

            }
        }
    }

    /// <summary>
    /// Looks up the object with the given UID, preferring the box list over the decor list; returns
    /// null if neither list holds it.
    /// </summary>
    public static GameObject GetLilobusBoxGameObject(string boxArtikulUID)
    {
        GameObject gb = boxes
            .Where(b => b.GetComponent<LogicBehaviour>().InstanceUID == boxArtikulUID)
            .FirstOrNull();
        GameObject gd = decors
            .Where(d => d.GetComponent<LogicBehaviour>().InstanceUID == boxArtikulUID)
            .FirstOrNull();

        return gb != null ? gb : gd;
    }

    /// <summary>
    /// Handles a tap on a box. When its craft progress already has a decor, the tap is passed to
    /// the object's craft engine, but only while that engine has progress. Otherwise the craft
    /// window opens and any drag ends. The UID must belong to a stored box, since First is used.
    /// </summary>
    public static void ClickBox(string boxArtikulUID)
    {
        LilobusBox lilobox = Storage.lilobusBoxes.Where(b => b.boxArtikul.InstanceUID == boxArtikulUID).First();
        LilobusCraftProgress craftProgress = Storage.GetLilobusCraftProgress(boxArtikulUID);

        if (craftProgress.decor != null)
        {
            GameObject gobj = LilobusController.GetLilobusBoxGameObject(boxArtikulUID);
            if (gobj.GetComponent<LilobusCraftEngine>().progress != null)
            {
                gobj.GetComponent<LilobusCraftEngine>().HandleInteraction(gobj.GetComponent<InteractiveObject>());
            }
        }
        else
        {
            LilobusCraftInterface.ShowInterface(lilobox);
            LilobusController.DragBoxStop();
        }
    }

    /// <summary>
    /// Swaps a box object for its decor model. The new object appears only after the coroutine
    /// loads it, so lookups by this UID return null in the meantime. An empty box is removed and
    /// nothing replaces it.
    /// </summary>
    public static void ReplaceBoxToDecor(string boxArtikulUID)
    {
        LilobusBox lilobox =  Storage.lilobusBoxes.Where(b => b.boxArtikul.InstanceUID == boxArtikulUID).First();
        
        // удалим объект коробки
        GameObject currentObj = boxes.Where(b => b.GetComponent<LogicBehaviour>().InstanceUID == boxArtikulUID).First();
        GameObject.Destroy(currentObj);
        // Removing the object from the list as well keeps later UID lookups from returning a
        // destroyed object.
        boxes.Remove(currentObj);

        // добавим объект декора
        if (lilobox.decor_artikul_id != 0) // если крафт был, то есть, если не пустая коробка
            Singleton<Preloader>.instance.StartCoroutine(LilobusController.PlaceDecorAtBox(lilobox));
    }

    /// <summary>
    /// Reverse of ReplaceBoxToDecor: the decor object is destroyed and the box model is loaded in
    /// its place.
    /// </summary>
    public static void ReplaceDecorToBox(string boxArtikulUID)
    {
        LilobusBox lilobox =  Storage.lilobusBoxes.Where(b => b.boxArtikul.InstanceUID == boxArtikulUID).First();

        // удалим объект декора
        GameObject currentObj = decors.Where(d => d.GetComponent<LogicBehaviour>().InstanceUID == boxArtikulUID).First();
        GameObject.Destroy(currentObj);
        decors.Remove(currentObj);

        // добавим объект коробки
        Singleton<Preloader>.instance.StartCoroutine(LilobusController.PlaceBox(lilobox));
    }

    /// <summary>
    /// Reloads the decor model for a box; with decor id 0 the old decor is only removed.
    /// </summary>
    public static void ReplaceDecorToDecor(string boxArtikulUID)
    {
        LilobusBox lilobox =  Storage.lilobusBoxes.Where(b => b.boxArtikul.InstanceUID == boxArtikulUID).First();
        
        // удалим объект декора
        GameObject currentObj = decors.Where(d => d.GetComponent<LogicBehaviour>().InstanceUID == boxArtikulUID).First();
        GameObject.Destroy(currentObj);
        decors.Remove(currentObj);

        // добавим объект декора
        if (lilobox.decor_artikul_id != 0)
            Singleton<Preloader>.instance.StartCoroutine(LilobusController.PlaceDecorAtBox(lilobox));
    }

    /// <summary>
    /// Loads the box prefab named by its visual path. The asset name is the last path segment up to
    /// its first dot, so "boxes/red.prefab" gives "red".
    /// </summary>
    public static IEnumerator PlaceBox(LilobusBox userBox)
    {
        var assetOperation = AssetBundleManager.LoadAssetAsync(
            userBox.boxArtikul.visual,
            userBox.boxArtikul.visual.Split(new string[]{"/"}, StringSplitOptions.RemoveEmptyEntries).
                Last().Split(new string[]{"."}, StringSplitOptions.RemoveEmptyEntries).First(),
            typeof(GameObject)
            );
        yield return assetOperation;

        // The load may finish after the room interface has closed; in that case the asset is not
        // instantiated.
        if (Singleton<LilobusInterface>.HasInstance && Singleton<LilobusInterface>.instance.isActiveAndEnabled)
        {
            GameObject box = GameObject.Instantiate(assetOperation.GetAsset<GameObject>());
            // The UID is set on both components and the object is added to boxes before
            // positioning, so lookups find it from here on.
            box.GetComponent<Reference>().InstanceUID = userBox.boxArtikul.InstanceUID;
            boxes.Add(box);
            box.GetComponent<LogicBehaviour>().SetUid(userBox.boxArtikul.InstanceUID);

            SetObjectOrientation(box, userBox); 
        }
    }

    /// <summary>
    /// Works like PlaceBox but loads the decor model named in the decor artikul. The object is
    /// tagged with the box UID, so a box and its decor share one key.
    /// </summary>
    public static IEnumerator PlaceDecorAtBox(LilobusBox userBox)
    {           
        var assetOperation = AssetBundleManager.LoadAssetAsync(
            userBox.decorArtikul.model_bundle,
            userBox.decorArtikul.model_name,
            typeof(GameObject)
            );
        yield return assetOperation;

        if (Singleton<LilobusInterface>.HasInstance && Singleton<LilobusInterface>.instance.isActiveAndEnabled)
        {
            GameObject boxDecor = GameObject.Instantiate(assetOperation.GetAsset<GameObject>());
            boxDecor.GetComponent<Reference>().InstanceUID = userBox.boxArtikul.InstanceUID;
            decors.Add(boxDecor);
            boxDecor.GetComponent<LogicBehaviour>().SetUid(userBox.boxArtikul.InstanceUID);

            SetObjectOrientation(boxDecor, userBox);
        }
    }

    /// <summary>
    /// Snaps an object onto its stored half-cell and Y rotation, while its height stays as it is.
    /// Example: box.x = 3 and box.y = -4 give world x 1.5 and z -2.
    /// </summary>
    private static void SetObjectOrientation(GameObject gobj, LilobusBox box)
    {
        // Stops the player and clears the nav mesh helper cache, since an obstacle is moving.
        Singleton<PlayerController>.instance.Stop();

        if (gobj.GetComponent<NavMeshHelper>() != null)
        {
            gobj.GetComponent<NavMeshHelper>().ResetCache();
        }
            
        Vector3 pos = gobj.transform.position;
        pos.x = (ZERO_POSITION_X + box.x)/2.0f;
        pos.z = (ZERO_POSITION_Y + box.y)/2.0f;
        
        Quaternion rot = gobj.transform.rotation;
        rot.eulerAngles = new Vector3(0,box.rotation,0);

        gobj.transform.rotation = rot;
        gobj.transform.position = pos;

        // Recorded so that the next DragBoxStop restores this rotation rather than an older one.
        dragStartRotation = rot;
    }

    /// <summary>
    /// Returns what would block the box at half-cell new_x, new_y with rotation new_rot: the wall
    /// sentinel, another stored box, or null. A box with no NavMeshObstacle never conflicts.
    /// </summary>
    private static LilobusBox findConflictBox(LilobusBox box, int new_x, int new_y, int new_rot)
    {
        NavMeshObstacle thisNavObstacle = LilobusController.GetLilobusBoxGameObject(box.boxArtikul.InstanceUID).GetComponent<NavMeshObstacle>();
        if (thisNavObstacle == null) return null; 

        //borders
        if (IsInObject(box, -ROOM_CELL_WIDTH-1, new_y, 0.5f, 0.5f, new_x - box.x, new_y - box.y, new_rot - box.rotation)) return wall;
        if (IsInObject(box, ROOM_CELL_WIDTH+1, new_y , 0.5f, 0.5f, new_x - box.x, new_y - box.y, new_rot - box.rotation)) return wall;
        if (IsInObject(box, new_x, -ROOM_CELL_HEIGHT-1, 0.5f, 0.5f, new_x - box.x, new_y - box.y, new_rot - box.rotation)) return wall;
        if (IsInObject(box, new_x, ROOM_CELL_HEIGHT+1, 0.5f, 0.5f, new_x - box.x, new_y - box.y, new_rot - box.rotation)) return wall;

        //other boxes
        float width = Mathf.Abs(thisNavObstacle.size.x * Mathf.Cos((new_rot) * Mathf.PI/180f) - thisNavObstacle.size.z * Mathf.Sin((new_rot) * Mathf.PI/180f));
        float height = Mathf.Abs(thisNavObstacle.size.x * Mathf.Sin((new_rot) * Mathf.PI/180f) + thisNavObstacle.size.z * Mathf.Cos((new_rot) * Mathf.PI/180f));
        foreach(LilobusBox checkBox in Storage.lilobusBoxes)
        {
            // The reference comparison skips the moved box itself; boxes with no object in the
            // room never match in IsInObject.
            if (checkBox == box) continue;
            if ((IsInObject(checkBox, new_x, new_y, width, height)))
            {
                return checkBox;
            }            
        }
        return null ;
    }

    /// <summary>
    /// Overlap test of two axis-aligned extents: lbox's footprint, shifted by add_x/add_y and
    /// turned by rot_add, against a w by h area at x, y. A box with no object in the room (one of
    /// another scene) overlaps nothing.
    /// </summary>
    public static bool IsInObject(LilobusBox lbox, float x, float y, float w = 0f, float h = 0f, int add_x = 0, int add_y = 0, int rot_add = 0)
    {
        GameObject boxObject = LilobusController.GetLilobusBoxGameObject(lbox.boxArtikul.InstanceUID);
        if (boxObject == null) return false;
        NavMeshObstacle thisNavObstacle = boxObject.GetComponent<NavMeshObstacle>();
        if (thisNavObstacle == null) return false; 
        
        // приведем размеры препятсвийных NavMesh-объектов в соответствие с размерами box collider-ов.
        // Если significant( = не совпало)
        Vector3 size = thisNavObstacle.size;
        BoxCollider coll = LilobusController.GetLilobusBoxGameObject(lbox.boxArtikul.InstanceUID).GetComponent<BoxCollider>();
        if (size.x < coll.size.x) size.x = coll.size.x;
        if (size.z < coll.size.z) size.z = coll.size.z;

        // Distances are measured in half-cells. The 1.01 factor requires the centres to be
        // slightly closer than the summed extents: with extents summing to 4, a distance of 3.97
        // gives 4.0097, which is not less than 4, so there is no overlap.
        float distance_x = Mathf.Abs((lbox.x+add_x) - x);
        float distance_y = Mathf.Abs((lbox.y+add_y) - y);
        float width = Mathf.Abs(size.x * Mathf.Cos((lbox.rotation + rot_add) * Mathf.PI/180f) - size.z * Mathf.Sin((lbox.rotation + rot_add) * Mathf.PI/180f));
        float height = Mathf.Abs(size.x * Mathf.Sin((lbox.rotation + rot_add) * Mathf.PI/180f) + size.z * Mathf.Cos((lbox.rotation + rot_add) * Mathf.PI/180f));
        return ((distance_x * 1.01) < (width+w) && (distance_y * 1.01) < (height+h));
    }

    /// <summary>
    /// Converts a world position to half-cells by doubling and rounding, so x 1.26 becomes 3. The
    /// cell goes into allowed_x/allowed_y only when it is free, so a drop onto an occupied spot
    /// falls back to the last free cell.
    /// </summary>
    private static LilobusBox CheckBoxNewOrientation(LilobusBox box, Vector3 position, int add_rotation)
    {
        int new_x = Mathf.RoundToInt(position.x * 2);
        int new_y = Mathf.RoundToInt(position.z * 2);
        
        LilobusBox conflictBox = findConflictBox(box, new_x, new_y, box.rotation + add_rotation);
        if (conflictBox == null)
        {
            allowed_x = new_x;
            allowed_y = new_y;
        }
        return conflictBox;
    }

    /// <summary>
    /// Commits allowed_x/allowed_y and, if the turned footprint is free there, the added rotation.
    /// On a conflict the rotation stays as it was, but the cell is still committed. Storage is
    /// written only when something changed.
    /// </summary>
    private static LilobusBox SetBoxNewOrientation(LilobusBox box, Vector3 position, int add_rotation)
    {            
        int new_rotation = box.rotation;
        LilobusBox conflictBox = findConflictBox(box, allowed_x, allowed_y, new_rotation + add_rotation);
        if (conflictBox == null)
        {
            // Adding 36000 keeps the operand non-negative before the modulo, so the result stays
            // in 0..359 for negative turns too; 270 + 90 gives 0.
            new_rotation = (new_rotation + add_rotation + 360 * 100) % 360;
        }
        if ( box.rotation != new_rotation || box.x != allowed_x || box.y != allowed_y)
        {
            box.rotation = new_rotation;
            box.x = allowed_x;
            box.y = allowed_y;
            Storage.SaveBoxPosition(box); 
        }
        return conflictBox;
        
    }

    /// <summary>
    /// A press counts as a drag once half a second has passed or the pointer offset exceeds 0.1.
    /// </summary>
    private static bool IsItRealDrag()
    {
        return TrueTime.realtimeSinceStartup > timeoutDrag || maxMagnitude > 0.1f;
    }

    /// <summary>
    /// Collects a decor bonus when the box holds a CRAFTED decor and its collection time has
    /// passed. It returns false otherwise, so DragBoxStop shows the context menu instead.
    /// </summary>
    public static bool TryDecorCollectBonus(string boxArtikulUID)
    {
        LilobusBox lilobox = Storage.lilobusBoxes
            .Where(b => b.boxArtikul.InstanceUID == boxArtikulUID)
            .FirstOrNull();

        IEnumerable<LilobusDecor> decors = Storage.lilobusDecors;
        if (lilobox != null 
            && lilobox.decor_artikul_id != 0
            && decors.Where(d => d.decor_artikul_id == lilobox.decor_artikul_id).First().state == LilobusDecorState.CRAFTED
            && lilobox.next_collection_time < Storage.timeNow
        ) { 
            // The next collection time is moved forward locally before the request, so repeated
            // taps are rejected while it is pending; the reply goes to OnCollectDecor.
            lilobox.next_collection_time = (uint)Storage.timeNow + (uint)lilobox.decorArtikul.collect_time;
            Storage.ForceSync();
            Storage.DoRequest(new SROCollectDecor(lilobox.box_artikul_id, LilobusController.GetLilobusBoxGameObject(boxArtikulUID)), OnCollectDecor);
            Singleton<Scheduler>.instance.StartCoroutine(JumpBox(LilobusController.GetLilobusBoxGameObject(lilobox.boxArtikul.InstanceUID)));
            Singleton<AudioManager>.instance.PlayUI(GamePreferences.instance.manaCollectSound, 1f);

            return true;
        }
        
        return false;
    }


    /// <summary>
    /// Begins a drag from the object's current position and rotation. It resets the drag measures,
    /// seeds the allowed cell with the stored one and starts the wobble; DragBoxTo and DragBoxStop
    /// depend on the state set here.
    /// </summary>
    public static bool DragBoxStart(LilobusBox lilobox)
    {
        Singleton<PlayerController>.instance.Stop();
        dragBox = lilobox;
        dragObject = LilobusController.GetLilobusBoxGameObject(dragBox.boxArtikul.InstanceUID);
        dragFrom = dragObject.transform.position;
        dragStartRotation = dragObject.transform.rotation;
        dragMaxChange = 0.0f;
        allowed_x = lilobox.x;
        allowed_y = lilobox.y;
        maxMagnitude = 0.0f;

        timeoutDrag = TrueTime.realtimeSinceStartup + 0.5f;

        Singleton<Scheduler>.instance.StartCoroutine(AnimDragBox());

        return true;
    }

    /// <summary>
    /// On success, animates each bonus item from the collected object and adds it to the inventory
    /// with the source "decor"; a failed request adds nothing.
    /// </summary>
    public static void OnCollectDecor(StorageRequest request)
    {
        if (request.success)
        {
            SROCollectDecor ro = request as SROCollectDecor;
            List<CountedItem> ci = ro.bonus.items;
            for (int i = 0; i < ci.Count; i++)
            {
                var inventoryChangeProcess = UIAnimation.AnimateItemAppearance(ci[i], ro.trg);
                Singleton<Inventory>.instance.AddItem<GrindTraffic>(ci[i], false, inventoryChangeProcess).WithSpecificSource("decor");
            }
        }
    }

    /// <summary>
    /// pos is the offset from dragFrom, not an absolute position. Moves made before IsItRealDrag
    /// holds are only measured.
    /// </summary>
    public static void DragBoxTo(Vector3 pos)
    {
        if (dragObject == null) return;

        maxMagnitude = Mathf.Max(maxMagnitude, pos.magnitude);

        if (IsItRealDrag())
        {
            dragMaxChange = Mathf.Max(dragMaxChange, Mathf.Max(Mathf.Abs(pos.x), Mathf.Abs(pos.z)));

            if (dragObject.GetComponent<NavMeshHelper>() != null)
            {
                dragObject.GetComponent<NavMeshHelper>().ResetCache();
            }
               
            Vector3 newPos = dragFrom + pos ;
            Vector3 size = dragObject.GetComponent<NavMeshObstacle>().size;
            // Near 90° or 270° the footprint is turned, so its x and z sizes are swapped for
            // clamping.
            if (Mathf.Abs(Mathf.Cos(dragObject.transform.rotation.eulerAngles.y * Mathf.PI / 180f)) < 0.1) // под 90
            {
                size = new Vector3(size.z, size.y, size.x);
            }

            // Clamps the centre so the footprint stays inside the room; with size.x 2, x is held
            // within -3.5..3.5.
            if (newPos.x + (size.x/2f) > ROOM_CELL_WIDTH/2f)
            {
                newPos.x = ROOM_CELL_WIDTH/2f - (size.x/2f);
            }
            else if (newPos.x - (size.x/2f)< -1f * ROOM_CELL_WIDTH/2f)
            {
                newPos.x = -1f * ROOM_CELL_WIDTH/2f + (size.x/2f);
            }

            if (newPos.z + (size.z/2f) > ROOM_CELL_HEIGHT /2f)
            {
                newPos.z = ROOM_CELL_HEIGHT / 2f - (size.z/2f);
            }
            else if (newPos.z - (size.z/2f)< -1f * ROOM_CELL_HEIGHT/2f)
            {
                newPos.z = -1f * ROOM_CELL_HEIGHT/2f + (size.z/2f);
            }

            // The lift is added to a position rebuilt from dragFrom on every call, so it does not
            // build up across moves.
            if (dragPosUp == null) dragPosUp = DRAG_UP;
            newPos.y += (float) dragPosUp;
            dragObject.transform.position = newPos;
            // Only records the free cell; the box is not saved until DragBoxStop.
            CheckBoxNewOrientation(dragBox, newPos, 0);
        }

    }

    public static void DragBoxStop()
    {
        Singleton<PlayerController>.instance.Stop();
        if (dragObject)                  // the box is selected
        {
            dragObject.transform.rotation = dragStartRotation;  // rotate it back

            if (IsItRealDrag())                         // this was a real drag, not just a click
            {
                SetBoxNewOrientation(dragBox, dragObject.transform.position, 0);           // place it to where it's been dragged to
                SetObjectOrientation(dragObject, dragBox);

            }
            else if (!TryDecorCollectBonus(dragBox.boxArtikul.InstanceUID))  // this was a click
            {
                Singleton<LilobusDecorContext>.instance.Show(dragBox, dragObject);
            }

            if (dragBox.decor_artikul_id != 0)
            {
                // Проверка на то, что на клонированной коробке идет крафтинг
                if (Storage.lilobusDecors
                    .Where(d => d.decor_artikul_id == dragBox.decor_artikul_id && d.state == LilobusDecorState.CRAFTING)
                    .Count() > 0)
                {
                    LilobusController.ClickBox(dragBox.boxArtikul.InstanceUID);
                }
            }

            // This runs after SetObjectOrientation, which keeps the raised height, so subtracting
            // the lift here puts the object back at floor height.
            if (dragPosUp != null)
            {
                Vector3 newPos = dragObject.transform.position;
                newPos.y -= (float) dragPosUp;
                dragObject.transform.position = newPos;
                dragPosUp = null;
            }

            // Clearing dragObject also ends the AnimDragBox loop.
            dragBox = null;         // mark that we're not dragging anything
            dragObject = null;
        }
    }

    /// <summary>
    /// Turns a box by 90° in place; the allowed cell is reset to the stored one so that only the
    /// rotation changes. A conflict with another box outlines that box red for three seconds, while
    /// a wall conflict just refuses the turn.
    /// </summary>
    public static void Rotate(LilobusBox box, GameObject obj)
    {
        allowed_x = box.x;
        allowed_y = box.y;
        LilobusBox conflictBox = SetBoxNewOrientation(box, obj.transform.position, 90);
        if (conflictBox != null)
        {
            if (conflictBox != wall)
            {
                Singleton<Scheduler>.instance.StartCoroutine(FlashObject(conflictBox, new Color(1.0f, 0.0f, 0.0f)));
            }
            return;
        }

        SetObjectOrientation(obj, box);
    } 

    /// <summary>
    /// Outlines the given box's object in the colour for three seconds, then removes the outline.
    /// </summary>
    public static IEnumerator FlashObject(LilobusBox box, Color color)
    {
        EchoGameObject go = LilobusController.GetLilobusBoxGameObject(box.boxArtikul.InstanceUID).GetComponentInChildren<EchoGameObject>();
        
        go.SetOutlineColor(color);
        go.SetOutlineOverlayColor(color);
        go.Outline(true);

        yield return new WaitForSeconds(3f);
                
        go.Outline(false);
    }

    /// <summary>
    /// Wobbles the dragged object using 19 rotations near dragStartRotation. Each component is
    /// shifted by Random.Range(-1,1) * 0.03, and with int arguments that range yields -1 or 0.
    /// </summary>
    public static IEnumerator AnimDragBox()
    {        
        Quaternion[] dragAnim = new Quaternion[20];
        for (int i = 1; i < dragAnim.Length; i++)
        {
            dragAnim[i] = new Quaternion(
                dragStartRotation.x + UnityEngine.Random.Range(-1,1) * 0.03f,
                dragStartRotation.y + UnityEngine.Random.Range(-1,1) * 0.03f,
                dragStartRotation.z + UnityEngine.Random.Range(-1,1) * 0.03f,
                dragStartRotation.w + UnityEngine.Random.Range(-1,1) * 0.03f
            );
        }

        int dragFrame = 0;
        int s = 5;
        // Key 0 copies key 19, so the cycle ends where it starts.
        dragAnim[0] = dragAnim[dragAnim.Length - 1];

        while (dragObject != null)
        {
            if (IsItRealDrag())
            {
                // dragFrame runs 0..94, five steps per pair of keys. For example, 7 blends key 1
                // at 3/5 and key 2 at 2/5. At 94 it uses keys 18 and 19, so the index 1 +
                // dragFrame / s stays in range.
                dragFrame = (dragFrame + 1) % ((dragAnim.Length-1) * s);
                Quaternion new_q = new Quaternion(
                    (dragAnim[dragFrame / s].x * (s - (dragFrame % s)) + dragAnim[1 + dragFrame / s].x * (dragFrame % s)) / s,
                    (dragAnim[dragFrame / s].y * (s - (dragFrame % s)) + dragAnim[1 + dragFrame / s].y * (dragFrame % s)) / s,
                    (dragAnim[dragFrame / s].z * (s - (dragFrame % s)) + dragAnim[1 + dragFrame / s].z * (dragFrame % s)) / s,
                    (dragAnim[dragFrame / s].w * (s - (dragFrame % s)) + dragAnim[1 + dragFrame / s].w * (dragFrame % s)) / s
                );

                dragObject.transform.rotation = new_q;
            }
            yield return new WaitForEndOfFrame();
        }
    }

    /// <summary>
    /// Hops an object over 10 frames on a parabola of height 0.2 * (1 - ((10 - 2f)/10)^2). Frame 5
    /// peaks at 0.2 and frame 10 is back at 0, and y is then reset to its exact starting value.
    /// </summary>
    public static IEnumerator JumpBox(GameObject jumpObject)
    {
        int frames = 10;
        int frame = 0;
        float y0 = jumpObject.transform.position.y;
        while (frame < frames)
        {
            frame++;
            Vector3 p = jumpObject.transform.position;
            p.y = y0 + ( 0.2f ) * (1.0f - (frames - frame * 2f) * (frames - frame * 2f) / frames / frames);
            jumpObject.transform.position = p;
            yield return new WaitForEndOfFrame();
        }
        Vector3 p1 = jumpObject.transform.position;
        p1.y = y0;
        jumpObject.transform.position = p1;
    }

    /// <summary>
    /// Makes every box whose craft engine has progress complete half a second from now.
    /// </summary>
    public static void OnSpeedUp() {
        foreach (GameObject gobj in boxes)
        {
            LilobusCraftEngine lilobusEngine = gobj.GetComponent<LilobusCraftEngine>();
            if (lilobusEngine != null && lilobusEngine.progress != null)
            {
                lilobusEngine.progress.completeAt = TrueTime.realtimeSinceStartup + 0.5f;
            }
        }
    }
}

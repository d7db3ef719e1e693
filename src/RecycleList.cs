/*
 * Shows a long data list in an NGUI scroll view using a fixed pool of item objects. Init builds
 * one queue of inactive clones per prefab, sized to three screen heights of lines, and a
 * caller-supplied CacheSelector turns each data entry into a pooled object and reports which queue
 * it came from. setContent and SetPosition go through Refresh, which returns every grid child to
 * its queue and then lays out items from the first kept line onward. Update refreshes the panel a
 * frame later and only then lets OnMove run. While scrolling, OnMove compares the scrolled
 * distance with grid.delta, the first kept line, and one line at a time recycles the line leaving
 * one end and fills the line entering the other.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
/// <summary>
/// The callback returns the object to show for one data entry and sets cacheIdx to the queue that
/// object belongs to. The list stores that index on the object, so later recycling puts it back in
/// the same queue. A null result leaves that entry without a view.
/// </summary>
public delegate GameObject CacheSelector(object data, Queue<GameObject>[] caches, out int cacheIdx);
public class RecycleList : MonoBehaviour
{
    /// <summary>
    /// Each prefab gets its own queue in caches, in the same order, and a cacheIdx indexes both
    /// arrays.
    /// </summary>
    public GameObject[] itemPrefabs;
    /// <summary>
    /// Holds the first instance of each prefab, with its font loader already initialised. All
    /// further pool copies are cloned from this instance rather than from the prefab.
    /// </summary>
    private GameObject[] instantiatedPrefabs;
    public RecycleGrid grid;

    Queue<GameObject>[] caches;

    UIPanel draggablePanel;

    /// <summary>
    /// Set to the scroll view's local position in the first Update. OnMove measures the scrolled
    /// distance from it, and OnMove only runs once refreshed is true, which Update sets.
    /// </summary>
    Vector2? startPos;

    /// <summary>
    /// Number of lines the pool can hold: three times the visible line count.
    /// </summary>
    private int lineToCache;
    private float lastHeight;
    /// <summary>
    /// Number of lines that fit in the clip height. It acts as the line offset for both scroll
    /// thresholds in OnMove.
    /// </summary>
    private int RESERVED_LINECOUNT;

    private List<object> dataInfo; 
    class ItemGridWithIdx
    {
        public GameObject item;
        public int index;
    }
    CacheSelector transformFunc;

    /// <summary>
    /// Minimum vertical movement, in local units, since the last handled position before OnMove
    /// recycles anything.
    /// </summary>
    private float MIS_RANGE = 10.0f;

    /// <summary>
    /// Orders grid children numerically by name. Every child is named with its integer data index
    /// when it is placed, which keeps the grid in data order. int.Parse throws on a name that is
    /// not an integer.
    /// </summary>
    private static int IntSort(Transform a, Transform b)
    {
        int aInt = int.Parse(a.name);
        int bInt = int.Parse(b.name);
        return aInt < bInt ? -1 : (aInt == bInt) ? 0 : 1;
    }
   
    
    /// <summary>
    /// The Contains check keeps an object from being queued twice. Reset and the Cache*Grids
    /// methods also visit children that are already inactive and queued.
    /// </summary>
    private void Cache(int cacheIdx,GameObject obj)
    {
        if (obj != null && !caches[cacheIdx].Contains(obj))
        {
            caches[cacheIdx].Enqueue(obj);
        }
    }

    

    /// <summary>
    /// Deactivates every grid child and returns it to the queue recorded on its GridWithIdx, then
    /// stops any running spring. With resetPos it also restores the scroll view's original
    /// position, zero clip offset and delta 0.
    /// </summary>
    private void Reset(bool resetPos = false)
    {

        for (int i = 0; i < grid.transform.childCount; ++i)
        {
            Transform child = grid.transform.GetChild(i);
            child.gameObject.SetActive(false);
            GridWithIdx gwi = child.GetComponent<GridWithIdx>();
            Cache(gwi.cacheIdx,child.gameObject);
        }
        // A null dataInfo marks "no content", so the next setContent restores the original clip
        // range and starting height.
        dataInfo = null;
        if (draggablePanel.GetComponent<SpringPanel>() != null)
            draggablePanel.GetComponent<SpringPanel>().enabled = false;

        if (resetPos)
        {
            draggablePanel.transform.localPosition = orgPosition;
            draggablePanel.clipOffset = new Vector2(0, 0);
            grid.delta = 0;
        }
    }

    void OnDisable()
    {
        Reset();
    }

    private Vector4 orgClipped;
    private Vector3 orgPosition;

    /// <summary>
    /// False from Refresh until Update has refreshed the panel. OnMove ignores movement meanwhile,
    /// so it never works on a half-built layout.
    /// </summary>
    private bool refreshed;

    void Awake()
    {
        if(!initOver)
            Init();
    }
    void PrintClipping()
    {
    }

    bool initOver;
    /// <summary>
    /// Safe to call more than once; Awake and setContent both call it. Example: with a clip height
    /// of 600 and a cellHeight of 100, RESERVED_LINECOUNT is 6 and lineToCache is 18. With
    /// maxPerLine 2, each prefab gets 36 pooled copies.
    /// </summary>
    public void Init()
    {
        if (initOver == true)
            return;

        initOver = true;
        grid.sorting = UIGrid.Sorting.Custom;
        grid.onCustomSort = IntSort;
        long firstTime = DateTime.Now.Ticks;
        draggablePanel = transform.GetComponent<UIPanel>();
        
        // Assigns OnMove as the scroll view's OnMove callback, replacing any callback set before.
        transform.GetComponent<UIScrollView>().OnMove = OnMove;
        PrintClipping();

        orgPosition = draggablePanel.transform.localPosition;
        orgClipped = draggablePanel.clipRange;

        float clipWidth = orgClipped.z;
        float clipHeight = orgClipped.w;

        RESERVED_LINECOUNT = Mathf.RoundToInt(clipHeight / grid.cellHeight);
        lineToCache = 3 * RESERVED_LINECOUNT;
        int maxPerLine = grid.maxPerLine;

        caches = new Queue<GameObject>[itemPrefabs.Length];
        for (int i = 0; i < caches.Length; i++)
        {
            caches[i] = new Queue<GameObject>();
        }

        int poolSize = maxPerLine * lineToCache;

        instantiatedPrefabs = new GameObject[caches.Length];
        for (int i = 0; i < caches.Length; i++)
        {
            int count = poolSize;
            while (count > 0)
            {
                --count;
                GameObject item = null;
                // Only the first copy is made from the prefab and gets its font loader
                // initialised. Later copies clone that prepared instance.
                if (instantiatedPrefabs[i] == null)
                {
                    item = UnityEngine.Object.Instantiate(itemPrefabs[i]) as GameObject;
                    if (item.GetComponent<ui.UIFontLoader>() != null)
                    {
                        item.GetComponent<ui.UIFontLoader>().init();
                    }
                    instantiatedPrefabs[i] = item;
                }
                else
                {
                    item = UnityEngine.Object.Instantiate(instantiatedPrefabs[i]) as GameObject;
                }
                if (item.GetComponent<GridWithIdx>() == null)
                {
                    item.AddComponent<GridWithIdx>();

                }
                item.GetComponent<GridWithIdx>().cacheIdx = i;
                // Pooled objects live under the grid while inactive, so Reset can find and
                // re-queue them by walking the grid's children.
                item.transform.parent = grid.transform;
                item.SetActive(false);
                Cache(i,item);
            }
        }
        long lastTime = DateTime.Now.Ticks;
        initOver = true;
    }

    /// <summary>
    /// The selector must be set before content is shown. Without it, Refresh places no items.
    /// </summary>
    public void setTransformFunction(CacheSelector transFunc)
    {
        transformFunc = transFunc;
    }

    /// <summary>
    /// Captures delta, scroll position and clip offset so SetPosition can later restore the same
    /// scroll state.
    /// </summary>
    public RecycleListPosition GetCurrentPosition()
    {
        RecycleListPosition pos = new RecycleListPosition(grid.delta,draggablePanel.transform.localPosition,draggablePanel.clipOffset);
        return pos;
    }

    /// <summary>
    /// Restores the saved state, then calls Refresh(false) so the restored delta is kept instead of
    /// reset to zero. Clearing refreshed blocks OnMove until Update has refreshed the panel.
    /// </summary>
    public void SetPosition(RecycleListPosition pos)
    {
        grid.delta = pos.delta;
        draggablePanel.clipOffset = pos.clippingOffset;
        draggablePanel.transform.localPosition = pos.scrollViewLocalPos;
        lastHeight = draggablePanel.transform.localPosition.y;

        refreshed = false;
        Refresh(false);
    }


    /// <summary>
    /// The first call, or any call after Reset has cleared dataInfo, restores the original clip
    /// range and starting height. Refresh always resets the position, so new content starts at the
    /// first line.
    /// </summary>
    public void setContent<T>(List<T> data)
    {
        if (initOver == false)
        {
            Init();
        }

        if (dataInfo == null)
        {
            lastHeight = orgPosition.y;
            draggablePanel.clipRange = orgClipped;
            grid.delta = 0;
        } 

        // Copies the entries into a List<object>, so later changes to the caller's list do not
        // change what is shown.
        dataInfo = data.Select(d => (object)d).ToList();
        Refresh();
    }

    /// <summary>
    /// Rebuilds all visible items from the current data. needReset decides whether the scroll
    /// position goes back to the top or keeps the current delta.
    /// </summary>
    private void Refresh(bool needReset = true)
    {
        if (dataInfo != null)
        {

            // Kept aside because Reset sets dataInfo to null.
            List<object> unmovedDataInfo = dataInfo;

            refreshed = false;
            Reset(needReset);
            dataInfo = unmovedDataInfo;
            // First data index of the first kept line. For example, delta 3 with maxPerLine 2
            // starts at index 6.
            int beginIdx = grid.delta * grid.maxPerLine;
            int poolSize = grid.maxPerLine * lineToCache;

            // The loop walks to the end of the data. How many items actually appear is limited by
            // what the selector can take from the queues.
            for (; beginIdx < dataInfo.Count; beginIdx++)
            {
                if (transformFunc != null)
                {
                    int cacheIdx = 0;
                    GameObject obj = transformFunc(dataInfo[beginIdx],caches, out cacheIdx);
                    if (obj != null)
                    {
                        if (obj.GetComponent<GridWithIdx>() == null)
                            obj.AddComponent<GridWithIdx>();

                        GridWithIdx gwi = obj.GetComponent<GridWithIdx>();
                        gwi.itemIdx = beginIdx;
                        gwi.cacheIdx = cacheIdx;

                        obj.transform.parent = grid.transform;
                        obj.SetActive(true);
                        
                        obj.transform.localScale = new Vector3(1, 1, 1);
                        obj.transform.localPosition = new Vector3(0, 0, 0);
                        obj.name = gwi.itemIdx.ToString();
                        // Parks the item far above the view until the grid's pending reposition
                        // places it.
                        obj.transform.localPosition = new Vector3(0, 3000, 0);

                    }
                }
            }

            // Lets Update refresh the panel on a later frame than this one, after the grid has had
            // a frame to reposition.
            refreshFrame = Time.frameCount;
            
            // Drops leftover drag momentum so the rebuilt list does not keep coasting.
            draggablePanel.GetComponent<UIScrollView>().currentMomentum = Vector3.zero;
            grid.repositionNow = true;
        }
    }

    /// <summary>
    /// Returns 0 when no child is active.
    /// </summary>
    private int GetCurrentActiveGridMaxIndex()
    {
        int curMaxIdx = 0;
        for (int i = 0; i < grid.transform.childCount; ++i)
        {
            GameObject obj = grid.transform.GetChild(i).gameObject;
            if (obj.activeSelf)
            {
                GridWithIdx gwi = obj.GetComponent<GridWithIdx>();

                if (gwi != null && gwi.itemIdx > curMaxIdx)
                {
                    curMaxIdx = gwi.itemIdx;
                }
            }
        }

        return curMaxIdx;
    }

    /// <summary>
    /// Returns int.MaxValue when no child is active. OnMove checks for this value.
    /// </summary>
    private int GetCurrentActiveGridMinIndex()
    {
        int curMinIdx = int.MaxValue;
        for (int i = 0; i < grid.transform.childCount; ++i)
        {
            GameObject obj = grid.transform.GetChild(i).gameObject;
            if (obj.activeSelf)
            {
                GridWithIdx gwi = obj.GetComponent<GridWithIdx>();

                if (gwi != null && gwi.itemIdx < curMinIdx)
                {
                    curMinIdx = gwi.itemIdx;
                }
            }
        }

        return curMinIdx;
    }

    /// <summary>
    /// Recycles the last line. Example: with a highest active index of 37 and maxPerLine 2, the
    /// line starts at 36, so items 36 and above are deactivated and re-queued.
    /// </summary>
    private void CacheTailGrids()
    {
        int causeToTopGridThreshold = GetCurrentActiveGridMaxIndex();
        int beginCacheIdx = (causeToTopGridThreshold / grid.maxPerLine) * grid.maxPerLine;

        int topCacheIdx = beginCacheIdx;
        for (int i = 0; i < grid.transform.childCount; ++i)
        {

            GridWithIdx gwi = grid.transform.GetChild(i).GetComponent<GridWithIdx>();
            if (gwi.itemIdx >= topCacheIdx)
            {
                gwi.gameObject.SetActive(false);
                Cache(gwi.cacheIdx, gwi.gameObject);
            }
        }
    }

    /// <summary>
    /// Recycles the first line. Example: with a lowest active index of 4 and maxPerLine 2, the line
    /// spans 4–5, so every child with an index of 5 or less is deactivated and re-queued.
    /// </summary>
    private void CacheTopGrids()
    {
        int causeToBottomGridThreshold = GetCurrentActiveGridMinIndex();
        int beginCacheIdx = (causeToBottomGridThreshold / grid.maxPerLine) * grid.maxPerLine;
        int bottomCacheIdx = beginCacheIdx + grid.maxPerLine - 1;

        for (int i = 0; i < grid.transform.childCount; ++i)
        {

            GridWithIdx gwi = grid.transform.GetChild(i).GetComponent<GridWithIdx>();
            if (gwi.itemIdx <= bottomCacheIdx)
            {
                gwi.gameObject.SetActive(false);
                Cache(gwi.cacheIdx, gwi.gameObject);
            }
        }
    }
    enum FullfillType
    {
        FULLFILL_MIN,
        FULLFILL_MAX
    }


    /// <summary>
    /// Fills one whole line next to the current items. For FULLFILL_MAX with a highest index of 37
    /// and maxPerLine 2, the new line starts at (37/2+1)*2 = 38. For FULLFILL_MIN with a lowest
    /// index of 4, it starts at (4/2-1)*2 = 2.
    /// </summary>
    void FullfillLine(FullfillType fullfillType)
    {

        int beginIdx = 0;
        if (fullfillType == FullfillType.FULLFILL_MAX)
        {
            int curMaxIdx = GetCurrentActiveGridMaxIndex();
            beginIdx = curMaxIdx / grid.maxPerLine + 1;
            beginIdx *= grid.maxPerLine;
        }
        else if (fullfillType == FullfillType.FULLFILL_MIN)
        {
            int curMinIdx = GetCurrentActiveGridMinIndex();
            beginIdx = curMinIdx / grid.maxPerLine - 1;
            beginIdx *= grid.maxPerLine;
        }

        // A negative start means the lowest item is already in the first line, so nothing is
        // added.
        if (beginIdx >= 0)
        {
            // The last line may be partial; the end is clamped to the data count.
            int endIdx = Mathf.Min(dataInfo.Count, beginIdx + grid.maxPerLine);
            LinkedList<GameObject> existItems = new LinkedList<GameObject>();
            LinkedList<GameObject> listHeightsAdjusted = new LinkedList<GameObject>();
            for (int i = beginIdx; i < endIdx; ++i)
            {
                int cacheIdx = 0;
                GameObject obj = transformFunc(dataInfo[i],caches,out cacheIdx);
                if (obj != null)
                {
                    GridWithIdx gwi = null;
                    if (obj != null && obj.GetComponent<GridWithIdx>() == null)
                    {
                        gwi = obj.AddComponent<GridWithIdx>();
                    }
                    else if (obj != null)
                    {
                        gwi = obj.GetComponent<GridWithIdx>();
                    }

                    if (gwi != null)
                    {
                        gwi.itemIdx = i;
                        gwi.cacheIdx = cacheIdx;
                    }

                    obj.SetActive(true);
                    obj.name = i.ToString();
                    obj.transform.parent = grid.transform;
                }
            }
        }

    }


    /// <summary>
    /// The first frame records the starting position used by OnMove. After each Refresh, the panel
    /// refresh runs once on a later frame and then enables OnMove.
    /// </summary>
    void Update()
    {
        if (!startPos.HasValue)
        {
            startPos = transform.localPosition;
            lastHeight = startPos.Value.y;
        }

        if (!refreshed && refreshFrame != -1 && Time.frameCount > refreshFrame)
        {
            refreshFrame = -1;

            refreshed = true;
            draggablePanel.Refresh();
        }
    }
    int refreshFrame = 0;

    /// <summary>
    /// Called by the scroll view as it moves. It shifts the kept window of lines by whole lines
    /// whenever the scroll passes a line boundary.
    /// </summary>
    void OnMove()
    {
        if (!refreshed)
            return;

        Vector4 clipped = draggablePanel.clipRange;
        float curHeight = transform.localPosition.y;
        if (Mathf.Abs(lastHeight - curHeight) > MIS_RANGE)
        {
            // Distance scrolled from the start. A positive value means the content moved up, which
            // reveals later lines.
            float move = curHeight - startPos.Value.y;

            //上滑模式
            if (curHeight > lastHeight)
            {
                int count = 0;
                bool hasFullFilled = false;
                // Example: with cellHeight 100, RESERVED_LINECOUNT 6 and delta 0, once move
                // reaches 600 the top line is recycled, the next line is appended and delta
                // becomes 1. The next threshold is then 700.
                while (move >= grid.cellHeight * (grid.delta + RESERVED_LINECOUNT))
                {
                    int preMax = grid.maxPerLine;
                    count++;

                    int curActiveMaxIdx = GetCurrentActiveGridMaxIndex();
                    // Stops once the last data entry is already shown.
                    if (curActiveMaxIdx < dataInfo.Count - 1)
                    {
                        hasFullFilled = true;
                        int delta = grid.delta;
                        CacheTopGrids();
                        FullfillLine(FullfillType.FULLFILL_MAX);
                        ++grid.delta;
                    }
                    else
                    {
                        break;
                    }
                }
                if (hasFullFilled)
                    grid.Reposition();
            }
            //下滑模式
            else if (curHeight < lastHeight)
            {
                int count = 0;
                // Adds the clip height so the test uses the bottom edge of the view.
                move += clipped.w;
                bool hasFullFilled = false;
                // Example: with cellHeight 100, RESERVED_LINECOUNT 6, delta 1 and a clip height of
                // 600, the threshold is 1300. Lines shift back once move is 700 or less.
                while (move <= grid.cellHeight * (grid.delta + 2 * RESERVED_LINECOUNT))
                {
                    count++;

                    int curActiveMixIdx = GetCurrentActiveGridMinIndex();
                    // Stops at index 0, and when no item is active.
                    if (curActiveMixIdx > 0 && curActiveMixIdx != int.MaxValue)
                    {
                        hasFullFilled = true;
                        int delta = grid.delta;
                        CacheTailGrids();
                        FullfillLine(FullfillType.FULLFILL_MIN);
                        --grid.delta;
                    }
                    else
                    {
                        break;
                    }
                }

                if (hasFullFilled)
                    grid.Reposition();
            }

            // Updated only after a move larger than MIS_RANGE, so small movements add up until
            // they pass it.
            lastHeight = curHeight;

        }
    }
}

/// <summary>
/// Immutable snapshot returned by GetCurrentPosition and consumed by SetPosition.
/// </summary>
public class RecycleListPosition
{
    public readonly int delta;
    public readonly Vector3 scrollViewLocalPos;
    public readonly Vector2 clippingOffset;

    public RecycleListPosition(int delta,Vector3 scrollViewLocalPos,Vector2 clippingOffset)
    {
        this.delta = delta;
        this.scrollViewLocalPos = scrollViewLocalPos;
        this.clippingOffset = clippingOffset;
    }
}

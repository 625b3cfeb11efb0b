/*
 * Keeps the scene-wide tunable game settings, reached through the static inst set in Awake, plus
 * helpers derived from them. Size helpers map an int size against playerSizeMax onto merge time,
 * reduce time and scale. The board spans -sizeBoard..sizeBoard on both axes and is split into a
 * gridCols by gridRows grid whose cells are numbered from 1; GetGroup, both GetGroups overloads
 * and GetCameraGrops turn points, neighborhoods and the camera view into those numbers using the
 * cached cell size.
 */
using System.Collections.Generic;
using UnityEngine;

public class Parameters : MonoBehaviour
{
    public static Parameters inst;


    public string version;

    public string roonHash = "yam.v.1";
    public float timeMergeMin = 30;
    public float timeMergeMax = 300;
    public float timeReduceMin = 1;
    public float timeReduceMax = 3;
    public int reduceMinSize = 100;


    public float playerScaleMax = 10;
    public float playerScaleMin = 0.5f;
    public float playerSpeedMax = 5;
    public float playerSpeedMin = 1;
    public int playerStartSize = 10;
    public int playerSizeMax = 6000;
    public int playerMaxParts = 8;
    public int playerMinSizeDivision = 36;
    public int playerMinSizeShare = 32;
    public int playerSizeShare = 10;



    public float cameraSizeMax = 20;
    public float cameraSizeMin = 5;
    public float cameraPortrait = 5;


    public int foodStartCount = 5000;
    public float foodSpawnDelay = 0.1f;
    public int virusStartCount = 5;
    public float virusSpawnDelay = 30;

    public float sizeBoard = 10;

    public int gridRows = 10;
    public int gridCols = 10;

    public float absorptionCoef = 0.9f;


    public int virusStartSize = 125;
    public int virusSizeMax = 200;
    public int foodSize = 1;

    public AnimationCurve scaleCurve;


    public Camera nguiCam;

    public static Rect tempRect;

    /// <summary>
    /// Other scripts read settings through inst, so this must run before they touch it.
    /// </summary>
    void Awake()
    {
        inst = this;
    }

    /// <summary>
    /// Clamps pos in place so a body reaching size from its center stays on the board; here size is
    /// the full margin, not half a scale.
    /// </summary>
    public void LimitPositionByBord(ref Vector2 pos, float size) 
    {
       
        float sizeBord = inst.sizeBoard - size;
        pos.x = Mathf.Clamp(pos.x, -sizeBord, sizeBord);
        pos.y = Mathf.Clamp(pos.y, -sizeBord, sizeBord);
    }


    /// <summary>
    /// Lerp clamps its factor to 0..1, so merge time rises from timeMergeMin at size 0 to
    /// timeMergeMax at playerSizeMax and stays there beyond; with defaults, size 3000 gives 165.
    /// </summary>
    public float GetTimeMerge(int size)
    {
        return Mathf.Lerp(timeMergeMin, timeMergeMax, (1.0f * size / playerSizeMax));
    }

    /// <summary>
    /// Runs the other way: with defaults size 3000 gives 2, and playerSizeMax or more gives
    /// timeReduceMin.
    /// </summary>
    public float GetTimeReduce(int size)
    {
        return Mathf.Lerp(timeReduceMin, timeReduceMax, 1-(1.0f * size / playerSizeMax));
    }

    public float GetScaleBySize(int size)
    {
        float rel = 1.0f * size / playerSizeMax;
        return Mathf.Lerp(inst.playerScaleMin, inst.playerScaleMax, inst.scaleCurve.Evaluate(rel));
    }

    /// <summary>
    /// Half the scale is kept as a margin so the whole body lands on the board.
    /// </summary>
    public Vector3 GetRandomPosition(int size)
    {
        float radius = GetScaleBySize(size);
        float sizeBord = inst.sizeBoard - radius * .5f;
        return new Vector3(Random.Range(-sizeBord, sizeBord), Random.Range(-sizeBord, sizeBord));
    }

    public int GetGroup(Vector2 point)
    {
        point += Vector2.one * sizeBoard; // приводим к 0..

        Vector2 sizeCell = GetSizeCell();

        // Shifting by sizeBoard puts the board at 0..2*sizeBoard; with defaults cells are 2 wide,
        // so (3, 5) becomes (13, 15), ix 6, iy 7, id 77. A point exactly on the +sizeBoard edge
        // gives index gridCols and so -1.
        int ix = (int)(point.x / sizeCell.x);
        int iy = (int)(point.y / sizeCell.y);

        if (ix < 0 || ix >= gridCols) return -1;
        if (iy < 0 || iy >= gridRows) return -1;

        return (ix + iy * gridCols) + 1;
    }

    /// <summary>
    /// Returns ids of a size-by-size block around a 1-based cell, dropping cells off the grid: on a
    /// 10-wide grid id 12 with size 3 gives 1, 2, 3, 11, 12, 13, 21, 22, 23, while id 1 keeps only
    /// 1, 2, 11, 12.
    /// </summary>
    public int[] GetGroups(int group, int size = 3)
    {
        List<int> list = new List<int>();

        group--;
        int iy = group / gridCols;
        int ix = group % gridCols;
        
        int i0 = iy - size / 2;
        int i1 = i0 + size;
        for (; i0 < i1 && i0 < gridRows; i0++)
        {
            int j0 = ix - size / 2;
            int j1 = j0 + size;
            for (; j0 < j1 && j0 < gridCols; j0++)
            {
                if (i0 >= 0 && j0 >= 0) list.Add((j0 + i0 * gridCols) + 1);
            }
        }
        return list.ToArray();
    }
    /// <summary>
    /// Прямоугольник по камере
    /// </summary>
    public static Rect OrthographicBounds(Camera camera)
    {
        float screenAspect = (float)Screen.width / Screen.height;
        float cameraHeight = camera.orthographicSize *2;
        // Size is set before center because Rect's center setter places the rect using its current
        // width and height.
        return new Rect() { size = new Vector2(cameraHeight * screenAspect, cameraHeight) , center = camera.transform.position};
    }

    Vector2 _sizeCell = Vector2.zero;
    /// <summary>
    /// Cell size is computed on the first call and cached, so later changes to sizeBoard or the
    /// grid counts are not picked up.
    /// </summary>
    Vector2 GetSizeCell()
    {
        if(_sizeCell.x == 0)
            _sizeCell =new Vector2(sizeBoard * 2 / gridCols, sizeBoard * 2 / gridRows);
        return _sizeCell;
    }

    /// <summary>
    /// Collects every cell the rect touches, clipped to the grid; ids come column by column, and
    /// CompareArrays is sensitive to that order.
    /// </summary>
    public  int[] GetGroups(Rect rect)
    {
        List<int> list = new List<int>();

        Vector2 sizeCell = GetSizeCell();

        Vector2 pos = rect.min + Vector2.one * sizeBoard;
        int ixMin = (int)(pos.x / sizeCell.x);
        int iyMin = (int)(pos.y /sizeCell.y);

        pos = rect.max + Vector2.one * sizeBoard;

        int ixMax = (int)(pos.x / sizeCell.x);
        int iyMax = (int)(pos.y / sizeCell.y);

        for (int i = ixMin; i <= ixMax && i < gridCols; i++)
        {
            for (int j = iyMin; j <= iyMax && j < gridRows; j++)
            {
                if (i >= 0 && j >= 0) list.Add(i + j * gridCols + 1);
                
            }
        }
        return list.ToArray();
    }
    static public bool CompareArrays( int[] ar0 , int[] ar1)
    {
        int len0 = ar0.Length;
        int len1 = ar1.Length;

        // Empty arrays count as different, so two empty group lists never compare equal.
        if( len0 != len1 || len0 == 0) return false;

        for (int i = 0; i < len0; i++)
            if (ar0[i] != ar1[i]) return false;
        return true;
    }

    Rect cameraBounds = new Rect();
    public int[] GetCameraGrops(bool big = false)
    {
        cameraBounds = OrthographicBounds(Camera.main);

        Vector2 sizeCell = GetSizeCell();
        // Widens the view by one cell on every side; setting size keeps the min corner fixed, so
        // the rect is re-centered on the camera afterwards.
        cameraBounds.size += sizeCell * 2;
        
        cameraBounds.center = Camera.main.transform.position;
        return GetGroups(cameraBounds);
    }

    public void OnDrawGizmos()
    {
        // Draws green grid lines, the red board outline, and white outlines of the last camera
        // bounds and tempRect.
        Vector2 pos0 = new Vector2(-1, -1) * sizeBoard;
        Vector2 sizeCell =  GetSizeCell();
        for (int i = 0; i < gridRows; i++)
        {
            Debug.DrawLine(pos0 + new Vector2(0, i * sizeCell.y), pos0 + new Vector2(sizeBoard * 2, i * sizeCell.y), Color.green);
            for (int j = 0; j < gridCols; j++)
            {
                Debug.DrawLine(pos0 + new Vector2(j * sizeCell.x, 0), pos0 + new Vector2(j * sizeCell.x, sizeBoard * 2), Color.green);
            }
        }
        Debug.DrawLine(new Vector2(-1, +1) * sizeBoard, new Vector2(+1, +1) * sizeBoard, Color.red);
        Debug.DrawLine(new Vector2(+1, +1) * sizeBoard, new Vector2(+1, -1) * sizeBoard, Color.red);
        Debug.DrawLine(new Vector2(+1, -1) * sizeBoard, new Vector2(-1, -1) * sizeBoard, Color.red);
        Debug.DrawLine(new Vector2(-1, -1) * sizeBoard, new Vector2(-1, +1) * sizeBoard, Color.red);
        DrawRect(cameraBounds);
        DrawRect(Parameters.tempRect);
        
    }
    void DrawRect(Rect rect)
    { 
        Debug.DrawLine(new Vector2(rect.left, rect.top), new Vector2(rect.right, rect.top), Color.white);
        Debug.DrawLine(new Vector2(rect.right, rect.top), new Vector2(rect.right, rect.bottom), Color.white);
        Debug.DrawLine(new Vector2(rect.right, rect.bottom), new Vector2(rect.left, rect.bottom), Color.white);
        Debug.DrawLine(new Vector2(rect.left, rect.bottom), new Vector2(rect.left, rect.top), Color.white);
        
    }

}

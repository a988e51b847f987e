/*
 * Builds the level-select map from child objects named by two-digit level numbers. It uses saved
 * progress to decide which levels are open, marks them, and joins the open points with splines.
 * The selected level is held in currentlySelected, whose setter saves it to DataStorage and moves
 * the _FlagMarker child onto that level's point. The MapPoint components added in Start call that
 * setter when clicked, and LoadCurrentLevel turns the selection into a scene through
 * OrderLevelManager's zero-based list.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class MapController : MonoBehaviour
{
    /// <summary>
    /// Static switch that, when true, makes Start treat every level as open.
    /// </summary>
    public static bool MAP_OPEN_CHEAT = false;

    public Material lineMaterial;

    public int currentlySelected
    {
        get { return _currentlySelected; }
        // The setter saves the value under "map_select_idx" and puts the flag one unit nearer in z
        // than the level point, so the value needs a child named for it, e.g. 7 needs "07".
        set {
            _currentlySelected = value;
            DataStorage.GetInstance().SetInt("map_select_idx", value);

            Transform t = GetLevelTransform(_currentlySelected);
            transform.FindChild("_FlagMarker").position = new Vector3(t.position.x, t.position.y, t.position.z - 1);
        }
    }
    int _currentlySelected = 1;

    /// <summary>
    /// Pads to two digits, so 3 finds child "03" and 12 finds "12"; numbers with three or more
    /// digits are used as they are.
    /// </summary>
    private Transform GetLevelTransform(int level)
    {
        string strLevel = level.ToString();
        while (strLevel.Length < 2)
            strLevel = "0" + strLevel;
        return transform.FindChild(strLevel);
    }

    public static int SortByGameObjectName(Component c1, Component c2)
    {
        return String.Compare(c1.gameObject.name, c2.gameObject.name);
    }

	void Start () 
    {
        int maxClickedIndex = 1;

        List<Vector3> points = new List<Vector3>();
        List<Transform> transforms = new List<Transform>();
        foreach (Transform t in transform)
        {
            transforms.Add(t);
        }

        // Sorting by name adds open points to the path in level order, because the two-digit names
        // make text order match numeric order.
        transforms.Sort(SortByGameObjectName);

        foreach (Transform t in transforms)
        {
            // Children whose names start with an underscore, such as the flag marker, are not
            // levels; every other child name must parse as an integer.
            if (t.name.Substring(0, 1) == "_") continue;

            int index = int.Parse(t.name);

            // Child names count from 1, while OrderLevelManager's list counts from 0.
            string curLevel = OrderLevelManager.GetInstance().GetLevelAt(index-1);
            string prevLevel = OrderLevelManager.GetInstance().GetPrevLevel(curLevel);
            string nextLevel = OrderLevelManager.GetInstance().GetNextLevel(curLevel);

            bool curPassed = DataStorage.GetInstance().GetBool(curLevel + "_passed", false);
            bool prevPassed = DataStorage.GetInstance().GetBool(prevLevel + "_passed", false);
            bool nextPassed = DataStorage.GetInstance().GetBool(nextLevel + "_passed", false);
            
            string award = TimeManager.GetAwardForLevel(curLevel);

            // A level is open if it is the first level, if it or its predecessor is passed, or if
            // the cheat flag is on; open levels get a clickable MapPoint and join the path.
            if (index == 1 || prevPassed || curPassed || MAP_OPEN_CHEAT)
            {
                string spriteName = "green_point";
                if (award.ToLower() == "gold")
                    spriteName = "red_point";

                t.GetComponent<tk2dBaseSprite>().spriteId = t.GetComponent<tk2dBaseSprite>().GetSpriteIdByName(spriteName);
                t.gameObject.AddComponent<MapPoint>();
                points.Add(t.transform.position);
                // Ends as the highest open index in sorted order, which Start selects at the end.
                maxClickedIndex = index;
            }
            else
            {
                currentlySelected = index - 1;
                t.gameObject.active = false;
                t.GetComponent<tk2dBaseSprite>().spriteId = t.GetComponent<tk2dBaseSprite>().GetSpriteIdByName("unpassed_level");
            }
        }

        // Each consecutive pair of open points gets one Catmull-Rom segment, anchored on the point
        // before and the point after, with the anchors clamped at the ends. With three points
        // p0..p2, segment 0 uses p0,p0,p1,p2 and segment 1 uses p0,p1,p2,p2.
        for (int i = 0; i < points.Count; i++)
        {
            if (i < points.Count - 1)
            {
                Vector2 pointAnchor1;

                if (i == 0)
                    pointAnchor1 = points[i];
                else
                    pointAnchor1 = points[i - 1];

                Vector2 pointAnchor2;

                if (i == points.Count - 2)
                    pointAnchor2 = points[i + 1];
                else
                    pointAnchor2 = points[i + 2];

                Vector2 pointPos1 = points[i];
                Vector2 pointPos2 = points[i + 1];

                CatmullRom.CreateSpline(pointAnchor1, pointPos1, pointPos2, pointAnchor2, lineMaterial, false);
            }
        }                       

        // The final selection is the last open level and replaces any value set inside the loop.
        currentlySelected = maxClickedIndex;
    }

    private bool IsPathDrawed(Vector3 from)
    {
        // Flags are keyed by the Vector3's string form, so two positions share a flag only when
        // they format to the same text.
        return DataStorage.GetInstance().GetBool("path_drawed_from_" + from.ToString(), false);
    }

    private void SetPathDrawed(Vector3 from)
    {
        DataStorage.GetInstance().SetBool("path_drawed_from_" + from.ToString(), true);
    }

    private void LoadCurrentLevel()
    {
        // The first level loads the separate "comics_1" scene instead of its own name.
        string level = OrderLevelManager.GetInstance().GetLevelAt(currentlySelected-1);

        if (level == "level_1")
            Preloader.GetInstance().LoadLevel("comics_1");
        else
            Preloader.GetInstance().LoadLevel(level);
    }

    private void DrawRoad(Vector3 from, Vector3 to)
    {
        DrawRoad(from, to, false);
    }

    private void DrawRoad(Vector3 from, Vector3 to, bool fade)
    {
        // Places a marker every 15 units strictly between the endpoints: a distance of 50 gives
        // markers at 15, 30 and 45, and a distance of 15 or less gives none. Converting to Vector2
        // drops z.
        List<Vector2> drawPoints = new List<Vector2>();

        float distanceFromStart = 0;
        float delta = 15f;
        float distance = (to - from).magnitude;

        float angle = 0;
        while (distanceFromStart < distance)
        {
            distanceFromStart += delta;

            if (distanceFromStart < distance)
            {
                drawPoints.Add(Vector2.MoveTowards(from, to, distanceFromStart));
            }
        }        
        
        for (int i = 0; i < drawPoints.Count; i++)
        {
            // An interior marker faces along the line from its previous to its next neighbour, and
            // the first faces its successor. The last reuses the angle from the step before, and a
            // lone marker keeps 0. Subtracting 90 turns the sprite's local up axis onto that
            // direction.
            if(i < drawPoints.Count - 1)
            {
                if(i > 0)
                {                    
                    Vector2 dPos = drawPoints[i + 1] - drawPoints[i - 1];
                    angle = Mathf.Atan2(dPos.y, dPos.x) * Mathf.Rad2Deg - 90;                    
                }
                else
                {
                    Vector2 dPos = drawPoints[i + 1] - drawPoints[i];
                    angle = Mathf.Atan2(dPos.y, dPos.x) * Mathf.Rad2Deg - 90;
                }
            }

            Vector2 v = drawPoints[i];           
            GameObject go = Instantiate(Resources.Load("UI/MapTrackMarker") as GameObject, v, Quaternion.identity) as GameObject;
            go.transform.eulerAngles = new Vector3(0, 0, angle);

            // Faded markers start invisible; the last argument grows by 0.1 per marker index, so
            // markers further along the road get a larger value.
            if(fade)
            {
                tk2dBaseSprite spr = go.GetComponent<tk2dBaseSprite>();
                spr.colorAlpha = 0f;
                spr.FadeFromTo(0, 1, 0.5f, 1+i*0.1f);
            }
        }
    }
}

/*
 * Turns a screen-space stroke into a short list of (direction code, relative length) pairs and
 * scores it against named templates in one static dictionary. PrepareForTemplate drops jittery
 * points and converts each step into one of eight 45° sector codes with its length. It then merges
 * runs of equal codes, scales the lengths to sum to 1, drops tiny segments, and merges and
 * rescales again. MatchGesture keeps the template with the lowest MatchTemplate score and returns
 * its key only if that score is at most MAX_SCORE_TO_SUCCESS, otherwise null.
 */
using UnityEngine;
using System.Collections.Generic;

public class MyGestureRecognizer {
	/// <summary>
	/// FilterPoints drops points that are not strictly farther than this from the last point it
	/// kept.
	/// </summary>
	private const int MIN_FILTER_DISTANCE = 5;
	/// <summary>
	/// Number of direction sectors: codes run from 0 to 7, and the widest circular gap between two
	/// codes is half this, 4.
	/// </summary>
	private const int COUNT_OF_ANGLES = 8;
    private const float MAX_SCORE_TO_SUCCESS = 0.5f; // 0 - идентичные жесты, 1 -  диаметрально противополжыне жесты.

    /// <summary>
    /// Keyed by gesture name; the values use the same (sector code, share of total length) format
    /// PrepareForTemplate produces. Defaults are added only while the dictionary is empty, so
    /// templates added beforehand replace them.
    /// </summary>
    public static Dictionary<string, List<Vector2>> templates = new Dictionary<string, List<Vector2>>();

    public static List<Vector2> PrepareForTemplate(List<Vector2> points)
    {
        // Merging before normalizing makes runs of equal codes count as one segment. Removing a
        // short segment can leave equal-coded neighbours, hence the second merge and rescale.
        // Example: [0:0.3, 0:0.3, 2:0.02, 0:0.38] becomes [0:0.6, 2:0.02, 0:0.38]; the 2 is
        // dropped, and the result merges to [0:0.98] and rescales to [0:1].
        List<Vector2> result = FilterPoints(points);
        result = GetDirections(result);
        result = SimplifyDirections(result);
        NormalizeDirections(result);
        result = FilterDirections(result);
        result = SimplifyDirections(result);
        NormalizeDirections(result);
        return result;
    }

    // Распознает рисунок, котоырй был нарисован игроком, сравнивая его с имеющимися в templates
    public static string MatchGesture(List<Vector2> points)
    {
        List<Vector2> pattern = PrepareForTemplate(points);
        // Defaults are built lazily on the first call; in each entry x is a sector code and y is
        // its share of the stroke.
        if (templates.Count == 0) {
            List<Vector2> directions = new List<Vector2>();
            directions.Add(new Vector2(0, 0.333f));
            directions.Add(new Vector2(5, 0.333f));
            directions.Add(new Vector2(0, 0.333f));
                templates.Add("z-pattern", directions);

            directions = new List<Vector2>();
            directions.Add(new Vector2(1, 0.333f));
            directions.Add(new Vector2(7, 0.333f));
            directions.Add(new Vector2(4, 0.333f));
                templates.Add("triangle", directions);

            directions = new List<Vector2>();
            directions.Add(new Vector2(2, 0.25f));
            directions.Add(new Vector2(0, 0.25f));
            directions.Add(new Vector2(6, 0.25f));
            directions.Add(new Vector2(4, 0.25f));
                templates.Add("square", directions);

            directions = new List<Vector2>();
            directions.Add(new Vector2(1, 0.333f));
            directions.Add(new Vector2(6, 0.333f));
            directions.Add(new Vector2(3, 0.333f));
                templates.Add("cross", directions);

            directions = new List<Vector2>();
            directions.Add(new Vector2(0, 0.16666667f));
            directions.Add(new Vector2(6, 0.16666667f));
            directions.Add(new Vector2(4, 0.16666667f));
            directions.Add(new Vector2(0, 0.16666667f));
            directions.Add(new Vector2(6, 0.16666667f));
            directions.Add(new Vector2(4, 0.16666667f));
                templates.Add("three-pattern", directions);

            directions = new List<Vector2>();
            directions.Add(new Vector2(0, 1));
                templates.Add("lint", directions);
        
                UnityEngine.Debug.Log("Templates: " + templates.Count);
        }
        // Linear scan for the lowest score; with strict greater-than, a tie keeps the template
        // reached first while enumerating the dictionary.
        float minMatchScore = float.MaxValue;
        string match = string.Empty;
        float curScore = 0;
        foreach (KeyValuePair<string, List<Vector2>> template in templates)
        {
            curScore = MatchTemplate(pattern, template.Value);
            if (minMatchScore > curScore)
            {
                minMatchScore = curScore;
                match = template.Key;
            }
        }
		
		// A null return means no template was close enough.
		if (minMatchScore <= MAX_SCORE_TO_SUCCESS)
		{
			return match;	
		}
	
		return null;
	}

    #region Get Directions from Points
    /// <summary>
    /// Distances are measured to the last kept point, not the raw previous sample. Example: x
    /// positions 0, 3, 6 and 9 keep 0 and 6, and 9 is dropped because it is only 3 from 6.
    /// </summary>
    private static List<Vector2> FilterPoints(List<Vector2> points)
    {
        Vector2 prevPoint = new Vector2();
        List<Vector2> result = new List<Vector2>();
        for (int i = 0; i < points.Count; i++)
        {
            if (i == 0)
            {
                result.Add(points[i]);
                prevPoint = points[i];
            }
            else
            {
                if (Vector2.Distance(points[i], prevPoint) > MIN_FILTER_DISTANCE)
                {
                    result.Add(points[i]);
                    prevPoint = points[i];
                }
            }
        }
        return result;
    }

    /// <summary>
    /// Gives one direction per consecutive pair, so n points produce n-1 entries and a single point
    /// produces an empty list.
    /// </summary>
    private static List<Vector2> GetDirections(List<Vector2> points)
    {
        List<Vector2> result = new List<Vector2>();
        Vector2 prevPoint = new Vector2();
        for (int i = 0; i < points.Count; i++)
        {
            if (i > 0)
            {
                result.Add(GetDirectionVector(prevPoint, points[i]));
            }
            prevPoint = points[i];
        }
        return result;
    }

    /// <summary>
    /// Returns (sector code, step length). Adding 22.5° before dividing by 45 centres each sector
    /// on its axis: code 0 spans -22.5° to 22.5° from +x, and codes rise counterclockwise. Delta
    /// (0,10) gives 112.5 and code 2; delta (0,-10) gives -67.5, wrapped to 292.5, code 6; delta
    /// (-10,0) gives 202.5 and code 4.
    /// </summary>
    private static Vector2 GetDirectionVector(Vector2 point1, Vector2 point2)
    {
        Vector2 delta = point2 - point1;
        float angle = Mathf.Atan2(delta.y, delta.x);
        angle = Mathf.Rad2Deg * angle + 22.5f;
        // Atan2 returns -180..180, so after the offset the angle lies in -157.5..202.5 and one
        // pass of either loop brings it into 0..360.
        while (angle < 0)
            angle += 360;
        while (angle >= 360)
            angle = angle % 360;
        int intAngle = (int)(angle / 45);
        return new Vector2(intAngle, delta.magnitude);
    }

    /// <summary>
    /// Merges consecutive entries with equal codes by summing their lengths, e.g.
    /// [(2,0.1),(2,0.2),(0,0.3)] becomes [(2,0.3),(0,0.3)]. The final add also runs on empty input,
    /// which then yields a single (0,0) entry.
    /// </summary>
    private static List<Vector2> SimplifyDirections(List<Vector2> directions)
    {
        Vector2 tempDirection = new Vector2();
        List<Vector2> result = new List<Vector2>();
        for (int i = 0; i < directions.Count; i++)
        {
            if (i > 0)
            {
                if (tempDirection.x == directions[i].x)
                    tempDirection.y += directions[i].y;
                else
                {
                    result.Add(tempDirection);
                    tempDirection = directions[i];
                }
            }
            else
                tempDirection = directions[i];
        }
        result.Add(tempDirection);
        return result;
    }

    // Делает сумму длин всех векторов (directions) равной Единице
    private static void NormalizeDirections(List<Vector2> directions)
    {
        // Divides each length by the sum of all lengths, in place, so they add up to 1; the codes
        // are untouched.
        float normLength = 0;
        for (int i = 0; i < directions.Count; i++)
        {
            normLength += directions[i].y;
        }
        for (int i = 0; i < directions.Count; i++)
        {
            Vector2 tmp = directions[i];
            tmp.y = tmp.y / normLength;
            directions[i] = tmp;
        }
    }

    #endregion

    #region OptimizePattern and filter directions
    // Делает из данного рисунка (набора векторов) рисунок Моей длины.
    private static List<Vector2> OptimizePattern(List<Vector2> pattern, int length)
    {
        // Works on a copy and removes the shortest segment until only length entries remain; the
        // remaining lengths no longer sum to 1, so callers rescale.
        List<Vector2> result = new List<Vector2>(pattern);
        while (result.Count > length)
        {
            RemoveSmallestDirection(result);
        }
        return result;
    }

    // Удаляет из Рисунка маленькие вектора
    private static List<Vector2> FilterDirections(List<Vector2> origDirections)
    {
        // Removes one segment shorter than 0.05 per pass and rescans from the start, because
        // RemoveAt shifts later indices; the lengths are not rescaled between removals.
        List<Vector2> result = new List<Vector2>(origDirections);
        bool needRecursion = true;
        while (needRecursion)
        {
            needRecursion = false;
            for (int i = 0; i < result.Count; i++)
            {
                if (result[i].y < 0.05f)
                {
                     RemoveDirectionByIndex(result, i);
                    needRecursion = true;
                    break;
                }
            }
        }
        return result;
    }

    // Удаляет сегмент из Рисунка (убирает самый маленький)
    private static void RemoveSmallestDirection(List<Vector2> directions)
    {
        // Picks the first entry with the smallest length; an empty list leaves minIndex at -1, and
        // nothing is removed.
        float minLength = float.MaxValue;
        int minIndex = -1;
        for (int i = 0; i < directions.Count; i++)
        {
            if (minLength > directions[i].y)
            {
                minLength = directions[i].y;
                minIndex = i;
            }
        }
        if (minIndex > -1)
        {
            RemoveDirectionByIndex(directions, minIndex);
        }
    }

    // Удаляет сегмент из Рисунка по индексу
    private static void RemoveDirectionByIndex(List<Vector2> directions, int idx)
    {
        directions.RemoveAt(idx);
    }
    #endregion

    /// <summary>
    /// Circular distance between two codes on the ring of COUNT_OF_ANGLES. For codes 1 and 7 the
    /// direct gap is 6, but around the ring it is 1+8-7=2, so 2 is returned.
    /// </summary>
    private static float GetDirectionsDistance(Vector2 direction1, Vector2 direction2)
    {
        float distance = Mathf.Abs(direction2.x - direction1.x);
        if(direction1.x < direction2.x)
            distance = Mathf.Min(Mathf.Abs(direction1.x + COUNT_OF_ANGLES - direction2.x), distance);
        else if(direction1.x > direction2.x)
            distance = Mathf.Min(Mathf.Abs(direction2.x + COUNT_OF_ANGLES - direction1.x), distance);
        return distance;
    }

    // Сравнивает Рисунок (набор векторов), нарисованный пользователем (pattern) с набором векторов, который используется
    // как образец (template).
    private static float MatchTemplate(List<Vector2> origPattern, List<Vector2> origTemplate)
    {
        List<Vector2> pattern = new List<Vector2>(origPattern);
        List<Vector2> template = new List<Vector2>(origTemplate);

        // Penalty for differing segment counts, relative to the drawn stroke: a 4-segment stroke
        // against a 3-segment template gives 1/4=0.25.
        float lengthMatchScore = (float)Mathf.Abs(origTemplate.Count - origPattern.Count) / origPattern.Count;
        if (origPattern.Count > origTemplate.Count)                 // Если Рисунок длиннее нужного - приводим к длине образца
        {
            pattern = OptimizePattern(origPattern, origTemplate.Count);
            NormalizeDirections(pattern);
        }
        else if (origPattern.Count < origTemplate.Count)            // Если Рисунок короче нужного - наоборот
        {
            template = OptimizePattern(origTemplate, origPattern.Count);
            NormalizeDirections(template);
        }

        // Both lists now have equal counts, so index j of each variant is compared with index j of
        // the template. The 8 rotations and their reversals make the direction score independent
        // of a whole-stroke turn by a multiple of 45° and of the way the stroke was drawn.
        List<List<Vector2>> rotatiedPatterns = GeneratePatterns(pattern);

        float min = float.MaxValue;
        float directionsDistance = 0f;
        float minLengthDistance = float.MaxValue;
        float lengthDistance = 0f;

        //Рисунок с самым маленьким расстоянием
        for (int i = 0; i < rotatiedPatterns.Count; i++)
        {
            directionsDistance = 0f;
            lengthDistance = 0f;
            for (int j = 0; j < rotatiedPatterns[i].Count; j++)
            {
				directionsDistance += GetDirectionsDistance(rotatiedPatterns[i][j], template[j]);
                lengthDistance += Mathf.Abs(rotatiedPatterns[i][j].y - template[j].y);
            }
			// Each circular gap is at most 4, so the sum d lies in 0..n*4 for n segments; folding
			// it as min(d, n*4-d) caps it at n*2. Only the length difference of the variant with
			// the lowest direction score is kept, and ties keep the earlier variant.
			directionsDistance = Mathf.Min (directionsDistance, 
											pattern.Count * COUNT_OF_ANGLES / 2 - directionsDistance);
            if (min > directionsDistance)
            {
                min = directionsDistance;
                minLengthDistance = lengthDistance;
            }
        }

        // The divisor n*4 is integer arithmetic; after the fold, minDist lies in 0..0.5.
        float minDist = min / (pattern.Count * COUNT_OF_ANGLES / 2);
        // The direction share counts twice, and the count penalty and summed length differences
        // count once each, all divided by 4. Example: 0.1, 0.25 and 0.2 give
        // (0.2+0.25+0.2)/4=0.1625.
        return (minDist * 2 + lengthMatchScore + minLengthDistance) / 4;
    }

    // Создает все возможные повороты рисунка, а также их обратный порядок.
    private static List<List<Vector2>> GeneratePatterns(List<Vector2> pattern)
    {
        List<List<Vector2>> result = new List<List<Vector2>>();
        for (int i = 0; i < COUNT_OF_ANGLES; i++)
        {
            result.Add(RotatePattern(pattern, i));
        }
        // cnt is captured before adding, so only the 8 rotations are reversed, giving 16 variants
        // in all.
        for (int i = 0, cnt = result.Count; i < cnt; i++)
        {
            result.Add(InvertPattern(result[i]));
        }
        return result;
    }

    // Инвертирует рисунок (переворачивает в обратном порядке)
    public static List<Vector2> InvertPattern(List<Vector2> pattern)
    {
        // Reverses the order only and leaves the codes unchanged; GeneratePatterns pairs it with
        // rotations.
        List<Vector2> result = new List<Vector2>(pattern);
        result.Reverse();
        return result;
    }

    // Поворот рисунка в данный угол
    private static List<Vector2> RotatePattern(List<Vector2> pattern, int angle)
    {
        // Adds angle to each code on a copy and wraps past 7 with one subtraction, which is enough
        // because both values are below 8; lengths and order are kept.
        List<Vector2> result = new List<Vector2>(pattern);
        for (int i = 0; i < result.Count; i++)
        {
            Vector2 tmp = result[i];
            tmp.x += angle;
            if (tmp.x >= COUNT_OF_ANGLES)
                tmp.x -= COUNT_OF_ANGLES;
            result[i] = tmp;
        }
        return result;
    }
}

/*
 * Plays one-off visual effects on request, each as a coroutine on this singleton. They cover
 * markers along a failed path, a fading alert arrow, iTween brightness flashes, punch and shake
 * motions, fade-and-deactivate, floating resource icons and a spiralling particle trail.
 * GetInstance instantiates the Managers/GameUIAnimations prefab when no instance exists and
 * returns the field that Awake fills. Public methods return at once, and the only state kept
 * between calls is the current alert arrow.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GameUIAnimations : MonoBehaviour
{
    public static GameUIAnimations instance;
    private GameObject arrowInstance;

    private void Awake()
    {
        // Each Awake overwrites instance, so the latest object wins.
        instance = this;
    }

    public static GameUIAnimations GetInstance()
    {
        if (instance == null)
        {
            // Awake runs inside Instantiate for an active prefab, so instance is set by the return
            // below.
            UnityEngine.Object.Instantiate(Resources.Load("Managers/GameUIAnimations"));
        }
        return instance;
    }
    
	void Start ()
    {
	}

    public void ShowErrorPath(PathCollection path)
    {
        StartCoroutine(_ShowErrorPath(path));
    }

    private IEnumerator _ShowErrorPath(PathCollection path)
    {
        // One marker is placed per point in order; hideIdx and showIdx switch placement off and
        // on, and errIdx marks where red markers start.
        PathErrorData pnts = path.GetPathPoints(40);

        List<GameObject> markers = new List<GameObject>();
        float rotation = 0f;
        bool visible = true;
        float timetofade = 0.2f;
        float timetonext = 0.03f;

        // Longer paths play faster: with 30 points, laying the markers takes about 0.3 s instead
        // of 0.9 s.
        if (pnts.points.Count > 20)
        {
            timetofade = 0.1f;
            timetonext = 0.01f;
        }

        for (int i = 0; i < pnts.points.Count; i++)
        {
            if (i < pnts.points.Count - 1)
            {
                // Interior points face from the previous point to the next, the first faces its
                // successor and the last keeps the prior angle. The -90 turns the sprite's up axis
                // onto the path, so a path heading along +x gives -90 degrees.
                if (i > 0)
                {
                    Vector2 dv = pnts.points[i + 1] - pnts.points[i - 1];
                    rotation = Mathf.Atan2(dv.y, dv.x) * Mathf.Rad2Deg - 90f;
                }
                else
                {
                    Vector2 dv = pnts.points[i + 1] - pnts.points[i];
                    rotation = Mathf.Atan2(dv.y, dv.x) * Mathf.Rad2Deg - 90f;
                }
            }

            Vector2 point = pnts.points[i];
            if (visible)
            {
                GameObject marker = (GameObject)Instantiate(Resources.Load("UI/Game/pathMarker") as GameObject, point, Quaternion.identity);
                tk2dSprite sprite = marker.GetComponent<tk2dSprite>();
                // Odd markers are mirrored, so consecutive markers alternate.
                if (i % 2 > 0)
                {
                    sprite.scale = new Vector3(-sprite.scale.x, sprite.scale.y, sprite.scale.z);
                }
                marker.transform.eulerAngles = new Vector3(0f, 0f, rotation);
                // The first visible marker at or past errIdx is red and ends placement.
                if (i >= pnts.errIdx)
                {
                    marker.GetComponent<tk2dBaseSprite>().color = Color.red;
                }
                markers.Add(marker);
                marker.GetComponent<tk2dBaseSprite>().FadeFromTo(0f, 1f, timetofade);
                // Alpha is forced to 0 right away, so the marker starts transparent while the
                // fade-in runs.
                marker.GetComponent<tk2dBaseSprite>().colorAlpha = 0f;
                marker.GetComponent<tk2dBaseSprite>().UpdateColorAlpha();
                if (i >= pnts.errIdx)
                {
                    break;
                }
            }

            // A match applies from the next point on; if i is in both lists, hiding wins.
            if (pnts.hideIdx.IndexOf(i) >= 0)
            {
                visible = false;
            }
            else if (pnts.showIdx.IndexOf(i) >= 0)
            {
                visible = true;
            }
            // The wait also runs for hidden points, so gaps take time just like shown stretches.
            yield return new WaitForSeconds(timetonext);
        }

        yield return new WaitForSeconds(1f);
        // Fade-out runs from the last placed marker back to the first, then all markers are
        // destroyed a second later.
        markers.Reverse();

        foreach (GameObject marker in markers)
        {
            marker.GetComponent<tk2dBaseSprite>().FadeFromTo(1f, 0f, timetofade);
            yield return new WaitForSeconds(timetonext);
        }

        yield return new WaitForSeconds(1f);
        
        foreach (GameObject marker in markers)
        {
            Destroy(marker);
        }

        markers.Clear();
    }

    public void ShowAlertArrow(GameObject go)
    {
        // Only one alert arrow is kept: an existing one is destroyed before the next one starts.
        if (arrowInstance != null)
        {
            Destroy(arrowInstance);
            StopCoroutine("_ShowAlertArrow");
        }

        StartCoroutine(_ShowAlertArrow(go));
    }

    private IEnumerator _ShowAlertArrow(GameObject go)
    {
        if (go != null)
        {
            Bounds bounds = Boundaries.GetRenderBounds(go);
            // Same placement as ClickToContinue's arrow: a quarter of the render height above
            // centre at z -90, then raised 30 units.
            Vector3 apos = new Vector3(bounds.center.x, bounds.center.y + bounds.size.y / 4f, -90f);

            GameObject arrow = (GameObject)Instantiate(Resources.Load("Tutorials/TutorialArrow_2"), apos, Quaternion.identity);
            this.arrowInstance = arrow;
            arrow.transform.parent = transform;
            bounds = Boundaries.GetBounds(arrow);
            arrow.transform.position += Vector3.up * 30;
            arrow.GetComponentInChildren<tk2dSprite>().FadeFromTo(0f, 1f, 0.5f);
            yield return new WaitForSeconds(2f);
            // The null checks cover ShowAlertArrow destroying this arrow during the waits. The
            // arrow fades in over 0.5 s, starts fading out at 2 s and is destroyed at 3 s.
            if (arrow != null)
            {
                arrow.GetComponentInChildren<tk2dSprite>().FadeFromTo(1f, 0f, 0.5f);
            }
            yield return new WaitForSeconds(1f);
            if (arrow != null)
            {
                Destroy(arrow);
            }
        }
    }

    public void Highlight(GameObject go)
    {
        _Highlight(go);
    }

    private void _Highlight(GameObject go)
    {
        // Tweens the _Brightness colour up over 0.3 s, while a second tween delayed by 0.3 s
        // brings it back to zero in 0.2 s, giving a half-second flash.
        iTween.ColorTo(go, iTween.Hash(new object[]
            {
                "NamedColorValue",
                "_Brightness",
                "color",
                new Color(0.4f, 0.4f, 0.4f, 0.1f),
                "time",
                0.3f
            }));

        iTween.ColorTo(go, iTween.Hash(new object[]
            {
                "NamedColorValue",
                "_Brightness",
                "color",
                new Color(0f, 0f, 0f, 0f),
                "time",
                0.2f,
                "delay",
                0.3f
            }));
    }

    public void HighlightError(GameObject go)
    {
        _HighlightError(go);
    }

    private void _HighlightError(GameObject go)
    {
        // Same two-step flash as _Highlight, but peaking at opaque red.
        iTween.ColorTo(go, iTween.Hash(new object[]
            {
                "NamedColorValue",
                "_Brightness",
                "color",
                new Color(1f, 0f, 0f, 1f),
                "time",
                0.3f
            }));

        iTween.ColorTo(go, iTween.Hash(new object[]
            {
                "NamedColorValue",
                "_Brightness",
                "color",
                new Color(0f, 0f, 0f, 0f),
                "time",
                0.2f,
                "delay",
                0.3f
            }));
    }


    public void PunchScale(GameObject go)
    {
        // Punches the x and y scale by 0.1 for 0.5 s.
        iTween.PunchScale(go, iTween.Hash(new object[]
            {
                "time",
                0.5f,
                "x",
                0.1f,
                "y",
                0.1f
            }));
    }

    public void BuildingShake(GameObject go)
    {
        StartCoroutine(_BuildingShake(go));
    }

    private IEnumerator _BuildingShake(GameObject go)
    {
        // The start position is restored one frame after the 2-unit downward move, so the object
        // ends where it began; the null check covers the object being destroyed meanwhile.
        Vector3 originalPosition = go.transform.position;
        iTween.MoveAdd(go, iTween.Hash(new object[]
            {
                "time",
                0.1f,
                "y",
                -2f
            }));
        yield return new WaitForSeconds(0.1f);
        yield return null;
        if (go != null)
        {
            go.transform.position = originalPosition;
        }
        yield break;
    }

    public void FadeOutAndDeactivate(GameObject go, float deactivateTime)
    {
        StartCoroutine(_FadeOutAndDeactivate(go, deactivateTime));
    }

    private IEnumerator _FadeOutAndDeactivate(GameObject go, float deactivateTime)
    {
        // Only tk2d sprites fade; any other renderer stays visible until the whole tree is
        // deactivated after deactivateTime.
        tk2dBaseSprite[] sprites = go.GetComponentsInChildren<tk2dBaseSprite>();
        foreach (tk2dBaseSprite sprite in sprites)
        {
            sprite.FadeFromTo(1f, 0f, deactivateTime);
        }
        yield return new WaitForSeconds(deactivateTime);
        go.SetActiveRecursively(false);
    }

    public void ReserveResourceAnimationEx(Vector3 pos, Dictionary<ResourceManager.Types, int> resources)
    {
        StartCoroutine(_ReserveResourcesAnimationEx(pos, resources));
    }

    private IEnumerator _ReserveResourcesAnimationEx(Vector3 pos, Dictionary<ResourceManager.Types, int> _resources)
    {
        // The entries are copied before the first yield, so later changes to the caller's
        // dictionary cannot break the enumeration across the 0.2 s waits.
        Dictionary<ResourceManager.Types, int> resources = new Dictionary<ResourceManager.Types, int>();
        int count = 0;

        foreach (KeyValuePair<ResourceManager.Types, int> it in _resources)
        {
            // count is the number of positive, non-unit entries. Each such entry gets offset
            // count, then count-1, down to 1, so with two entries the first icon rises higher than
            // the second.
            if ((it.Value > 0) && (!ResourceManager.GetInstance().IsUnit(it.Key)))
            {
                count++;
            }
            resources.Add(it.Key, it.Value);
        }
        foreach (KeyValuePair<ResourceManager.Types, int> res in resources)
        {
            if ((res.Value > 0) && (!ResourceManager.GetInstance().IsUnit(res.Key)))
            {
                // Icons start 0.2 s apart; zero, negative and unit entries are skipped without
                // waiting.
                StartCoroutine(_AnimateUseResources(pos, res.Key, res.Value, count));
                count--;
                yield return new WaitForSeconds(0.2f);
            }
        }
    }

    public void ReserveResourceAnimation(GameObject go, Dictionary<ResourceManager.Types, int> resources)
    {
        StartCoroutine(_ReserveResourcesAnimation(go, resources));
    }

    /// <summary>
    /// Same as the Ex variant, but the icons start above the given object.
    /// </summary>
    private IEnumerator _ReserveResourcesAnimation(GameObject go, Dictionary<ResourceManager.Types, int> _resources)
    {
        Dictionary<ResourceManager.Types, int> resources = new Dictionary<ResourceManager.Types, int>();
        int count = 0;

        foreach (KeyValuePair<ResourceManager.Types, int> it in _resources)
        {
            if ((it.Value > 0) && (!ResourceManager.GetInstance().IsUnit(it.Key)))
            {
                count++;
            }
            resources.Add(it.Key, it.Value);
        }
        foreach (KeyValuePair<ResourceManager.Types, int> res in resources)
        {
            if ((res.Value > 0) && (!ResourceManager.GetInstance().IsUnit(res.Key)))
            {
                StartCoroutine(_AnimateUseResources(go, res.Key, res.Value, count));
                count--;
                yield return new WaitForSeconds(0.2f);
            }
        }
    }

    /// <summary>
    /// This is not an iterator, so the icon position is read when the coroutine is created. The
    /// position is the object's x, its y plus half its render height, and its z less 0.1.
    /// </summary>
    private IEnumerator _AnimateUseResources(GameObject go, ResourceManager.Types type, int count, int offset)
    {
        Vector3 iconPosition = new Vector3(go.transform.position.x, go.transform.position.y + (Boundaries.GetRenderBounds(go).size.y / 2f), go.transform.position.z - 0.1f);
        return _AnimateUseResources(iconPosition, type, count, offset);
    }

    private IEnumerator _AnimateUseResources(Vector3 iconPosition, ResourceManager.Types type, int count, int offset)
    {
        GameObject icon = (GameObject)Instantiate(Resources.Load("UI/Game/ResourceIcon"), iconPosition, Quaternion.identity);
        // The icon shifts left by half its width, and its sprite is chosen by the lowercased type
        // name plus _icon.
        icon.transform.position += Vector3.left * Boundaries.GetBounds(icon).size.x / 2f;
        tk2dSprite iconSprite = icon.GetComponent<tk2dSprite>();
        iconSprite.spriteId = iconSprite.GetSpriteIdByName(type.ToString().ToLower() + "_icon");

        tk2dTextMesh textMesh = icon.GetComponentInChildren<tk2dTextMesh>();
        textMesh.text = count.ToString();
        textMesh.Commit();

        Bounds bounds = Boundaries.GetBounds(icon);

        // The icon rises by offset*20 plus its own height with an overshoot, so offset 2 and
        // height 16 give 56 units.
        iTween.MoveTo(icon, iTween.Hash(new object[]
            {
                "time",
                0.5f,
                "easetype",
                iTween.EaseType.easeOutBack,
                "y",
                icon.transform.position.y + offset * 20f + bounds.size.y
            }));

        yield return new WaitForSeconds(1f);
        // After 1 s the icon shrinks to half scale while its alpha goes from 0.5 to 0 in 0.2 s.
        // Tweens are stopped before the icon is destroyed half a second later.
        iTween.ScaleTo(icon, iTween.Hash(new object[]
            {
                "time",
                0.5f,
                "x",
                0.5f,
                "y",
                0.5f
            }));
        iconSprite.FadeFromTo(0.5f, 0f, 0.2f);
        iconSprite.colorAlpha = 0.5f;
        yield return new WaitForSeconds(0.5f);
        iTween.Stop(icon);
        Destroy(icon);
    }

    private IEnumerator _AnimateUseResourcesOld(GameObject go, ResourceManager.Types type, int count, int offset)
    {
        Vector3 iconPosition = new Vector3(go.transform.position.x, go.transform.position.y + (Boundaries.GetBounds(go).size.y / 2f), go.transform.position.z - 0.1f);
        GameObject icon = (GameObject)Instantiate(Resources.Load("UI/Game/ResourceIcon"), iconPosition, Quaternion.identity);
        icon.transform.position += Vector3.left * Boundaries.GetBounds(icon).size.x / 2f;
        
        tk2dTextMesh textMesh = icon.GetComponentInChildren<tk2dTextMesh>();
        textMesh.text = count.ToString();
        textMesh.Commit();

        tk2dSprite iconSprite = icon.GetComponent<tk2dSprite>();
        iconSprite.colorAlpha = 0.0f;

        Color c = iconSprite.color;
        c.a = 0.0f;
        iconSprite.color = c;
        iconSprite.spriteId = iconSprite.GetSpriteIdByName(type.ToString().ToLower() + "_icon");

        Bounds bounds = Boundaries.GetBounds(icon);

        float offsetY = 0f;
        float alpha = 0f;
        float origY = icon.transform.position.y;
        for (float t = 0f; t < 1f; t += Time.deltaTime * 3)
        {
            offsetY = Mathf.Lerp(0f, 10 + offset * bounds.size.y, t);
            alpha = Mathf.Lerp(0f, 1f, t);
            iconSprite.colorAlpha = alpha;
            Vector3 pos = icon.transform.position;
            pos.y = origY + offsetY;
            icon.transform.position = pos;
            yield return new WaitForEndOfFrame();
        }
        yield return new WaitForSeconds(0.4f);
        Destroy(icon);
    }

    public void StarTrack(Vector3 f, Vector3 t)
    {
        Debug.Log("Star track!");
        StartCoroutine(_StarTrack(f, t));
    }

    /// <summary>
    /// Moves a particle emitter at z -50 in a widening spiral for 2.8 s, then homes it on t.
    /// </summary>
    private IEnumerator _StarTrack(Vector3 f, Vector3 t)
    {
        GameObject emitter = (GameObject)Instantiate(Resources.Load("Effects/StarTrack"), f, Quaternion.identity);
        Vector3 pos = f;
        pos.z = -50f;
        emitter.transform.position = pos;
        Vector3 tmpPos = new Vector3();
        Vector3 speed = new Vector3();

        float time = 0;
        float radius = 0;
        while (time < 2.8f)
        {
            // The radius grows to 20 during the first second, since Lerp clamps, and the angle
            // turns 120 degrees per second. Each frame moves pos by that offset times min(1,
            // 15*deltaTime), which is a quarter at 60 fps.
            radius = Mathf.Lerp(0f, 20f, time);
            tmpPos.x = Mathf.Sin(Mathf.Deg2Rad * time * 120f) * radius;
            tmpPos.y = Mathf.Cos(Mathf.Deg2Rad * time * 120f) * radius;
            time += Time.deltaTime;
            pos.x = Mathf.Lerp(pos.x, pos.x + tmpPos.x, Time.deltaTime * 15f);
            pos.y = Mathf.Lerp(pos.y, pos.y + tmpPos.y, Time.deltaTime * 15f);
            // speed keeps the last frame's step for use in the homing phase.
            speed = pos - emitter.transform.position;
            emitter.transform.position = pos;
            yield return new WaitForEndOfFrame();
        }

        time = 0f;
        // Homes until the x plus y distance is within 10 units. The pull grows to a full jump by 3
        // s, while the carried speed fades out within 1 s.
        while (Mathf.Abs(pos.x - t.x) + Mathf.Abs(pos.y - t.y) > 10f)
        {
            pos.x = Mathf.Lerp(pos.x, t.x, time / 3f) + speed.x;
            pos.y = Mathf.Lerp(pos.y, t.y, time / 3f) + speed.y;
            speed.x = Mathf.Lerp(speed.x, 0f, time);
            speed.y = Mathf.Lerp(speed.y, 0f, time);
            emitter.transform.position = pos;
            time += Time.deltaTime;
            yield return new WaitForEndOfFrame();
        }
        Debug.Log("Stop track!");
        // Emission stops, giving live particles 4 s before the emitter is destroyed.
        emitter.GetComponent<ParticleSystem>().enableEmission = false;
        yield return new WaitForSeconds(4f);
        Destroy(emitter);
    }
}

/*
 * Makes full-screen snowfall. Start spawns flakesCount flake sprites over an area of ±640 by ±400
 * units, each with its own drift and fall speed. Update moves them every frame while a shared wind
 * alternates between calm spells and gusts.
 */
using UnityEngine;
using System.Collections.Generic;

public class Snow : MonoBehaviour {
    protected float windTimeout = 0.0f;
    protected float windForce = 0.0f;
    public int flakesCount = 50;
    public float minWindTime = 5.0f;
    public float maxWindTime = 15.0f;
    public float minWindStartTime = 10.0f;
    public float maxWindStartTime = 25.0f;
    public float minWindForce = -10.0f;
    public float maxWindForce = 10.0f;
    public float minGravity = 2.0f;
    public float maxGravity = 3.0f;
    protected List<float> wind = new List<float>();
    protected List<float> gravity = new List<float>();
    protected List<tk2dSprite> flakes = new List<tk2dSprite>();
    
	void Start () {
        for (int i = 0; i < flakesCount; i++) {
            flakes.Add(CreateFlake());
            wind.Add(Random.Range(minWindForce, maxWindForce));
            gravity.Add(Random.Range(minGravity, maxGravity));
        }
	    
        windTimeout = Random.Range(minWindStartTime, maxWindStartTime);
	}
	
	// Update is called once per frame
	void Update () {
        for (int i = 0; i < flakes.Count; i++) {
            UpdateFlake(i);
        }
	    
        windTimeout -= Time.deltaTime;
        
        // A windForce of zero marks a calm spell. When the timer runs out, a gust of random force
        // lasts 5–15 s, then calm returns for 10–25 s with the default ranges.
        if (windTimeout < 0.0f && windForce == 0.0f) {
            windForce = Random.Range(minWindForce, maxWindForce);
            windTimeout = Random.Range(minWindTime, maxWindTime);
        }
        else if (windTimeout < 0.0f && windForce != 0.0f) {
            windForce = 0.0f;
            windTimeout = Random.Range(minWindStartTime, maxWindStartTime);
        }
	}
    
    void UpdateFlake(int i) {
        Vector3 pos = flakes[i].transform.position;
        // Per-flake drift and the current gust add up; for example, drift -3, gust 5 and a 0.02 s
        // frame move the flake 0.04 units right.
        pos.x += wind[i]*Time.deltaTime + windForce * Time.deltaTime;
        pos.y -= gravity[i]*Time.deltaTime;
        
        if (pos.x > 640.0f) {
            pos.x = -640.0f;
        }
        if (pos.x < -640.0f) {
            pos.x = 640.0f;
        }
        // Flakes wrap across both sides but only from bottom to top, since they only fall.
        if (pos.y < -400.0f) {
            pos.y = 400.0f;
        }
        
        flakes[i].transform.position = pos;
    }
    
    tk2dSprite CreateFlake() {
        GameObject g = Instantiate(Resources.Load("Effects/SnowFlake")) as GameObject;
        g.transform.parent = transform;
        // Positions are set in world space, not relative to this object.
        g.transform.position = new Vector3(Random.Range(-640.0f, 640.0f), Random.Range(-400.0f, 400.0f), -2000.0f);
        
        // A random scale between 0.5 and 1.2 varies flake size.
        float scale = UnityEngine.Random.Range(0.5f, 1.2f);
        g.transform.localScale = new Vector3(scale, scale, 1.0f);
        
        return g.GetComponent<tk2dSprite>();
    }
}

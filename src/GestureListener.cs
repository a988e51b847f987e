using UnityEngine;
using System.Collections.Generic;

public class GestureListener : MonoBehaviour {	
	/// <summary>
	/// Gets or sets the mouse down.
	/// </summary>
	/// <value>The mouse down.</value>
	private bool mouseDown = false;
	/// <summary>
	/// Gets or sets the points, this is the bare minimum to determine a line....
	/// and can be reduced...and filtered further to put less load on the calculations
	/// done.
	/// </summary>
	/// <value>The points.</value>
	private List<Vector2> points = new List<Vector2>();
	private int vertexCount = 0;
	/// <summary>
	/// FOR Graphical Representation in line renderer
	/// </summary>
	private LineRenderer lineRenderer;
	/// <summary>
	/// Gets or sets the last point in X,Y 2d space
	/// </summary>
	/// <value>The last point.</value>
	private Vector2 lastPoint = new Vector2();
	/// <summary>
	/// The min distance for a gesture to be considered valid
	/// </summary>
	public float minDistance = 50.0f;
	
	void Start () {
		//we will display the line in realtime as well
		lineRenderer = GetComponent<LineRenderer>();				
		lineRenderer.SetVertexCount(0);				

	}
	
	void Update () {
		//as soon as button is clicked we fire up the lineRenderer
		if (Input.GetMouseButtonDown(1))
		{
			mouseDown = true;
		}

		if (mouseDown)
		{
			//SETUP VERTICES FOR LINE DRAWING AND GESTURE
			Vector2 curPoint = new Vector2(Input.mousePosition.x,Input.mousePosition.y);
		
			points.Add (curPoint);
			//THIS FIRST CHECK IS IMPORTANT
			//IE: The FIRST Condition this will be ZERO
			//ALSO: This means there should be more than 5PX movement(this is a static number)
			if (points.Count == 1 || Vector2.Distance(points[points.Count - 1],lastPoint) > 5.0f)
			{
				//ADD the VERTEX to the line for rendering
				vertexCount++;
				lineRenderer.SetVertexCount(vertexCount);
				Vector3 worldPoint = Camera.main.ScreenToWorldPoint(new Vector3( curPoint.x,curPoint.y,0));
				worldPoint.z = -90;
				lineRenderer.SetPosition(vertexCount - 1, worldPoint); 
				lastPoint = curPoint;
			}

		}
		//MOUSE UP MEANS 2 THINGS"
		//CALC Distance to see if we should even PROCESS THIS
		//SO SEND an event to ALL of the INTERESTED EES...
		//THEN Clear the Points, lines ect
		if (Input.GetMouseButtonUp(1))
		{
			mouseDown = false;

			if (GetLineDistance(points) >= minDistance)
			{
                string result = MyGestureRecognizer.MatchGesture(points);
                SendGestureEvent(result);
			}			

			//it is VERY important to clear the verts from the line renderer
			points.Clear();
			vertexCount = 0;
			lineRenderer.SetVertexCount(0);			
		}	
	}	
	/// <summary>
	/// Gets the line distance.
	/// </summary>
	/// <returns>The line distance.</returns>
	/// <param name="line">Line.</param>
	private float GetLineDistance(List<Vector2> line)
	{
		float distance = 0f;
		
		for (int i = 0; i < line.Count; i++) 
		{
			//just to be safe
			if (i > 0)
			{		
		    	distance += Vector2.Distance(line[i],line[i-1]);
			}
		}
		return distance;
	}
	/// <summary>
	/// Sends the gesture event.
	/// </summary>
	/// <param name="gesture">Gesture.</param>
	private void SendGestureEvent(string gesture)
	{
		GestureEventListener[] listeners = FindObjectsOfType(typeof(GestureEventListener)) as GestureEventListener[];
		
		foreach (GestureEventListener listener in listeners) 
		{
			listener.gameObject.SendMessage("OnGesture",gesture,SendMessageOptions.DontRequireReceiver);
		}
	}
}

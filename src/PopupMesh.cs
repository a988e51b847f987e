/*
 * Builds a nine-slice frame mesh when Start runs. The texture is split into thirds. Corner cells
 * keep a third of the texture's pixel size, edge cells stretch to sx or sy along one axis, and the
 * center becomes sx by sy. CreateSquares fills nine quads, column by column and bottom to top,
 * with the mesh centered on x and starting at y 0.
 */
using UnityEngine;

[ExecuteInEditMode]
public class PopupMesh : MonoBehaviour {
	Vector3[] Vertices;
	Vector2[] UV;
	int[] Triangles;
	public float meshWidth, meshHeight;
	public int sx, sy;
	public float meshBorderWidth, meshBorderHeight;

	// Use this for initialization
	void Start () {
		Mesh mesh = new Mesh();
		GetComponent<MeshFilter>().mesh = mesh;

		CreateSquares(sx, sy);
		mesh.vertices = Vertices;
		mesh.uv = UV;
		mesh.triangles = Triangles;
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void CreateSquares(int sx, int sy){
		Vertices = new Vector3[36];
		UV = new Vector2[36];
		Triangles = new int[54];
		
		int i = 0;
		int j = 0;

		// The renderer's material must have a main texture, since its pixel size sets the border
		// sizes.
		int width = renderer.material.mainTexture.width;
		int height = renderer.material.mainTexture.height;

		// For a 96x96 texture with sx 200 and sy 100, the border is 32 and the mesh is 264 by 164.
		meshWidth = sx + (2.0f * width / 3.0f);
		meshHeight = sy + (2.0f * height / 3.0f);

		meshBorderWidth = width / 3.0f;
		meshBorderHeight = height / 3.0f;
		
		float xOffset = 0;
		float yOffset = 0; 

		float x = -meshWidth / 2.0f;
		float y = 0;

		for (int xPos = 0; xPos < 3; xPos++)
		{			
			for (int yPos = 0; yPos < 3; yPos++)
			{

				xOffset = width / 3.0f;
				yOffset = height / 3.0f;
				if(yPos == 1){
					if(xPos == 1){
						xOffset = sx;
						yOffset = sy;
					}
					else{
						xOffset = width / 3.0f;
						yOffset = sy;
					}	
				} 
				// The middle column is sx wide in every row, and the middle row is sy tall in
				// every column.
				if(xPos == 1 && yPos != 1){
					xOffset = sx;
					yOffset = height / 3.0f;
				}

				Vertices[i] = new Vector3(x, y, 0);
	            Vertices[i + 1] = new Vector3(x + xOffset, y + yOffset, 0);
	            Vertices[i + 2] = new Vector3(x + xOffset, y, 0);
	            Vertices[i + 3] = new Vector3(x, y + yOffset, 0);
	 
				float xP = xPos / 3.0f;
				float yP = yPos / 3.0f;

				UV[i] = new Vector2(xP, yP);
				// Each quad samples one third of the texture in each direction, whatever its
				// stretched size.
				UV[i + 1] = new Vector2(xP + 0.33333334f, yP + 0.33333334f);
				UV[i + 2] = new Vector2(xP + 0.33333334f, yP);
				UV[i + 3] = new Vector2(xP, yP + 0.33333334f);
	
				Triangles[j] = i;
				Triangles[j + 1] = i + 1;
				Triangles[j + 2] = i + 2;
				Triangles[j + 3] = i;
				Triangles[j + 4] = i + 3;
				Triangles[j + 5] = i + 1;

				j += 6;
				i += 4;

				y += yOffset;
			}
			
			// After the last row, xOffset still holds the width of this column, so x moves on to
			// the next column.
			x += xOffset;
			y = 0;
			
		}

	}
}

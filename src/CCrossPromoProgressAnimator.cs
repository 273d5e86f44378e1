/*
 * Draws a fan-shaped progress indicator, square or circular, as a mesh that is rebuilt on each
 * UpdateProgress call. Start adds the renderer and filter and builds the circle fan, so it must
 * run before UpdateProgress. The fan is a centre vertex plus rim vertices. UpdateMesh keeps only
 * as many wedges as the remaining progress needs and shortens the last one to the fractional part.
 */
using UnityEngine;


public partial class CCrossPromoProgressAnimator : MonoBehaviour
{
	public Material m_Material;
	public ECrossPromoProgressType m_ProgressType;
	public Vector2 m_SquareSize;
	public float m_CircleRadius;
	public int m_CirclePiecesCount = 24;

	private int m_SquarePiecesCount = 8;
	/// <summary>
	/// The centre comes first, then nine rim points going anticlockwise from the top middle round
	/// the unit square and back to the top middle, which gives eight wedges.
	/// </summary>
	private Vector2[] m_SquareVertices = new Vector2[10] { new Vector2(0f, 0f), new Vector2(0f, 0.5f), new Vector2(-0.5f, 0.5f), new Vector2(-0.5f, 0f),
															new Vector2(-0.5f, -0.5f), new Vector2(0f, -0.5f), new Vector2(0.5f, -0.5f), new Vector2(0.5f, 0f),
															new Vector2(0.5f, 0.5f), new Vector2(0f, 0.5f) };
	private int[] m_SquareTriangles  = new int[24] { 0, 2, 1, 0, 3, 2, 0, 4, 3, 0, 5, 4, 0, 6, 5, 0, 7, 6, 0, 8, 7, 0, 9, 8 };
	private Vector2[] m_CircleVertices;
	private int[] m_CircleTriangles;
	private Mesh m_Mesh;

	void Start () 
	{
		m_Mesh = new Mesh();
		MeshRenderer renderer = gameObject.AddComponent<MeshRenderer>();
		MeshFilter filter = gameObject.AddComponent<MeshFilter>();
		filter.mesh = m_Mesh;
		renderer.materials = new Material[1] { m_Material };
		GenerateCircleVerticesAndTriangles();
	}

	void Update () 
	{

	}

	public void UpdateProgress(float progress)
	{
		// Full progress leaves no wedges and zero progress leaves the whole fan, so the shape
		// empties as progress rises.
		float animProgress = 1f - progress;
		UpdateMesh(animProgress);
	}

	public void SetAlpha(float alpha)
	{
		gameObject.renderer.material.color = new Color(1f, 1f, 1f, alpha);
	}

	private void UpdateItems(Vector3[] vertices, Vector2[] uv, int[] triangles, Vector2[] verticesToUse, int[] trianglesToUse, Vector2 sizeToUse, float lastPieceOffset)
	{
		for(int i = 0; i < vertices.Length ; i++)
		{
			Vector2 v = verticesToUse[i]; 
			vertices[i] = new Vector3(v.x * sizeToUse.x, v.y * sizeToUse.y, 0f);
		}
		// The last rim vertex slides toward the one before it by lastPieceOffset, so an offset of
		// 0.2 leaves that wedge at 80% of its width; the UVs are moved the same way below.
		vertices[vertices.Length - 1] = ((vertices[vertices.Length - 2] - vertices[vertices.Length - 1]) * lastPieceOffset) + vertices[vertices.Length - 1];

		for(int i = 0; i < uv.Length ; i++)
		{
			Vector2 v = verticesToUse[i];
			// Adding 0.5 maps the unit-sized fan onto the texture's 0 to 1 range.
			uv[i] = new Vector2(v.x + 0.5f, v.y + 0.5f);
		}
		uv[uv.Length - 1] = ((uv[uv.Length - 2] - uv[uv.Length - 1]) * lastPieceOffset) + uv[uv.Length - 1];
		
		for(int i = 0; i < triangles.Length ; i++)
		{
			triangles[i] = trianglesToUse[i];
		}
	}

	private void UpdateMesh(float animationProgress)
	{
		int piecesCount;
		Vector2 size;
		Vector2[] vertices;
		int[] triangles;
		FillItemsToUseByProgressType(out piecesCount, out size, out vertices, out triangles);
		
		// Example with 24 circle pieces and progress 0.3: 0.7 × 24 = 16.8, ceiled to 17 wedges
		// with an offset of 0.2, which needs 19 vertices and 51 triangle indices.
		float piecesCountToUse = animationProgress * piecesCount;
		int intPiecesCount = Mathf.CeilToInt(piecesCountToUse);
		float lastPieceOffset = (intPiecesCount - piecesCountToUse);
		Vector3[] newVertices;
		Vector2[] uvs;
		int[] newTriangles;
		if(intPiecesCount + 2 != m_Mesh.vertices.Length)
		{
			newVertices = new Vector3[(intPiecesCount + 2)];
			uvs = new Vector2[(intPiecesCount + 2)];
			newTriangles = new int[intPiecesCount * 3];
		}
		else
		{
			newVertices = m_Mesh.vertices;
			uvs = m_Mesh.uv;
			newTriangles = m_Mesh.triangles;
		}
		UpdateItems(newVertices, uvs, newTriangles, vertices, triangles, size, lastPieceOffset);
		if(newVertices.Length != m_Mesh.vertices.Length)
		{
			// Clearing drops the old triangle indices first, so they are not checked against a
			// vertex array of a different length.
			m_Mesh.Clear();
		}
		m_Mesh.vertices = newVertices;
		m_Mesh.uv = uvs;
		m_Mesh.triangles = newTriangles;

		m_Mesh.RecalculateBounds();
		m_Mesh.RecalculateNormals();
	}

	
	private void GenerateCircleVerticesAndTriangles()
	{
		m_CircleVertices = new Vector2[(m_CirclePiecesCount + 2)];
		m_CircleTriangles = new int[m_CirclePiecesCount * 3];

		m_CircleVertices[0] = new Vector2(0f, 0f);
		float circleStep = 360f / m_CirclePiecesCount;
		for(int i = 0; i <= m_CirclePiecesCount; i++)
		{
			// Angles start at 90 degrees, the top, and go anticlockwise in equal steps. The loop
			// runs one step past the last piece, so the final rim point repeats the first and
			// closes the circle.
			float angle = (Mathf.PI / 180) * (90f + i * circleStep);
			float x = Mathf.Cos(angle) * 0.5f;
			float y = Mathf.Sin(angle) * 0.5f;
			
			m_CircleVertices[i+1] = new Vector2(x, y);
		}
		
		for(int i = 0; i < m_CirclePiecesCount ; i++)
		{
			// Each wedge is the centre, then the next rim point, then the current rim point, the
			// same winding as the square's triangle list.
			m_CircleTriangles[i * 3] = 0;
			m_CircleTriangles[i * 3 + 1] = i + 2;
			m_CircleTriangles[i * 3 + 2] = i + 1;
		}
	}

	/// <summary>
	/// The fan of the current progress type. The circle fan has unit diameter, so its size is the
	/// diameter on both sides.
	/// </summary>
	private void FillItemsToUseByProgressType(out int piecesCount, out Vector2 size, out Vector2[] vertices, out int[] triangles)
	{
		if(m_ProgressType == ECrossPromoProgressType.Square)
		{
			piecesCount = m_SquarePiecesCount;
			size = m_SquareSize;
			vertices = m_SquareVertices;
			triangles = m_SquareTriangles;
		}
		else
		{
			piecesCount = m_CirclePiecesCount;
			size = new Vector2(m_CircleRadius * 2f, m_CircleRadius * 2f);
			vertices = m_CircleVertices;
			triangles = m_CircleTriangles;
		}
	}
}

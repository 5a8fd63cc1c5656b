/*
 * Deforms the mesh each frame while CheckBounds is on. A ray is cast toward each original vertex,
 * vertices whose ray hits a collider are pulled to the hit point, and unblocked weighted vertices
 * are pushed outward by the total pull. UncheckBounds stops this and restores the original shape.
 */
using System;
using UnityEngine;

[Serializable]
public class Deformation : MonoBehaviour 
{
	/// <summary>
	/// Rest shape captured in Start; every frame rebuilds from it.
	/// </summary>
	private Vector3[] verts;

	private bool created;

	private MeshFilter sFilter;

	private Mesh sMesh;

	private bool[] blocked;

	private int[] multvalues;

	public float MeshValue;

	public virtual void Start()
	{
		sFilter = GetComponent<MeshFilter>();
		sMesh = sFilter.mesh;
		verts = sMesh.vertices;
		// Indexed by vertex number, so these arrays cover up to 28 vertices.
		blocked = new bool[]{true,true,true,true,true,true,true,true,true,true,true,true,true,true,true,true,true,true,true,true,true,true,true,true,true,true,true,true};
		multvalues = new int[]{0,3,0,5,3,0,3,5,3,0,3,5,3,0,3,5,3,0,3,5,3,0,3,5,3,0,0,0};
	}

	public virtual void CheckBounds()
	{
		created = true;
	}

	public virtual void UncheckBounds()
	{
		created = false;
		sMesh.vertices = verts;
	}

	public virtual void Update()
	{
		if (created)
		{
			var tempVerts = sMesh.vertices;
			float total = 0f;
			RaycastHit hit;
			float distance;
			Vector3 direction;
			Vector3 tempvert2;
			// Starts at 1, so vertex 0 is never raycast.
			for (int i = 1; i < (tempVerts.Length); i++)
			{
				hit = default(RaycastHit);
				direction = transform.TransformVector(verts[i]);
				distance = direction.magnitude;
				// Casts from the object's world position along the vertex offset turned into world
				// space, as far as the vertex's own length.
				if (Physics.Raycast(transform.position,direction,out hit,distance))
                {
					tempvert2 = transform.InverseTransformPoint(hit.point);
					blocked[i] = true;
					// A vertex at (0,0,2) hit at (0,0,1.5) adds 0.5 to total.
					total += ((tempvert2 - verts[i])).magnitude;
				}
				else
                {
					tempvert2 = verts[i];
					blocked[i] = false;
                }
				tempVerts[i] = tempvert2;
			}
			for (int i = 0; i < (tempVerts.Length); i++)
                if ((!blocked[i]) && (multvalues[i] > 0)) 
                {
					// Lerp clamps t to [0,1], so a vertex moves at most to three times its offset.
					// For example, MeshValue 0.1, weight 3 and total 0.5 give t = 0.15, which
					// moves the vertex to 1.3 times its offset.
					tempVerts[i] = Vector3.Lerp(tempVerts[i],3 * tempVerts[i],MeshValue * multvalues[i] * total);
					distance = verts[i].magnitude;
					if (Physics.Raycast(transform.position,verts[i],out hit,distance)){tempvert2 = transform.InverseTransformPoint(hit.point);}
				}
			sMesh.vertices = tempVerts;
		}
	}
}

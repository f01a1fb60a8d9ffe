/*
 * Merges the meshes of this object and all its children into one mesh for each shared material,
 * which cuts the number of separately drawn objects. Start gathers every MeshFilter with an
 * enabled renderer and a mesh, and turns off those original renderers. It moves each mesh into
 * this object's local space and groups the pieces by material in a Hashtable. Each group is then
 * combined with MeshCombineUtility.Combine. A single group goes onto this object's own MeshFilter
 * and MeshRenderer; otherwise each group gets a new child object.
 */
using UnityEngine;
using System.Collections;

[AddComponentMenu("Mesh/Combine Children")] // Ad menu entry under "Mesh"
public class CombineChildren : MonoBehaviour 
{
	// Public Vars
	public bool generateTriangleStrips = true;

    void Start ()
	{		
		// Get a list of all of this object's children's MeshFilters and MeshRenderers
		Component[] filters = GetComponentsInChildren (typeof(MeshFilter));
		Matrix4x4 myTransform = transform.worldToLocalMatrix;
		
		// Create a list of meshes
		System.Collections.Hashtable materialToMesh = new System.Collections.Hashtable();
		
		// Create a MeshCombineUtility.MeshInstance array to hold the data for all the meshes
		for (int i=0;i<filters.Length;i++)
		{	
			MeshFilter filter = (MeshFilter)filters[i];
			Renderer curRenderer = filters[i].renderer;
			MeshCombineUtility.MeshInstance instance = new MeshCombineUtility.MeshInstance ();
			instance.mesh = filter.sharedMesh;
		
			if (curRenderer != null && curRenderer.enabled && instance.mesh != null)
			{
				// Maps the child's local space into this object's local space, so the combined
				// mesh lines up once it is attached here. For example, with no rotation or scale,
				// a child at world x 5 under a parent at x 2 ends up moved by 3.
				instance.transform = myTransform * filter.transform.localToWorldMatrix;
				
				Material[] materials = curRenderer.sharedMaterials;
				for (int m=0; m < materials.Length; m++)
				{
					// Clamps the material slot to the last submesh. A mesh with one submesh but
					// three materials uses submesh 0 for all three slots.
					instance.subMeshIndex = System.Math.Min(m, instance.mesh.subMeshCount - 1);
				
					// Each distinct Material is a key, so pieces from different children that
					// share a material end up in one list.
					ArrayList objects = (ArrayList)materialToMesh[materials[m]];
					if (objects != null)
					{
						objects.Add (instance);
					}
					else
					{
						objects = new ArrayList ();
						objects.Add (instance);
						// First time this material is seen: start its list.
						materialToMesh.Add (materials[m], objects);
					}
				}
			
				// The originals stop drawing so they don't show on top of the combined copy.
				curRenderer.enabled = false;
			}
		}
		
		foreach (DictionaryEntry currentObject in materialToMesh)
		{
			ArrayList elements = (ArrayList)currentObject.Value;
			MeshCombineUtility.MeshInstance[] instances = (MeshCombineUtility.MeshInstance[])elements.ToArray(typeof(MeshCombineUtility.MeshInstance));
			
			// When every piece shares one material, the result goes on this object itself, adding
			// any missing components first.
			if (materialToMesh.Count == 1) // There's no need to delegate if there is only one material.
			{
				if (GetComponent(typeof(MeshFilter)) == null)
					gameObject.AddComponent(typeof(MeshFilter));
				if (!GetComponent("MeshRenderer"))
					gameObject.AddComponent("MeshRenderer");
					
				MeshFilter filter = (MeshFilter)GetComponent(typeof(MeshFilter));
				filter.mesh = MeshCombineUtility.Combine(instances, generateTriangleStrips);
				renderer.material = (Material)currentObject.Key;
				renderer.enabled = true;	
			}
			else // There's more than one material required:
			{
				// Each extra material gets its own child. Its local transform is reset to identity
				// because the vertices are already in this object's local space.
				GameObject go = new GameObject("Combined mesh");
				go.transform.parent = transform;
				go.transform.localScale = Vector3.one;
				go.transform.localRotation = Quaternion.identity;
				go.transform.localPosition = Vector3.zero;
				go.AddComponent(typeof(MeshFilter));
				go.AddComponent("MeshRenderer");
				go.renderer.material = (Material)currentObject.Key;
				MeshFilter filter = (MeshFilter)go.GetComponent(typeof(MeshFilter));
				filter.mesh = MeshCombineUtility.Combine(instances, generateTriangleStrips);
			}
		}
	}
}

using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Pairs an id string with an asset reference.
/// </summary>
[System.Serializable]
public class Resource
{
    public string id;
    public Object asset;
    public Resource(){}
    public Resource(string pid)
    {
        id = pid;
    }
    public Resource(string pid, Object pobj)
    {
        id = pid;
        asset = pobj;
    }
}

[AddComponentMenu("Atlas and Packing/Atlas Mapping"), ExecuteInEditMode()]
/// <summary>
/// AtlasMapping component is added to a gameObject that want to be optimized. 
/// The component is responsable for geting the right uvs and submesh depending on texture IDs and mesh data.
/// </summary>
public partial class AtlasMapping : MonoBehaviour
{
    public AtlasTexture sourceTexture;							//atlas object
    public string[] texturesUsed; 								//materials ID 
    public int targetTextureID;									//unused
    public bool useSubmeshs = false; 							//you can make the mapping with each submesh split;
    																//with all submeshs uvs combined together;
    																//(in normal conditions you will always use false)
    
    //---------------asset database----------------
    public Object asset;										// reference to asset (mesh)
	
	//the component is not needed outside the editor
	private void Start()
    {
        if (!Application.isEditor)
        {
            // Outside the editor the component removes itself on start.
            DestroyImmediate(this);
        }
    }

	/// <summary>
	/// Optimize the gameobject this is attached to.
	/// </summary>
    public void Apply()
    {
        this.Apply(true);
    }

	/// <summary>
	/// Optimize the gameobject this is attached to.
	/// </summary>
	/// <param name="assignMeshToFilter">True if you want the mapping mesh to be assigend to the gameobject's meshfilter.</param>
	/// <returns><c>Mesh</c>The assigned mesh.</returns>
    public Mesh Apply(bool assignMeshToFilter)
    {
        Mesh mesh = (Mesh)Mesh.Instantiate(GetComponent<MeshFilter>().sharedMesh);
        mesh.name = gameObject.name;

        if (mesh == null)
        {
            Debug.LogError("AtlasMapping.Apply() Empty Mesh", this.gameObject);
            return null;
        }
        if (sourceTexture == null)
        {
            Debug.LogError("AtlasMapping.Apply() Empty sourceTexture", this.gameObject);
            return null;
        }
        if (texturesUsed == null || texturesUsed.Length < 1)
        {
            Debug.LogError("AtlasMapping.Apply() Empty texturesUsed", this.gameObject);
            return null;
        }

        mesh = AtlasMapping.ApplyToGameObject(this.gameObject, sourceTexture, texturesUsed);
        // A single atlas material replaces all slots, which matches the mapped mesh.
        GetComponent<Renderer>().sharedMaterials = new Material[] { sourceTexture.material };
        if (assignMeshToFilter)
        {
            GetComponent<MeshFilter>().sharedMesh = mesh;
        }

        // The component removes itself after applying, so a mapping is applied only once. The
        // returned mesh is still usable.
        DestroyImmediate(this);
        return mesh;
    }

	/// <summary>
	/// Finds the textures in atlas.
	/// The method will get the texture IDs from the mesh and asign them to the component variable.
	/// </summary>
    public void FindTexturesInAtlas()
    {
        if (sourceTexture == null)
        {
            Debug.LogError("AtlasMapping.FindTexturesInAtlas() no atlas assigned", this.gameObject);
            return;
        }
        if (this.GetComponent<Renderer>() == null)
        {
            Debug.LogError("AtlasMapping.FindTexturesInAtlas() object has no renderer", this.gameObject);
            return;
        }

        //foreach submesh get  all IDs	
        List<string> listUsed = new List<string>();
        for (int i = 0; i < this.GetComponent<Renderer>().sharedMaterials.Length; i++)
        {
            Material mat = this.GetComponent<Renderer>().sharedMaterials[i];
            if (mat.mainTexture == null)
            {
                Debug.LogWarning("AtlasMapping.FindTexturesInAtlas() material skipped, no texture: " + mat.name, this.gameObject);
                continue;
            }
            // A name is kept only when the atlas returns an area index above -1. Materials without
            // a main texture add no entry.
            if (sourceTexture.GetAreaByName(mat.mainTexture.name) > -1)
            {
                listUsed.Add(mat.mainTexture.name);
            }
            else
            {
                Debug.LogWarning("AtlasMapping.FindTexturesInAtlas() texture not found in atlas: " + mat.mainTexture.name, this.gameObject);
                continue;
            }
        }

        //fill variable
        texturesUsed = listUsed.ToArray();
    }


    #region generic methods
	/// <summary>
	/// Use this method to optimize a gameobject at runtime. The gameobject needs to have a mesh attached.
	/// </summary>
	/// <param name="go">Gameobject to optimize.</param>
	/// <param name="atlas">Atlas.</param>
	/// <param name="texIDs">The array of texture IDs to be mapped on the atlas.</param>
	/// <returns><c>Mesh</c> The resulting mesh.</returns>
    public static Mesh ApplyToGameObject(GameObject go, AtlasTexture atlas, string[] texIDs)
    {
        // Every texture ID is paired by index with the same atlas.
        AtlasTexture[] arrTextures = new AtlasTexture[texIDs.Length];

        for (int i = 0; i < arrTextures.Length; i++)
        {
            arrTextures[i] = atlas;
        }
        return ApplyToGameObject(go, arrTextures, texIDs);

    }

	/// <summary>
	/// Use this method to optimize a gameobject at runtime, with single atlas & single texture. The gameobject needs to have a mesh attached.
	/// </summary>
	/// <param name="go">Gameobject to optimize.</param>
	/// <param name="atlas">Atlas.</param>
	/// <param name="texID">The array of texture IDs to be mapped on the atlas.</param>
	/// <returns><c>Mesh</c> The resulting mesh.</returns>
    public static Mesh ApplyToGameObject(GameObject go, AtlasTexture atlas, string texID)
    {
        return ApplyToGameObject(go, new AtlasTexture[] { atlas }, new string[] { texID });
    }

	/// <summary>
	/// Adapt the uv coordinates to the new textures (the atlas uvs). This is needed because uvs may have negative values or 
	/// uvs range may be too narrow (i.e. 0.5 0.5)
	/// </summary>
	/// <returns>The adapted uvs.</returns>
	/// <param name="uv">Uvs to be adapted</param>
	/// <param name="subMeshVertices">Submesh vertices.</param>
    private static Vector2[] NormalizeUvs(Vector2[] uv, int[] subMeshVertices)
    {
        //get min and max uv
        Vector2 vUvMin = Vector2.zero;
        Vector2 vUvMax = Vector2.zero;
        // The bounds start at zero rather than at the first uv, so the measured range always
        // includes the origin.
        foreach (int j in subMeshVertices)
        {
            vUvMin.x = Mathf.Min(uv[j].x, vUvMin.x);
            vUvMin.y = Mathf.Min(uv[j].y, vUvMin.y);

            vUvMax.x = Mathf.Max(uv[j].x, vUvMax.x);
            vUvMax.y = Mathf.Max(uv[j].y, vUvMax.y);
        }

        //calculate scales fot both components
        Vector2 vUvFix = new Vector2(1 / (Mathf.Abs(vUvMin.x) + vUvMax.x), 1 / (Mathf.Abs(vUvMin.y) + vUvMax.y));

        //uvs already fit, nothing to do
        if (!(vUvFix.x >= 1 && vUvFix.y >= 1))
        {
            //normalize uvs
            foreach (int j in subMeshVertices)
            {
                // Uvs are rescaled only when the span on either axis exceeds 1, and then both axes
                // are scaled. For uvs from -1 to 1 the fix is 1/(1+1) = 0.5, so the shift by +1
                // gives 0..2 and scaling gives 0..1. A range of 0..0.5 gives a fix of 2, so it is
                // left unchanged. A zero span gives an infinite fix, which also leaves the uvs
                // unchanged.
                uv[j].x -= vUvMin.x;
                uv[j].y -= vUvMin.y;

                uv[j].x *= vUvFix.x;
                uv[j].y *= vUvFix.y;
            }

        }

        // The input array is changed in place, and this returns the same array.
        return uv;
    }

	/// <summary>
	/// Delete duplicates from an array.
	/// </summary>
	/// <returns><c> System.Array </c> The resulting array.</returns>
	/// <param name="arr">Array.</param>
    public static System.Array DeleteDuplicates(System.Array arr)
    {
        //multiple-dimension arrays are multidimensional, which we don't handle.
        if (arr.Rank != 1)
        {
            throw new System.ArgumentException("Multiple-dimension arrays are not supported");
        }

        // Elements are hashtable keys, so they must be non-null and compare by Equals and
        // GetHashCode.
        System.Collections.Hashtable encountered = new System.Collections.Hashtable(arr.Length * 2); //create a hashtable
        System.Collections.ArrayList list = new System.Collections.ArrayList(); //an ArrayList will be our output.

        System.Collections.IEnumerator enumerator = arr.GetEnumerator();
        //start loop through original array - use IEnumerator because it is less restrictive about what is being enumerated.

        object item; //current item in our array
        while (enumerator.MoveNext())
        {
            item = enumerator.Current;
            if (!encountered.Contains(item))
            {
                // The first occurrence is kept and input order is preserved, so [3,1,3,2] becomes
                // [3,1,2].
                list.Add(item);
                encountered.Add(item, null); //add the item to our hashtable (to speed up lookup time) - the second param of encountered isn't used.
            }
        }
        //make our new array the same type as the original.
        return list.ToArray(arr.GetType().GetElementType());
    }

    private static void OptimizeAtlasMesh(MeshRenderer r, ref Mesh atlasMesh)
    {

        //validate atlas
        if (atlasMesh == null)
        {
            atlasMesh = r.GetComponent<MeshFilter>().sharedMesh;
        }

        Debug.LogWarning("Optimizing Atlas Submeshs in " + r.name, r);

        //optimize submeshs
        List<int> submeshs = new List<int>();
        // Triangle lists are appended in submesh order. Indices still refer to the shared vertex
        // array, so they need no offset.
        for (int z = 0; z < atlasMesh.subMeshCount; z++)
        {
            submeshs.AddRange(atlasMesh.GetTriangles(z));
        }

        //set optimized submesh
        atlasMesh.subMeshCount = 1;
        // The count is reduced to 1 before writing, so all triangles go to submesh 0.
        atlasMesh.SetTriangles(submeshs.ToArray(), 0);

        // sharedMaterial is the first slot, and one material keeps the slot count equal to the
        // single submesh.
        r.sharedMaterials = new Material[] { r.sharedMaterial };
    }


    #endregion
}

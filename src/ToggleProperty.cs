/*
 * Switches a renderer between two looks. When on, it uses index 1 of the mesh and material arrays;
 * when off, it uses index 0, or hides the renderer if hideWhenOff is set. The setter acts only
 * when the value changes, and Start applies the off state.
 */
using UnityEngine;

[AddComponentMenu("Miscellaneous/Toggle Property")]
public class ToggleProperty : MonoBehaviour 
{
    public bool hideWhenOff = false;

	public Material[] toggleMaterials;
	public Mesh[] toggleMeshs;
	
	/// <summary>
	/// Starts true so that assigning false in Start counts as a change and the off look is applied.
	/// </summary>
	bool _isOn = true;
	[HideInInspector]public bool isOn 
    {
        get
        {
            return _isOn;
        }
        
        set
	    {
	        if (_isOn != value)
	        { 
                _isOn = value;
                if (_isOn)
                {
                    renderer.enabled = true;
                    
                    // Index 1 is read here, so a single-entry array leaves the on state with
                    // whatever mesh is already assigned.
                    if (toggleMeshs != null && toggleMeshs.Length > 1)
                    {
                        GetComponent<MeshFilter>().sharedMesh = toggleMeshs[1];
                    }
                    
                    if (toggleMaterials != null && toggleMaterials.Length > 1)
                    {
                        renderer.sharedMaterial = toggleMaterials[1];
                    }
                }
                else
                {
                    if (hideWhenOff)
                    {
                        renderer.enabled = false;      
                    }
                    else
                    {
                        renderer.enabled = true;
                        
                        if (toggleMeshs != null && toggleMeshs.Length > 0)
                        {
                            GetComponent<MeshFilter>().sharedMesh = toggleMeshs[0];
                        }
                        
                        if (toggleMaterials != null && toggleMaterials.Length > 0)
                        {
                            renderer.sharedMaterial = toggleMaterials[0];
                        }
                    }
                }
            }
	    }
	}

	void Start()
	{
	    isOn = false;
	}
}

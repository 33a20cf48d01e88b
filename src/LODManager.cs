/*
 * Swaps a renderer's mesh and materials between LOD stages by distance to the main camera, polling
 * every updateInterval seconds. The distance is divided by ClipRangeMax and compared with each
 * stage's range. The lowest-index stage whose range exceeds that value is chosen, and past every
 * range the renderer is hidden. Apply runs only when the chosen stage changes.
 */
using System;
using System.Collections;

using UnityEngine;
using Utils;

[AddComponentMenu("Controller/LOD Manager")]
public class LODManager : MonoBehaviour
{
    public const float ClipRangeMax = 100f;
    public LODStage[] stages;
    private int _activeStage;
    public int activeStage;

	private float refDistance;
	public static Transform refObject;

    private Transform t;
    private float[] ranges;
    private MeshFilter filter;
	public static float updateInterval  = 0.1f;
    public float range;

    private void Apply(int stage)
    {
        this.filter.sharedMesh = this.stages[stage].overrideMesh;
        base.renderer.sharedMaterials = this.stages[stage].overrideMaterials;
    }

    private void Start()
    {
        StartCoroutine(UpdateStages());
    }

    public IEnumerator UpdateStages()
    {
        this.filter = GetComponent<MeshFilter>();
        this.t = transform;

        this.ranges = new float[this.stages.Length];
        for (int i = 0; i < this.stages.Length; i++)
        {
            this.ranges[i] = this.stages[i].range;
        }

        // -1 matches no stage, so the first measurement always applies a stage or hides the
        // renderer.
        this._activeStage = -1;

        while (true)
        {
            // The main camera is off while the large map is open and when the level is left; the
            // stage then stays as it is.
            if (Camera.main == null)
            {
                yield return new WaitForSeconds(LODManager.updateInterval);
                continue;
            }
            this.refDistance = Vector3.Distance(this.t.position, Camera.main.transform.position);
            Debug.DrawLine(this.t.position, Camera.main.transform.position);
            // For example, 250 units gives 2.5; with stage ranges 1, 3 and 6 this selects stage 1.
            this.range = this.refDistance / LODManager.ClipRangeMax;

            // stages.Length means no stage matched, which hides the renderer below.
            this.activeStage = this.stages.Length;
            // Scanning downward leaves the lowest matching index as the final assignment.
            for (int i = this.stages.Length - 1; i >= 0; i--)
            {
                if (this.range < this.stages[i].range)
                {
                    this.activeStage = i;
                }
            }

            if (this._activeStage != this.activeStage)
            {
                if (this.activeStage < this.stages.Length)
                {
                    Apply(this.activeStage);
                    renderer.enabled = true;
                }
                else
                {
                    renderer.enabled = false;
                }
                this._activeStage = this.activeStage;
                Debug.Log("LODManager.UpdateStages() " + name + " stage " + this.activeStage);
            }

            yield return new WaitForSeconds(LODManager.updateInterval);
        }
    }
}

[Serializable]
public class LODStage
{
    public float range;
    public Material[] overrideMaterials;
    public Mesh overrideMesh;

    public LODStage()
    {
    }
}

/*
 * Drives the menu camera toward one of several preset transforms and keeps the camera's glow
 * effect in step with the quality setting. SetCamPosition only writes the shared static target
 * position and rotation, and may snap the camera or toggle the admin scene first. FixedUpdate then
 * eases the camera toward that target each physics step. Awake registers the instance and resets
 * isReady; Start or its coroutine sets isReady again. Until then, Update and FixedUpdate do
 * nothing.
 */
using UnityEngine;
using System.Collections;

[AddComponentMenu("Controller/Menu Scene Manager")]
public class MenuSceneManager : MonoBehaviour {
    #region Static Fields
    /// <summary>
    /// Assigned in Awake, so with several managers the last one to wake is the one SetCamPosition
    /// acts on.
    /// </summary>
    public static MenuSceneManager instance;
    /// <summary>
    /// This is essential to a seamless transition between scenes. Check me before setting scenes!
    /// </summary>
    public static bool isReady = false;
    #endregion Static Fields

    #region Public Fields
    /// <summary>
    /// When true, SetCamPosition is ignored, no glow component is looked up, and Start marks the
    /// scene ready at once.
    /// </summary>
    public bool isEmpty = false;
    public Camera cam;
    public Transform camBefore;
    public Transform camCenter;
    public Transform camAfter;
    public Transform camAdminStart;
    public Transform camAdminDriver;
    /// <summary>
    /// Static and shared by every manager: SetCamPosition writes it, and FixedUpdate reads it as
    /// the goal the camera eases toward.
    /// </summary>
    public static Vector3 targetPosition;
    public static Vector3 targetRotation;
    public GameObject menuScene;
    public GameObject adminScene;
    #endregion Public Fields

    #region Private Fields
    GlowThresholdEffect bloom;
    #endregion Private Fields

    #region Enums
    public enum camPosition {
        LeftOfScene,
        CenterOnScene,
        RightOfScene,
        AdminStart,
        AdminCenter,
        AdminDriver
    }
    #endregion Enums

    #region Public Methods
    public static void SetCamPosition(camPosition pos) {
        // Returns quietly when no manager has woken yet or the active one is empty, so callers
        // need no checks of their own.
        if (instance == null || instance.isEmpty)
            return;
        switch (pos) {
            case camPosition.LeftOfScene:
                if (instance.adminScene)
                    instance.adminScene.SetActiveRecursively(false);
                targetPosition = instance.camBefore.position;
                targetRotation = instance.camBefore.rotation.eulerAngles;
                break;
            case camPosition.CenterOnScene:
                // Snaps to the left preset first, so the camera always glides in from the left
                // rather than from wherever it was.
                instance.cam.transform.position = instance.camBefore.position;
                if (instance.adminScene)
                    instance.adminScene.SetActiveRecursively(false);
                targetPosition = instance.camCenter.position;
                targetRotation = instance.camCenter.rotation.eulerAngles;
                break;
            case camPosition.RightOfScene:
                if (instance.adminScene)
                    instance.adminScene.SetActiveRecursively(false);
                targetPosition = instance.camAfter.position;
                targetRotation = instance.camAfter.rotation.eulerAngles;
                break;
            case camPosition.AdminStart:
                // Starts from the admin start preset, yet the glide target below is camAfter, the
                // same as RightOfScene.
                instance.cam.transform.position = instance.camAdminStart.position;
                if (instance.adminScene)
                    instance.adminScene.SetActiveRecursively(true);
                targetPosition = instance.camAfter.position;
                targetRotation = instance.camAfter.rotation.eulerAngles;
                break;
            case camPosition.AdminCenter:
                if (instance.adminScene)
                    instance.adminScene.SetActiveRecursively(true);
                targetPosition = instance.camAfter.position;
                targetRotation = instance.camAfter.rotation.eulerAngles;
                break;
            case camPosition.AdminDriver:
                if (instance.adminScene)
                    instance.adminScene.SetActiveRecursively(true);
                targetPosition = instance.camAdminDriver.position;
                targetRotation = instance.camAdminDriver.rotation.eulerAngles;
                break;
        }
    }
    #endregion Public Methods

    #region Private Methods
    void Start() {
        if (isEmpty) {
            isReady = true;
            Debug.Log("MenuSceneManager.Start()");
        } else
            StartCoroutine(StartScene());
    }

    IEnumerator StartScene() {
        // Looks up the glow component on the camera; Update and FixedUpdate wait on isReady, set
        // just below, so they never run before this lookup.
        bloom = (GlowThresholdEffect)cam.gameObject.GetComponent(typeof(GlowThresholdEffect));
        bloom.enabled = SettingsManager.Settings.useHighQualityMenu;
        isReady = true;
        Debug.Log("MenuScene 3D ready!");
        yield return null;
    }
    void Update() {
        if (!isReady || isEmpty)
            return;
        bloom.enabled = SettingsManager.Settings.useHighQualityMenu;
    }
    void FixedUpdate() {
        if (!isReady || isEmpty)
            return;
        // The lerp factor is a fraction of the remaining gap, so motion eases out. With a 0.02 s
        // step the factor is 0.1, and each step covers 10% of what is left.
        cam.transform.position = Vector3.Lerp(cam.transform.position, targetPosition, (Time.deltaTime * 5f));
        cam.transform.rotation = Quaternion.Lerp(cam.transform.rotation, Quaternion.Euler(targetRotation), (Time.deltaTime * 5f));
    }
    void Awake() {
        instance = this;
        // Sets an initial goal of the left preset; the camera is not moved until FixedUpdate runs.
        if (!isEmpty)
            SetCamPosition(camPosition.LeftOfScene);
        // Every Awake clears the static flag, so the scene counts as not ready until this
        // manager's Start finishes.
        isReady = false;
    }
    #endregion Private Methods
}
